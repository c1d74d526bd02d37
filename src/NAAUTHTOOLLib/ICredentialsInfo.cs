/*
 * Declares a COM interface bound by its GUID to an existing type (TypeIdentifier, ComImport);
 * every member takes an int cookie value first.
 */
namespace NAAUTHTOOLLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("B7DE32D0-3423-11D5-A3AC-0001023DCEB3"), TypeIdentifier, ComImport]
    public interface ICredentialsInfo
    {
        /// <summary>
        /// IndexerName exposes this cookie-indexed property as CompanyNetworkEnabled; getter and
        /// setter share DispId 3.
        /// </summary>
        [IndexerName("CompanyNetworkEnabled"), DispId(3)]
        bool this[[In] int cookieVal] { [DispId(3)] get; [DispId(3)][param: In] set; }

        /// <summary>
        /// Getter and setter pairs are SpecialName methods sharing one DispId, 4 here and 5 for the
        /// BStr pair.
        /// </summary>
        [SpecialName, DispId(4)]
        bool get_AutoLoginStatus([In] int cookieVal);
        [SpecialName, DispId(4)]
        void set_AutoLoginStatus([In] int cookieVal, [In] bool pVal);
        [SpecialName, DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_DefaultCredentials([In] int cookieVal);
        [SpecialName, DispId(5)]
        void set_DefaultCredentials([In] int cookieVal, [In, MarshalAs(UnmanagedType.BStr)] string pVal);
    }
}
