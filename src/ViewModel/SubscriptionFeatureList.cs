/*
 * Models one subscription feature for data binding: its display text, a status of configured, not
 * configured or disabled, and a bitmap path built from the abbreviation and status. Setting
 * FeatureStatus raises change notifications for both the status and the image path, so bound views
 * refresh the picture as well. A caller-supplied delegate reports the current status, and
 * FeatureStatusNeedsToUpdate compares it with the stored value.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace SetUp.ViewModel
{
    public enum SubscriptionFeatureStatus
    {
        Configured,
        NotConfigured,
        Disabled
    }

    public class SubscriptionFeature : INotifyPropertyChanged
    {
        public string FeatureName { get; set; }
        public string Abbreviation { get; set; }
        public string FeatureDetails { get; set; }
        
        public string NotConfiguredQbCommand { get; set; }
        public string ConfiguredQbCommand { get; set; }
        public bool HasInstructions { get; set; }

        private SubscriptionFeatureStatus _featureStatus;
        public ICommand FeatureNotConfiguredCommand;

        public string ConfiguredLinkText { get; set; }
        public string FeatureToolTip { get; set; }
        public bool LastFeatureInList { get; set; }
        /// <summary>
        /// The separator shows after every feature except the one flagged as last.
        /// </summary>
        public bool IsFeatureSeparatorVisible => !LastFeatureInList;

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool FeatureStatusNeedsToUpdate()
        {
            // Without a delegate there is no current status to compare, so no update is reported.
            if (DetermineFeatureStatusFunc == null)
            {
                return false;
            }

            return _featureStatus != DetermineFeatureStatusFunc();
        }

        public System.Func<SubscriptionFeatureStatus> DetermineFeatureStatusFunc { get; set; }

        /// <summary>
        /// Only Configured picks the Enabled bitmap, and both other statuses use Disabled; an
        /// abbreviation of AB when Configured gives ABEnabled.bmp.
        /// </summary>
        public string ImagePath => FeatureStatus == SubscriptionFeatureStatus.Configured 
            ? string.Format("/SetUp;component/Resources/Images/{0}Enabled.bmp", Abbreviation) 
            : string.Format("/SetUp;component/Resources/Images/{0}Disabled.bmp", Abbreviation);

        public SubscriptionFeatureStatus FeatureStatus
        {
            get => _featureStatus;
            set
            {
                // There is no equality check, so both notifications fire on every assignment.
                _featureStatus = value;
                OnPropertyChanged(nameof(FeatureStatus));
                OnPropertyChanged(nameof(ImagePath));
            }
        }
    }
}
