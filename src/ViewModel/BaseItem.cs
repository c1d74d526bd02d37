using System.ComponentModel;

namespace SetUp.ViewModel
{
    /// <summary>
    /// Base of the grid rows and the view models the set-up screens bind to. It only raises
    /// PropertyChanged; it holds no public property, so XmlSerializer writes nothing of its own
    /// for the subclasses.
    /// </summary>
    public class BaseItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
