/*
 * Edits a link list inside an EPiServer property form through a repeater and a client-side dialog.
 * The working copy lives in view state as NewLinkCollection and is seeded from
 * OriginalLinkCollection on first access, so edits survive postbacks while the original list's
 * order and membership stay untouched until the owner reads NewLinkCollection back. The dialog
 * writes its result into the hdn*Update hidden fields and posts back to Update, and the move and
 * delete buttons post back with a row index. Each handler changes the working copy, rebinds the
 * repeater and flags the page as changed on the client.
 */
using System;
using System.Web.UI;
using EPiServer;
using System.Web.UI.WebControls;
using EPiServer.Core.Html;
using EPiServer.SpecializedProperties;
using EPiServer.Core;
using EPiServer.UI.WebControls;
using EPiServer.Web.PropertyControls;
using System.Web.UI.HtmlControls;
using System.Threading;
using EPiServer.Web;

namespace WelviRa.TimeControlledLinkCollection.TimeControlledLinkItemCollection
{
    public partial class LinkCollectionControl : EPiServer.UserControlBase
    {
        /// <summary>
        /// Query-string key that carries the UI culture to the dialog page, whose InitializeCulture
        /// reads it back.
        /// </summary>
        public const string LanguageParamName = "culture";
        /// <summary>
        /// Composite format filled in year, month, day, hour, minute order by
        /// EditDialog.GetItemDate.
        /// </summary>
        public const string DateFormat = "{0}-{1}-{2} {3}:{4}";

        protected int CurrentRow
        {
            get; set;
        }

        protected string EditDialog
        {
            get
            {
                // AssemblyResourceProvider answers this App_Resource path from the component
                // assembly's embedded resources, and the current UI culture name is appended so
                // the dialog renders in the editor's language.
                return "/App_Resource/WelviRa.TimeControlledLinkCollection.dll/WelviRa.TimeControlledLinkCollection.TimeControlledLinkItemCollection.EditDialog.aspx" + "?" + LanguageParamName + "=" + Thread.CurrentThread.CurrentUICulture.Name;
            }
        }

        public TimeControlledLinkCollection OriginalLinkCollection
        {
            get;set;
        }

        /// <summary>
        /// Picks the display title. An internal page link gets the page's current name, or the href
        /// when no page comes back. Any other link gets the stored text, or the href when the text
        /// is empty.
        /// </summary>
        public string GetPageTitle(TimeControlledLinkItem item)
        {
            var url = new UrlBuilder(item.Href);

            // True when the href is an internal permanent link that maps to a page; a page lookup
            // is attempted only then.
            var isMapped = PermanentLinkMapStore.ToMapped(url);

            //Is it a LinkItem?
            if (isMapped)
            {
                //It must be a PageData then
                var page = EPiServer.DataFactory.Instance.GetPage(PermanentLinkUtility.GetPageReference(url));
                if (page == null)
                {
                    return item.Href; //Page has been removed
                }
                else
                {
                    return page.PageName;
                }
            }

            //It is not a PageData, external link?
            if (!String.IsNullOrEmpty(item.Text))
            {
                return item.Text;
            }
            //External link without any title, view url.
            else
            {
                return item.Href;
            }
        }


        /// <summary>
        /// This collection is maintained by this view state to allow cancel changes.
        /// </summary>
        public TimeControlledLinkCollection NewLinkCollection
        {
            get
            {
                // On first access in a request without saved state, this creates the working copy
                // and copies the original's items into it, so OriginalLinkCollection must be
                // assigned before anything reads this property. The copy is a new list holding the
                // same item objects.
                if (ViewState["NewLinkCollection"] == null)
                {
                    ViewState["NewLinkCollection"] = new TimeControlledLinkCollection();

                    if (OriginalLinkCollection != null && OriginalLinkCollection.Count > 0)
                    {
                        ((TimeControlledLinkCollection)ViewState["NewLinkCollection"]).AddRange(OriginalLinkCollection.ToArray());
                    }
                }
                return ViewState["NewLinkCollection"] as TimeControlledLinkCollection;
            }

            set
            {
                ViewState["NewLinkCollection"] = value;
            }

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Row -1 tells Update to append a new item, because Update treats any out-of-range row
            // as new. Null arguments format as empty strings, giving OpenDialog_<ClientID>('', '',
            // '', '-1').
            btnAdd.OnClientClick = GetEditDialog(null, null, null, -1) + "; return false;";
            btnAdd.Text = LanguageManager.Instance.Translate("/LinkItemCollection/addLink");
            // Binds on every request, postbacks included; the event handlers bind again after they
            // change the collection.
            DataBindLinks();
        }

