/*
 * Numbers each command kind explicitly, so every member keeps its integer even though the members
 * are listed alphabetically rather than by value.
 */
namespace SetUp.Commands
{
    public enum CommandKind
    {
        AddBankAccount = 8,
        Bill = 7,
        Checks = 5,
        ContactsImporter = 6,
        Display = 1,
        ExecuteQBCommand = 2,
        Expenses = 9,
        Invoice = 4,
        RapidDataEntry = 3,
        SetUpLandingPage = 0
    }
}
