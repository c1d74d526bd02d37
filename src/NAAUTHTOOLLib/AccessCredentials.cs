namespace NAAUTHTOOLLib
{
    using System.Runtime.InteropServices;

    // Interop declarations of the host's auth tool COM library, beside ICredentialsInfo. The
    // library itself is the host's: these GUIDs, apart from ICredentialsInfo's, are not known here
    // and no server registers them, so creating AuthInfo or AccessCredentials throws where the
    // host's library is absent and the caller's catch leaves the auto-login unstored.

    /// <summary>
    /// Coclass interface of the credentials object; it shares ICredentialsInfo's GUID.
    /// </summary>
    [Guid("B7DE32D0-3423-11D5-A3AC-0001023DCEB3"), ComImport]
    public interface CredentialsInfo : ICredentialsInfo
    {
    }

    [Guid("A65EBC71-40F4-4FE9-BC74-1EBCDF091BBB"), ComImport]
    public interface IAccessCredentialsNonScriptable
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        CredentialsInfo GetCredentialsAccess(out int cookie);
    }

    [Guid("A65EBC71-40F4-4FE9-BC74-1EBCDF091BBB"), ComImport, CoClass(typeof(AccessCredentialsClass))]
    public interface AccessCredentials : IAccessCredentialsNonScriptable
    {
    }

    [Guid("24DF5083-6196-4CA7-B6ED-61E793E42F3B"), ComImport, ClassInterface(ClassInterfaceType.None)]
    public class AccessCredentialsClass
    {
    }

    [Guid("CA9D6593-70BF-4EAC-90C8-3D6427300AFB"), ComImport, CoClass(typeof(AuthInfoClass))]
    public interface AuthInfo
    {
        string RootID { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }
    }

    [Guid("98157F87-2A8A-4FE5-A098-F71B48848E64"), ComImport, ClassInterface(ClassInterfaceType.None)]
    public class AuthInfoClass
    {
    }
}
