/*
 * Marks where a duplicate contact came from; FromSource is zero and therefore the default.
 */
namespace SetUp.Windows.ImportContacts
{
    public enum DuplicateType
    {
        FromQB = 1,
        FromSource = 0
    }
}
