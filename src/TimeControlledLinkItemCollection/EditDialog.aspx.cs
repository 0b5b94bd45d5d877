/*
 * Sets up the dialog page that edits one link and its time window. InitializeCulture switches the
 * thread to the culture passed in the query string. On the first request, Page_Load wires the pick
 * buttons to client-side link and date dialogs and prefills the start field with the current time.
 * GetItemDate produces the date text shown in the fields.
 */
using System;
using System.Threading;
using System.Globalization;
using EPiServer;
using EPiServer.Core;
using EPiServer.SpecializedProperties;
using EPiServer.Editor;

namespace WelviRa.TimeControlledLinkCollection.TimeControlledLinkItemCollection
{
    public partial class EditDialog : EPiServer.EditPage
    {
        private readonly string m_DateBrowserUrl = EPiServer.UriSupport.ResolveUrlFromUtilBySettings("DateBrowser.aspx");
        private readonly string m_LinkEditorUrl = EPiServer.UriSupport.ResolveUrlFromUIBySettings("editor/dialogs/HyperlinkProperties.aspx");

        /// <summary>
        /// Returns an empty string for null. Otherwise the fields are zero-padded, the hour uses a
        /// 24-hour clock, and they are joined as year-month-day hour:minute.
        /// </summary>
        public static string GetItemDate(DateTime? dateTime)
        {
            if (dateTime != null)
            {
                return string.Format(LinkCollectionControl.DateFormat
                    , dateTime.Value.ToString("yyyy")
                    , dateTime.Value.ToString("MM")
                    , dateTime.Value.ToString("dd")
                    , dateTime.Value.ToString("HH")
                    , dateTime.Value.ToString("mm"));
            }
            return string.Empty;
        }

        protected override void InitializeCulture()
        {
            base.InitializeCulture();
            // Without the parameter, the base culture handling stands. With it, a specific culture
            // is derived for formatting and the name is used as given for UI texts.
            if (Request.QueryString[LinkCollectionControl.LanguageParamName] != null)
            {
                // Set current culture to the one chosen
                string cultureName = Request.QueryString[LinkCollectionControl.LanguageParamName];
                UICulture = cultureName;
                Culture = cultureName;
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(cultureName);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureName);
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                
                // The handlers are set only on the first request, and the trailing return false
                // stops the button from posting the dialog back.
                btnSelectLink.OnClientClick = GetLinkDialog()+ " return false;";
                btnStartPublish.OnClientClick = GetOpenDateBrowserFunction(txtStartPublish) + " return false;";
                btnEndPublish.OnClientClick = GetOpenDateBrowserFunction(txtEndPublish) + " return false;";

                // Set current date as default
                txtStartPublish.Text = GetItemDate(DateTime.Now);

                this.ApplyStyleSheetSkin(this.Page);
            }
            // Binds on every request so that binding expressions in the markup are evaluated on
            // postbacks too.
            this.DataBind();

        }

        protected string GetFileManagerUrl()
        {
            return HtmlEditor.GetFileManagerBrowserUrl(this.CurrentPage.PageLink, this.CurrentPage.ParentLink, (int)(CurrentPage["PageFolderID"]));
        }

        private string GetOpenDateBrowserFunction(System.Web.UI.WebControls.TextBox txtDate)
        {
            return string.Format("EPi.CreateDateBrowserDialog('{0}', '{1}');", m_DateBrowserUrl, txtDate.ClientID);
        }
        
        private string GetLinkDialog()
        {
            // The text box client id is passed twice, followed by the hidden field that receives
            // the chosen link.
            return string.Format("OpenDialog('{0}', '{1}', '{2}', '{3}');", m_LinkEditorUrl, txtLink.ClientID, txtLink.ClientID, hdnLink.ClientID);
        }
    }
}