        /// <summary>
        /// Registering for event validation is only allowed during rendering, so the delete buttons
        /// are wired here rather than in Page_Load. Each button's click becomes a postback to the
        /// repeater that carries the button's unique id.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            foreach (RepeaterItem item in rptLinks.Items)
            {
                var uiBtnDelete = item.FindControl("uiBtnDelete") as ToolButton;
                if (uiBtnDelete != null)
                {
                    Page.ClientScript.RegisterForEventValidation(uiBtnDelete.UniqueID, item.ItemIndex.ToString());
                    uiBtnDelete.Attributes.Add("onclick", Page.ClientScript.GetPostBackEventReference(rptLinks, uiBtnDelete.UniqueID, true));
                }
            }
            base.Render(writer);
        }

        #region Practical methods

        /// <summary>
        /// Builds the client call that opens this control's dialog. The function name is suffixed
        /// with ClientID so that several instances on one page each call their own function.
        /// </summary>
        protected string GetEditDialog(string target, DateTime? publish, DateTime? time, int row)
        {   
            return string.Format("OpenDialog_{0}('{1}', '{2}', '{3}', '{4}')",this.ClientID, target, publish, time, row);
        }

        #endregion

        #region Events

        protected void MoveUp_Click(Object sender, CommandEventArgs e)
        {
            // CommandArgument is the zero-based row. MoveUp needs it to be at least 1, which holds
            // because DataBindLinks hides the first row's up button.
            int swapIndex = int.Parse((string)e.CommandArgument);

            NewLinkCollection.MoveUp(swapIndex);
            DataBindLinks();
            PageLeaveCheck_SetPageChanged();
        }

        protected void MoveDown_Click(Object sender, CommandEventArgs e)
        {
            // MoveDown needs a row below this one, which is why the last row's down button is
            // hidden.
            int swapIndex = int.Parse((string)e.CommandArgument);

            NewLinkCollection.MoveDown(swapIndex);
            DataBindLinks();
            PageLeaveCheck_SetPageChanged();
        }

        protected void DeleteButton_Command(Object sender, CommandEventArgs e)
        {
            int indexToDelete = int.Parse((string)e.CommandArgument);

            NewLinkCollection.Remove(indexToDelete);
            DataBindLinks();
            PageLeaveCheck_SetPageChanged();
        }

        /// <summary>
        /// Applies the dialog's result. A row value that fails to parse ends the postback with no
        /// change, and a row outside 0..Count-1 appends a new item. The hidden fields are emptied
        /// at the end so a later postback cannot apply the same edit again.
        /// </summary>
        protected void Update(object sender, EventArgs e)
        {
            int row;
            if (!int.TryParse(hdnRowUpdate.Value, out row))
            {
                return; 
            }
            TimeControlledLinkItem item;
            if (row >= 0 && row < NewLinkCollection.Count)
            {
                item = NewLinkCollection[row];
            }
            else
            {
                item = new TimeControlledLinkItem();
                NewLinkCollection.Add(item);
            }

            item.Href = hdnLinkUpdate.Value;
            // Text is recomputed from the href, so a page link shows the page's current name.
            item.Text = GetPageTitle(item);

            // Start publish
            DateTime date;
            // An empty or unparseable start keeps the previous value, which is null for a new
            // item.
            if (DateTime.TryParse(hdnStartUpdate.Value, out date))
            {
                item.StartPublish = date;
            }
            // End publish
            if (string.IsNullOrEmpty(hdnEndUpdate.Value))
            {
                item.EndPublish = null;
            }
            else if (DateTime.TryParse(hdnEndUpdate.Value, out date))
            {
                item.EndPublish = date;
            }

            DataBindLinks();
            PageLeaveCheck_SetPageChanged();
            //Clear hidden
            hdnEndUpdate.Value = hdnLinkUpdate.Value = hdnRowUpdate.Value = hdnStartUpdate.Value = string.Empty;
        }	
        
