/*
 * Shows a spinner whose dots rotate and whose label gives an estimated percentage worked out from
 * elapsed time, not from real progress. A timer on the control's dispatcher fires every 75 ms;
 * each tick turns the ring by 36 degrees and adds 75 to an elapsed-time total. The shown percent
 * is that total divided by TimePerPercent. The timer starts when the control becomes visible and
 * stops when it is hidden or unloaded. The Loaded handler places nine ellipses on a circle of
 * radius 25.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace SetUp.Windows
{
	/// <summary>
	/// Interaction logic for CircularProgressBar.xaml
	/// </summary>
	public partial class CircularProgressBar
	{
		private readonly DispatcherTimer animationTimer;
		private int timePerPercent;
		int TotalTime;
		public CircularProgressBar()
		{
			this.InitializeComponent();
			animationTimer = new
				DispatcherTimer(DispatcherPriority.ContextIdle, this.Dispatcher);
			animationTimer.Interval = new TimeSpan(0, 0, 0, 0, 75);
		}

		void Start()
		{
			// Start subscribes the handler and Stop removes it, so each visible period has exactly
			// one subscription.
			animationTimer.Tick += new EventHandler(HandleAnimationTick);
			animationTimer.Start();
		}
		public int TimePerPercent { get => timePerPercent; set => timePerPercent = value; }

		void Stop()
		{
			animationTimer.Stop();
			// Removing with a new delegate still works, because delegates compare equal by target
			// and method.
			animationTimer.Tick -= new EventHandler(HandleAnimationTick);
		}
		private bool loop;

		public bool Loop { 
			get => loop; 
			set => loop = value; 
		}

		int percent = 1;


		void HandleAnimationTick(object sender, EventArgs e)
		{
			SpinnerRotate.Angle = (SpinnerRotate.Angle + 36) % 360;
			TotalTime = TotalTime + 75;
			// The label only moves when the whole-number quotient passes the current percent. For
			// example, with TimePerPercent 300, after 8 ticks TotalTime is 600, and 600/300 = 2 >
			// 1 sets percent to 2. A zero or negative TimePerPercent skips the division and so
			// never shows progress.
			if (timePerPercent > 0 && ((TotalTime / timePerPercent) > percent))
			{
				percent = TotalTime / timePerPercent;
				if (percent <= 100)
				{
					Percentage.Content = percent + " %";
				}
				else if (loop)
				{
					// Past 100 with looping on, both counters restart so the count begins again
					// from 0. Without looping, percent keeps growing but the label stays at its
					// last value.
					percent = 0;
					TotalTime = 0;
					Percentage.Content = percent + " %";
				}
			}

		}

		void HandleLoaded(object sender, RoutedEventArgs e)
		{
			const double offset = Math.PI;
			// The step splits the circle into ten slots, but only nine ellipses are placed, so one
			// slot stays empty.
			const double step = Math.PI * 2 / 10.0;

			SetPosition(C0, offset, 0, step);
			SetPosition(C1, offset, 1, step);
			SetPosition(C2, offset, 2, step);
			SetPosition(C3, offset, 3, step);
			SetPosition(C4, offset, 4, step);
			SetPosition(C5, offset, 5, step);
			SetPosition(C6, offset, 6, step);
			SetPosition(C7, offset, 7, step);
			SetPosition(C8, offset, 8, step);
		}

		void SetPosition(Ellipse ellipse, double offset, double posOffSet, double step)
		{

			// The centre is (25,25) and the offset π starts the first dot at the top. For C0,
			// sin(π)=0 and cos(π)=-1, which gives left 25, top 0.
			ellipse.SetValue(Canvas.LeftProperty, 25 + (Math.Sin(offset + posOffSet * step) * 25));
			ellipse.SetValue(Canvas.TopProperty, 25 + (Math.Cos(offset + posOffSet * step) * 25));
		}

		void HandleUnloaded(object sender, RoutedEventArgs e)
		{
			Stop();
		}
		void HandleVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
				Start();
			else
				Stop();
		}
	}
}
