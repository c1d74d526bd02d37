/*
 * Defines the shared shape of every dashboard feature entry and the logic built on it. Subclasses
 * override FeatureName, the status queries, the commands and the texts. From these, the base
 * derives the icon resource key, the button text and the change check. Assigning FeatureStatus
 * raises PropertyChanged for the status and its dependent properties. GrabInstructions combines
 * HasInstructions, GrabInstructionQbCommand and GetAbbreviation to run a command and send a
 * tracking event.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

namespace SetUp.Model
{
    public static class SubscriptionFeatureResourceHelper
    {
        /// <summary>
        /// Must be assigned before IconImageSource is read; invoking it while null throws
        /// NullReferenceException.
        /// </summary>
        public static Func<String, object> FindResource { get; set; }
    }

    public abstract class SubscriptionFeatureBase : INotifyPropertyChanged
    {
        public virtual string FeatureName => string.Empty;

        /// <summary>
        /// Starts as Disabled, a value GetCurrentFeatureStatus never returns. For a subclass that
        /// keeps the base getter, FeatureStatusNeedsToUpdate therefore returns true until the
        /// status is set.
        /// </summary>
        private SubscriptionFeatureStatus _featureStatus = SubscriptionFeatureStatus.Disabled;
        public virtual SubscriptionFeatureStatus FeatureStatus
        {
            get
            {
                return _featureStatus;
            }
            // Subclasses that override only the getter never read the stored value. For them the
            // setter's effect is the notifications, which make bindings re-read the status, the
            // icon and the button text.
            set
            {
                this._featureStatus = value;
                this.OnPropertyChanged(nameof(FeatureStatus));
                this.OnPropertyChanged(nameof(IconImageKey));
                this.OnPropertyChanged(nameof(IconImageSource));
                this.OnPropertyChanged(nameof(ConfigureButtonText));
            }
        }

        public ImageSource IconImageSource
        {
            get
            {
                // The as cast yields null when FindResource returns null or a resource that is not
                // a DrawingImage.
                return SubscriptionFeatureResourceHelper.FindResource(IconImageKey) as DrawingImage;
            }
        }

        public string IconImageKey
        {
            get
            {
                // Whitespace is stripped from the name. For a Configured FeatureName of "Sample
                // Feature" the key is "SampleFeatureEnabledDrawingImage"; NotConfigured and
                // Disabled both give "SampleFeatureDisabledDrawingImage".
                string featureName = new string((from c in FeatureName.ToCharArray()
                              where !char.IsWhiteSpace(c)
                              select c).ToArray<char>());
                return $"{featureName}{(FeatureStatus.Equals(SubscriptionFeatureStatus.Configured) ? "Enabled" : "Disabled")}DrawingImage";
            }
        }

        public bool FeatureStatusNeedsToUpdate()
        {
            // The left side is read first. In subclasses that cache their status in a field
            // refreshed by IsFeatureStatusConfigured, this compares the old cached value with the
            // refreshed one and leaves the field updated.
            return this.FeatureStatus != this.GetCurrentFeatureStatus();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual String GetAbbreviation()
        {
            return string.Empty;
        }

        public virtual string FeatureDetails => string.Empty;

        public virtual string NotConfiguredQbCommand => string.Empty;

        public virtual string ConfiguredQbCommand => string.Empty;

        public virtual bool HasInstructions => false;

        public virtual bool HasToolTip => false;

        public virtual string FeatureToolTip => string.Empty;

        /// <summary>
        /// Hidden by default, so a subclass must override this to be shown.
        /// </summary>
        public virtual bool IsHidden => true;

        /// <summary>
        /// The subclasses here return 1, 2 and 4 to 11, each a different value.
        /// </summary>
        public virtual int FeatureIndex => 0;

        public virtual string ConfiguredLinkText => "Go";

        public virtual string UnconfiguredLinkText => "Enable";

        public virtual string ConfigureButtonText
        {
            get
            {
                return FeatureStatus.Equals(SubscriptionFeatureStatus.Configured) ? ConfiguredLinkText : UnconfiguredLinkText;
            }
        }

        public virtual bool ShouldShowButton => true;

        protected virtual bool IsFeatureStatusConfigured()
        {
            return false;
        }

        public SubscriptionFeatureStatus GetCurrentFeatureStatus()
        {
            // Maps only to Configured or NotConfigured, never to Disabled.
            return IsFeatureStatusConfigured() ? SubscriptionFeatureStatus.Configured : SubscriptionFeatureStatus.NotConfigured;
        }

        public virtual string SetupInstructionsText => "Setup Instructions";

        public virtual void GrabInstructions()
        {
            // Subclasses with HasInstructions false never run a command or send the event, so they
            // need no GrabInstructionQbCommand.
            if (!HasInstructions)
            {
                return;
            }

            SetUp.ViewModel.SubscriptionHelperSingleton.GetInstance().ExecQBCommand(GrabInstructionQbCommand);
            // For the abbreviation "AI" this gives "EventTypeName=ESDDashBoard
            // ESDContext=GrabInstructionsClick Feature=AI"; the event is sent only after the
            // command call returns.
            String data = String.Format("EventTypeName=ESDDashBoard ESDContext=GrabInstructionsClick Feature={0}", GetAbbreviation());
            SetUp.ViewModel.SubscriptionHelperSingleton.GetInstance().TrackESDScreenEvents(data);
        }

        public virtual string GrabInstructionQbCommand => string.Empty;
    }
}
