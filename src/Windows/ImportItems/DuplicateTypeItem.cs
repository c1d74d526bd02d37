/*
 * Marks where a duplicate item came from; FromSource is zero, the default value.
 */
namespace SetUp.Windows.ImportItems
{
    public enum DuplicateTypeItem
    {
        FromQB = 1,
        FromSource = 0
    }
}
