/*
 * Stand-in for the CMS host's web parts, not the host itself: page and control bases, the
 * property edit control's life cycle, a button, the client script hook-up, the language texts
 * and the addresses of the host's dialogs (the plain pages under Util/ and UI/ here). Only the
 * members that the plug-in calls are here.
 */
using System;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using EPiServer.Core;

namespace EPiServer
{
    public class UserControlBase : UserControl
    {
    }

    /// <summary>
    /// A page of the edit mode; it loads the host's client script.
    /// </summary>
    public class EditPage : Page
    {
        /// <summary>
        /// The page named by the id in the query string, or null.
        /// </summary>
        public PageData CurrentPage
        {
            get
            {
                int id;
                int.TryParse(Request.QueryString["id"], out id);
                return DataFactory.Instance.GetPage(new PageReference(id));
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            ClientScript.RegisterClientScriptInclude(typeof(EditPage), "EPi", UriSupport.ResolveUrlFromUtilBySettings("javascript/EPi.js"));
            base.OnLoad(e);
        }
    }

    public static class UriSupport
    {
        public static string ResolveUrlFromUtilBySettings(string url)
        {
            return VirtualPathUtility.ToAbsolute("~/Util/" + url);
        }

        public static string ResolveUrlFromUIBySettings(string url)
        {
            return VirtualPathUtility.ToAbsolute("~/UI/" + url);
        }
    }
}

namespace EPiServer.Core
{
    /// <summary>
    /// Reads the texts from the language files (lang/*.xml beside the site's assemblies): the
    /// language element whose id is the UI culture's language, else the first one.
    /// </summary>
    public class LanguageManager
    {
        private static readonly LanguageManager instance = new LanguageManager();

        public static LanguageManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The text at the path, e.g. /LinkItemCollection/addLink, or the path when none is found.
        /// </summary>
        public string Translate(string key)
        {
            string language = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            foreach (string file in Directory.GetFiles(Path.Combine(HttpRuntime.BinDirectory, "lang"), "*.xml"))
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(file);
                XmlNode text = xml.SelectSingleNode("/languages/language[@id='" + language + "']" + key)
                    ?? xml.SelectSingleNode("/languages/language[1]" + key);
                if (text != null)
                    return text.InnerText;
            }
            return key;
        }
    }
}

namespace EPiServer.Editor
{
    public static class HtmlEditor
    {
        /// <summary>
        /// The address of the host's file manager for a page; the stand-in has no file manager.
        /// </summary>
        public static string GetFileManagerBrowserUrl(PageReference page, PageReference parent, int folderId)
        {
            return UriSupport.ResolveUrlFromUIBySettings(String.Format("edit/FileManagerBrowser.aspx?id={0}&parent={1}&folderid={2}", page.ID, parent.ID, folderId));
        }
    }
}

namespace EPiServer.UI.WebControls
{
    public class ToolButton : Button
    {
    }
}

namespace EPiServer.Web.PropertyControls
{
    /// <summary>
    /// Edits one property: creates its edit controls when it starts, sets them up on the first
    /// request, and reports a failed change as a validation error.
    /// </summary>
    public abstract class PropertyDataControl : Control, IPropertyControl
    {
        public PropertyData PropertyData { get; set; }

        public virtual bool SupportsOnPageEdit
        {
            get { return true; }
        }

        public abstract void CreateEditControls();

        protected virtual void SetupEditControls()
        {
        }

        public abstract void ApplyEditChanges();

        protected void AddErrorValidator(string message)
        {
            Controls.Add(new CustomValidator { IsValid = false, ErrorMessage = message, Display = ValidatorDisplay.None });
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            EnsureChildControls();
        }

        protected override void CreateChildControls()
        {
            CreateEditControls();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack)
                SetupEditControls();
        }
    }
}

namespace EPiServer.ClientScript
{
    public enum EventType
    {
        ASPNetPostBackControlPostBack
    }

    /// <summary>
    /// Hooks client handlers to the page; a handler for a postback runs when the page that the
    /// postback returns has loaded.
    /// </summary>
    public class ScriptManager
    {
        private static readonly ScriptManager current = new ScriptManager();

        public static bool IsAvailable
        {
            get { return HttpContext.Current != null && HttpContext.Current.Handler is Page; }
        }

        public static ScriptManager Current
        {
            get { return current; }
        }

        public void AddEventListener(Page page, Events.CustomEvent handler)
        {
            page.ClientScript.RegisterStartupScript(typeof(ScriptManager), handler.Type + handler.Function, "(" + handler.Function + ")();", true);
        }
    }
}

namespace EPiServer.ClientScript.Events
{
    public class CustomEvent
    {
        public CustomEvent(EventType type, string function)
        {
            Type = type;
            Function = function;
        }

        public EventType Type { get; private set; }

        public string Function { get; private set; }
    }
}
