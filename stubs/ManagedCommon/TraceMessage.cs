// Stand-in for the host's ManagedCommon tracing: messages go to System.Diagnostics.Trace.
using System.Diagnostics;

namespace ManagedCommon.Utils.Tracing
{
    public static class TraceMessage
    {
        public static void Error(string message)
        {
            Trace.TraceError(message);
        }

        public static void Warning(string message)
        {
            Trace.TraceWarning(message);
        }

        public static void Info(string message)
        {
            Trace.TraceInformation(message);
        }

        public static void Debug(string message)
        {
            Trace.WriteLine(message, "Debug");
        }
    }
}
