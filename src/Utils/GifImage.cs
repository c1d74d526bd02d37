/*
 * Plays the spinner GIF in a WPF Image by decoding its frames once and animating the FrameIndex
 * dependency property. The property's change callback points Source at the matching frame. Loaded
 * starts an endless animation across all frames, and Unloaded removes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace SetUp.Utils
{
    /// <summary>
    /// Image that shows the progress spinner by itself: it loads the spinner's GIF and plays its
    /// frames over and over while it is loaded.
    /// </summary>
    public class GifImage : Image
    {
        private static readonly Uri SpinnerUri = new Uri("pack://application:,,,/SetUp;component/Resources/Images/spinner.gif", UriKind.Absolute);
        private const int FrameMilliseconds = 100;

        public static readonly DependencyProperty FrameIndexProperty =
            DependencyProperty.Register("FrameIndex", typeof(int), typeof(GifImage), new PropertyMetadata(0, OnFrameIndexChanged));

        private readonly GifBitmapDecoder m_decoder;

        public GifImage()
        {
            m_decoder = new GifBitmapDecoder(SpinnerUri, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            Source = m_decoder.Frames[0];
            Loaded += (sender, e) =>
            {
                int frames = m_decoder.Frames.Count;
                // A single-frame GIF just stays on frame 0, with no animation.
                if (frames > 1)
                {
                    // The animation gives each frame about 100 ms. For example, 12 frames run from
                    // index 0 to 11 over 1.2 seconds, then repeat.
                    BeginAnimation(FrameIndexProperty, new Int32Animation(0, frames - 1, new Duration(TimeSpan.FromMilliseconds(frames * FrameMilliseconds))) { RepeatBehavior = RepeatBehavior.Forever });
                }
            };
            // Passing null removes the animation, so frames stop changing while the control is
            // unloaded.
            Unloaded += (sender, e) => BeginAnimation(FrameIndexProperty, null);
        }

        private static void OnFrameIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GifImage image = (GifImage)d;
            // The animation keeps the index between 0 and Frames.Count - 1.
            image.Source = image.m_decoder.Frames[(int)e.NewValue];
        }
    }
}
