/*
 * Declares entry points into the native RealmMgmt.DLL, plus one managed wrapper, GetWorkFlow,
 * which calls GetSourceWorkflow through a BStr string passed by reference and returns whatever
 * string comes back. The imports up to IsOIIRealmMgmtEnabled use the default calling convention,
 * and the later ones declare Cdecl; each declared convention must match how the native function is
 * exported, or the stack is left unbalanced. Only OnlyLimitedSkipForAdmin marshals its bool return
 * as one byte, while every other bool return uses the default four-byte marshalling.
 */
using ManagedCommon.Utils.Tracing;
using System;
using System.Runtime.InteropServices;

namespace SetUp.Utils
{
    class OIIREALMMGMT
    {
        [DllImport("RealmMgmt.DLL")]
        public static extern int GetSomeoneElseRemindMeDays();

        public static string GetWorkFlow()
        {
            // Starts empty so the caller gets "" rather than null if loading the library, finding
            // the entry point or the call itself throws.
            string sSource = "";
            try
            {
                // The BStr is marshalled in and back out, so the value the native side writes
                // replaces sSource.
                GetSourceWorkflow(ref sSource);
            }
            catch (Exception ex)
            {
                TraceMessage.Error("Error fetching the WorkFlow string-" + ex);
            }
            return sSource;
        }

        /// <summary>
        /// The default of false applies only when C# callers omit the argument; a value is always
        /// passed to the native side.
        /// </summary>
        [DllImport("RealmMgmt.DLL")]
        public static extern int GetTotalSkipDays(bool status = false);

        [DllImport("RealmMgmt.DLL")]
        public static extern void GetSourceWorkflow([MarshalAs(UnmanagedType.BStr)] ref string SourceWorkFlow);

        /// <summary>
        /// I1 reads a one-byte native return; the default four-byte BOOL marshalling would also
        /// read three bytes the native function never set.
        /// </summary>
        [DllImport("RealmMgmt.DLL")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool OnlyLimitedSkipForAdmin();

        [DllImport("RealmMgmt.DLL")]
        public static extern bool IsOIIRealmMgmtEnabled();

        [DllImport("RealmMgmt.DLL", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IsRealmReclaimEnabled();

        [DllImport("RealmMgmt.DLL", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool preConditionChecksForRealmReClaim();

        [DllImport("RealmMgmt.DLL", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CheckAndUpdateQBDTGrant();

        [DllImport("RealmMgmt.DLL", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool isReLoginEnabled();

        [DllImport("RealmMgmt.DLL", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IsRealmCleanUpEnabled();
        
        /// <summary>
        /// No CharSet is given, so the string is marshalled with the DllImport default (ANSI).
        /// </summary>
        [DllImport("RealmMgmt.DLL", CallingConvention = CallingConvention.Cdecl)]
        public static extern void setReLoginState(string reLoginState);

        [DllImport("RealmMgmt.DLL", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IspreroSkuStateEnabled();
    }
}
