/*
 * Lists three states for a subscription feature; the values are implicit, so Configured is zero
 * and is the default.
 */
namespace SetUp.Model
{
    public enum SubscriptionFeatureStatus
    {
        Configured,
        NotConfigured,
        Disabled
    }
}
