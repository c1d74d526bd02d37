/*
 * Internal enum with one member, SALESFORCE, whose value is zero.
 */
namespace SetUp.ViewModel
{
    internal enum CRMType
    {
        SALESFORCE
    }
}
