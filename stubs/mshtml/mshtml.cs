// Stand-in for the MSHTML object library (mshtml): the document a WebBrowser shows, as the sign-in and video
// windows cast it. Only the browser makes such documents; nothing here renders or creates one. Declared as
// MSHTML's dispatch interfaces (their published identifiers and dispatch ids), called members only, so the
// browser's COM document casts to them and each call reaches the document.
using System.Collections;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport, Guid("3050F25E-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLStyle
    {
        [DispId(-2147413102)] string overflow { set; }
    }

    [ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement
    {
        [DispId(-2147418038)] IHTMLStyle style { get; }
        [DispId(-2147417085)] string innerText { get; }
        [DispId(-2147417086)] string innerHTML { get; }
    }

    /// <summary>Enumerated through the document's own enumerator (dispatch id -4), which the runtime maps to IEnumerable.</summary>
    [ComImport, Guid("3050F21F-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElementCollection : IEnumerable
    {
    }

    /// <summary>The document's dispatch interface (DispHTMLDocument).</summary>
    [ComImport, Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface HTMLDocument
    {
        [DispId(1025)] string url { get; }
        [DispId(1004)] IHTMLElement body { get; }
        [DispId(1075)] IHTMLElement documentElement { get; }
        [DispId(1087)] IHTMLElementCollection getElementsByTagName(string v);
        [DispId(1088)] IHTMLElement getElementById(string v);
    }

    /// <summary>
    /// The document as Video.xaml.cs names it. The browser's document reaches managed code as a plain COM
    /// wrapper, which no managed class matches, so this is the same dispatch interface: "as" then asks the
    /// document for it and gets it.
    /// </summary>
    [ComImport, Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface HTMLDocumentClass : HTMLDocument
    {
    }
}
