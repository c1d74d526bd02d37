/*
 * Marks where a duplicate lead came from; FromSource is zero, the default value.
 */
namespace SetUp.Windows.ImportLeads
{
    public enum DuplicateType
    {
        FromQB = 1,
        FromSource = 0
    }
}
