// Stand-in only (no host counterpart): who is signed in to the host's sign-in service. Signed out at
// start; only tests and the example host sign in. Every sign-in stand-in reads it.
using System;

namespace ROAHelper.Utils
{
    public static class IUSSession
    {
        public static event EventHandler Changed;

        public static bool IsSignedIn { get; private set; }
        public static string UserName { get; private set; }
        public static string Email { get; private set; }
        public static string FirstName { get; private set; }
        public static string LastName { get; private set; }
        public static string AuthId { get; private set; }

        public static void SignIn(string userName, string email, string firstName, string lastName, string authId)
        {
            UserName = userName;
            Email = email;
            FirstName = firstName;
            LastName = lastName;
            AuthId = authId;
            IsSignedIn = true;
            Changed?.Invoke(null, EventArgs.Empty);
        }

        public static void SignOut()
        {
            UserName = Email = FirstName = LastName = AuthId = null;
            IsSignedIn = false;
            Changed?.Invoke(null, EventArgs.Empty);
        }
    }
}
