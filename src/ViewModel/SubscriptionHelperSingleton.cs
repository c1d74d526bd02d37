namespace SetUp.ViewModel
{
    /// <summary>
    /// Hands every feature, the dashboard model and view model the one helper that reaches the host.
    /// </summary>
    public static class SubscriptionHelperSingleton
    {
        private static readonly object _lock = new object();
        private static ISubscriptionFeaturesHelper _instance;

        public static ISubscriptionFeaturesHelper GetInstance()
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = new SubscriptionFeaturesHelper();
                }
                return _instance;
            }
        }
    }
}
