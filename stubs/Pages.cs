/*
 * Stand-in for the CMS host's pages and links, not the host itself: pages live in a small
 * in-memory store that the site fills, a page link reads /page.aspx?id=N, and its permanent form
 * ~/link/<page guid>.aspx is mapped to and from it. Only the members that the plug-in calls are
 * here.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Security;
using System.Web;
using System.Xml;
using EPiServer.Core;
using EPiServer.Web;

namespace EPiServer.Core
{
    [Serializable]
    public class PageReference
    {
        public static readonly PageReference EmptyReference = new PageReference(0);

        public PageReference(int id)
        {
            ID = id;
        }

        public int ID { get; private set; }
    }

    public class PageData
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public PageData()
        {
            PageGuid = Guid.NewGuid();
            StopPublish = DateTime.MaxValue;
        }

        public PageReference PageLink { get; set; }
        public PageReference ParentLink { get; set; }
        public Guid PageGuid { get; set; }
        public string PageName { get; set; }
        public DateTime StartPublish { get; set; }
        public DateTime StopPublish { get; set; }
        public bool VisibleInMenu { get; set; }

        public object this[string name]
        {
            get { object value; properties.TryGetValue(name, out value); return value; }
            set { properties[name] = value; }
        }
    }
}

namespace EPiServer
{
    /// <summary>
    /// The in-memory page store.
    /// </summary>
    public class DataFactory
    {
        private static readonly DataFactory instance = new DataFactory();
        private readonly Dictionary<int, PageData> pages = new Dictionary<int, PageData>();

        public static DataFactory Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Returns null when no page has that id.
        /// </summary>
        public PageData GetPage(PageReference pageLink)
        {
            PageData page;
            lock (pages)
                pages.TryGetValue(pageLink.ID, out page);
            return page;
        }

        public void Save(PageData page)
        {
            lock (pages)
                pages[page.PageLink.ID] = page;
        }

        internal PageData GetPage(Guid pageGuid)
        {
            lock (pages)
                foreach (PageData page in pages.Values)
                    if (page.PageGuid == pageGuid)
                        return page;
            return null;
        }
    }

    public class UrlBuilder
    {
        public UrlBuilder(string url)
        {
            url = url ?? String.Empty;
            int query = url.IndexOf('?');
            Path = query < 0 ? url : url.Substring(0, query);
            QueryCollection = HttpUtility.ParseQueryString(query < 0 ? String.Empty : url.Substring(query + 1));
        }

        public string Path { get; set; }

        public NameValueCollection QueryCollection { get; private set; }

        public override string ToString()
        {
            string query = QueryCollection.ToString();
            return query.Length == 0 ? Path : Path + "?" + query;
        }
    }
}

namespace EPiServer.Web
{
    public static class PermanentLinkUtility
    {
        public const string PagePath = "/page.aspx";

        /// <summary>
        /// The page that a /page.aspx?id=N link names, or the empty reference.
        /// </summary>
        public static PageReference GetPageReference(UrlBuilder url)
        {
            int id;
            if (String.Equals(url.Path, PagePath, StringComparison.OrdinalIgnoreCase) && int.TryParse(url.QueryCollection["id"], out id) && id > 0)
                return new PageReference(id);
            return PageReference.EmptyReference;
        }
    }

    public static class PermanentLinkMapStore
    {
        private const string PermanentPrefix = "~/link/";
        private const string PermanentSuffix = ".aspx";

        /// <summary>
        /// Turns a permanent link into its page link in place. True when the url is a page link,
        /// either given so or mapped from a permanent link whose page exists.
        /// </summary>
        public static bool ToMapped(UrlBuilder url)
        {
            string path = url.Path;
            if (path.StartsWith(PermanentPrefix, StringComparison.OrdinalIgnoreCase) && path.EndsWith(PermanentSuffix, StringComparison.OrdinalIgnoreCase))
            {
                Guid pageGuid;
                string id = path.Substring(PermanentPrefix.Length, path.Length - PermanentPrefix.Length - PermanentSuffix.Length);
                PageData page = Guid.TryParseExact(id, "N", out pageGuid) ? DataFactory.Instance.GetPage(pageGuid) : null;
                if (page == null)
                    return false;
                url.Path = PermanentLinkUtility.PagePath;
                url.QueryCollection["id"] = page.PageLink.ID.ToString();
                return true;
            }
            return PermanentLinkUtility.GetPageReference(url).ID > 0;
        }

        public static bool TryToMapped(string url, out string mappedUrl)
        {
            UrlBuilder builder = new UrlBuilder(url);
            bool mapped = ToMapped(builder);
            mappedUrl = mapped ? builder.ToString() : url;
            return mapped;
        }

        /// <summary>
        /// The permanent link of a page link whose page exists; any other url is returned as is.
        /// </summary>
        public static string ToPermanent(string url)
        {
            UrlBuilder builder = new UrlBuilder(url);
            PageData page = DataFactory.Instance.GetPage(PermanentLinkUtility.GetPageReference(builder));
            if (page == null)
                return url;
            builder.QueryCollection.Remove("id");
            builder.Path = PermanentPrefix + page.PageGuid.ToString("N") + PermanentSuffix;
            return builder.ToString();
        }
    }
}

namespace EPiServer.SpecializedProperties
{
    /// <summary>
    /// One link, read from and written as an anchor.
    /// </summary>
    [Serializable]
    public class LinkItem
    {
        public LinkItem()
        {
        }

        public LinkItem(XmlNode anchor)
        {
            XmlAttribute href = anchor.Attributes["href"];
            Href = href == null ? null : href.Value;
            Text = anchor.InnerText;
        }

        public string Href { get; set; }

        public string Text { get; set; }

        public string ToMappedLink()
        {
            string mapped;
            PermanentLinkMapStore.TryToMapped(Href, out mapped);
            return ToAnchor(mapped);
        }

        public string ToPermanentLink()
        {
            return ToAnchor(PermanentLinkMapStore.ToPermanent(Href));
        }

        private string ToAnchor(string href)
        {
            return String.Format("<a href=\"{0}\">{1}</a>", SecurityElement.Escape(href ?? String.Empty), SecurityElement.Escape(Text ?? String.Empty));
        }
    }
}

namespace EPiServer.Core.Html
{
    /// <summary>
    /// Reads loose HTML into an XmlDocument through HtmlAgilityPack.
    /// </summary>
    public class HtmlParser
    {
        private readonly string html;

        public HtmlParser(string html)
        {
            this.html = html;
        }

        public XmlDocument ToXmlDocument()
        {
            HtmlAgilityPack.HtmlDocument document = new HtmlAgilityPack.HtmlDocument();
            document.OptionOutputAsXml = true;
            document.LoadHtml(html ?? String.Empty);
            StringWriter writer = new StringWriter();
            document.Save(writer);
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml(writer.ToString());
            return xml;
        }
    }
}
