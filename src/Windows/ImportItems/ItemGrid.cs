/*
 * A user control that hosts an items grid and exposes a bindable CounterVisible property. The
 * property raises PropertyChanged on every set, so XAML bindings to it update.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SetUp.Utils;
using SetUp.Controls;

namespace SetUp.Windows.ImportItems
{
    /// <summary>
    /// Interaction logic for ItemGrid.xaml
    /// </summary>
    public partial class ItemGrid : UserControl, INotifyPropertyChanged
    {
        private Visibility _counterVisible;

        /// <summary>
        /// Raises PropertyChanged even when the new value equals the old one.
        /// </summary>
        public Visibility CounterVisible
        {
            get { return _counterVisible; }
            set
            {
                this._counterVisible = value;
                this.NotifyPropertyChanged("CounterVisible");
            }
        }

        public ItemGrid()
        {
            this.InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void NotifyPropertyChanged(String propName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

    }
}
