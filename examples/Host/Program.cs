// The start: plays the host program's part. It makes the WPF Application, sets the stand-in
// host's state and shows the library screen named on the command line.
using System;
using System.Windows;
using ROAHelper.Utils;

namespace Host
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            var app = new Application();
            string screen = args.Length > 0 ? args[0] : "";
            // The host's sign-in: the stand-in starts signed out; "--signed-in" signs a sample user in.
            if (Array.IndexOf(args, "--signed-in") >= 0)
                IUSSession.SignIn("sample.user", "sample.user@example.com", "Sample", "User", "sample-auth-id");
            Window window;
            switch (screen)
            {
                case "import-leads":
                    window = new SetUp.Windows.ImportLeads.ImportLeadWindow();
                    break;
                case "create-company":
                    window = new SetUp.Windows.ESIMainUserControl(IntPtr.Zero);
                    break;
                default:
                    Console.Error.WriteLine("usage: Host SCREEN [--signed-in]");
                    return 2;
            }
            app.Run(window);
            return 0;
        }
    }
}