        #endregion
       
        /// <summary>
        /// Non-page links count as active. A page link is active only when the page exists and now
        /// lies strictly between its start and stop publish times.
        /// </summary>
        protected bool IsPageActive(TimeControlledLinkItem item)
        {
            UrlBuilder url = new UrlBuilder(item.Href);

            bool isMapped = PermanentLinkMapStore.ToMapped(url);
            //Is it a LinkItem?
            if (isMapped)
            {
                //It must be a PageData then
                var page = EPiServer.DataFactory.Instance.GetPage(PermanentLinkUtility.GetPageReference(url));
                if (page == null)
                {
                    return false; //Page has been removed
                }
                return page.StartPublish < DateTime.Now && page.StopPublish > DateTime.Now;
            }
            return true;
        }

        /// <summary>
        /// A null item, or an item without an end time, is never expired. The same holds for a
        /// missing start in IsLinkWaitsActivation below.
        /// </summary>
        protected bool IsLinkExpired(TimeControlledLinkItem item)
        {
            return item != null && item.EndPublish != null && item.EndPublish < DateTime.Now;
        }
        
        protected bool IsLinkWaitsActivation(TimeControlledLinkItem item)
        {
            return item != null && item.StartPublish != null && item.StartPublish > DateTime.Now;
        }

        /// <summary>
        /// Non-page links count as visible. A page link needs an existing page with VisibleInMenu
        /// set.
        /// </summary>
        protected bool IsPageVisibleInMenu(TimeControlledLinkItem item)
        {
            UrlBuilder url = new UrlBuilder(item.Href);

            bool isMapped = PermanentLinkMapStore.ToMapped(url);

            if (isMapped)
            {
                var page = EPiServer.DataFactory.Instance.GetPage(PermanentLinkUtility.GetPageReference(url));
                return page != null && page.VisibleInMenu;
            }
            return true;
        }

        /// <summary>
        /// Takes a one-based position. With three links, up is hidden at 1 and down is hidden at 3,
        /// since ShowMoveDownArrow compares with Count.
        /// </summary>
        protected bool ShowMoveUpArrow(int itemIndex)
        {
            return itemIndex != 1;
        }
        
        protected bool ShowMoveDownArrow(int itemIndex)
        {
            return itemIndex != this.NewLinkCollection.Count;
        }

        private void PageLeaveCheck_SetPageChanged()
        {
            // Without an available script manager nothing is registered, and no change flag
            // reaches the client.
            if (EPiServer.ClientScript.ScriptManager.IsAvailable)
            {
                // Registers a client handler that marks the edit page as changed when this
                // postback returns.
                EPiServer.ClientScript.ScriptManager.Current.AddEventListener(this.Page,
                    new EPiServer.ClientScript.Events.CustomEvent(EPiServer.ClientScript.EventType.ASPNetPostBackControlPostBack, "function(){EPi.PageLeaveCheck.SetPageChanged(true);}"));
            }
        }

        private void DataBindLinks()
        {
            CurrentRow = 0;
            rptLinks.DataSource = NewLinkCollection;
            rptLinks.DataBind();

            // With no rows there is nothing to hide. With one row, both arrows on that row are
            // hidden.
            if (rptLinks.Items.Count > 0)
            {
                rptLinks.Items[0].FindControl("ImageButtonUp").Visible = false;
                rptLinks.Items[rptLinks.Items.Count - 1].FindControl("ImageButtonDown").Visible = false;
            }
        }
    }
}
