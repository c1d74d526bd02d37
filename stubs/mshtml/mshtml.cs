// Stand-in for the MSHTML object library (mshtml): the document a WebBrowser shows, as the sign-in and video
// windows cast it. A plain in-memory page of elements; no HTML is parsed or rendered.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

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

    /// <summary>An element: a tag, an optional id, its own text and its child elements.</summary>
    public class HTMLElementClass : IHTMLElement, IHTMLStyle
    {
        string m_text;
        readonly List<HTMLElementClass> m_children;

        public HTMLElementClass(string tagName, string id, string text, params HTMLElementClass[] children)
        {
            TagName = tagName;
            Id = id;
            m_text = text ?? "";
            m_children = children.ToList();
        }

        internal string TagName { get; }
        internal string Id { get; }
        public IHTMLStyle style => this;
        public string overflow { get; set; } = "";

        /// <summary>Setting the text of an element replaces its children.</summary>
        public string innerText
        {
            get { return m_text + string.Concat(m_children.Select(c => c.innerText)); }
            set { m_children.Clear(); m_text = value ?? ""; }
        }

        public string innerHTML
        {
            get { return m_text + string.Concat(m_children.Select(c => "<" + c.TagName + ">" + c.innerHTML + "</" + c.TagName + ">")); }
            set { innerText = value; }
        }

        internal IEnumerable<HTMLElementClass> Descendants => m_children.SelectMany(c => new[] { c }.Concat(c.Descendants));
    }

    /// <summary>A page: its address and an html element holding a body with the given elements.</summary>
    public class HTMLDocumentClass : HTMLDocument
    {
        readonly HTMLElementClass m_root;
        readonly HTMLElementClass m_body;

        public HTMLDocumentClass(string url, params HTMLElementClass[] bodyElements)
        {
            this.url = url;
            m_body = new HTMLElementClass("body", null, "", bodyElements);
            m_root = new HTMLElementClass("html", null, "", m_body);
        }

        public string url { get; set; }
        public IHTMLElement documentElement => m_root;
        public IHTMLElement body => m_body;

        public IHTMLElementCollection getElementsByTagName(string v)
        {
            return new ElementCollection(All.Where(e => string.Equals(e.TagName, v, System.StringComparison.OrdinalIgnoreCase)).ToList());
        }

        public IHTMLElement getElementById(string v)
        {
            return All.FirstOrDefault(e => e.Id == v);
        }

        IEnumerable<HTMLElementClass> All => new[] { m_root }.Concat(m_root.Descendants);

        class ElementCollection : IHTMLElementCollection
        {
            readonly List<HTMLElementClass> m_elements;
            public ElementCollection(List<HTMLElementClass> elements) { m_elements = elements; }
            public IEnumerator GetEnumerator() => m_elements.GetEnumerator();
        }
    }
}
