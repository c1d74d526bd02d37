// Stand-in for the MSHTML object library (mshtml): the document a WebBrowser shows, as the sign-in and video
// windows cast it. Only the browser makes such documents; nothing here renders or creates one.
using System.Collections;

namespace mshtml
{
    public interface IHTMLStyle
    {
        string overflow { get; set; }
    }

    public interface IHTMLElement
    {
        IHTMLStyle style { get; }
        string innerText { get; set; }
        string innerHTML { get; set; }
    }

    public interface IHTMLElementCollection : IEnumerable
    {
    }

    public interface HTMLDocument
    {
        string url { get; set; }
        IHTMLElement body { get; }
        IHTMLElementCollection getElementsByTagName(string v);
        IHTMLElement getElementById(string v);
    }

    /// <summary>The document class the browser hands out.</summary>
    public abstract class HTMLDocumentClass : HTMLDocument
    {
        public abstract IHTMLElement documentElement { get; }
        public abstract string url { get; set; }
        public abstract IHTMLElement body { get; }
        public abstract IHTMLElementCollection getElementsByTagName(string v);
        public abstract IHTMLElement getElementById(string v);
    }
}
