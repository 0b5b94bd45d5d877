/*
 * Connects the property to its edit user control. CreateEditControls loads LinkCollectionControl
 * from the component's embedded resources and gives it the stored links. ApplyEditChanges writes
 * the control's working copy back into the property, and any exception there becomes a validation
 * error instead of failing the save.
 */
using System;
using EPiServer.Core;
using EPiServer.Core.Html;
using EPiServer.PlugIn;
using EPiServer.SpecializedProperties;
using EPiServer.Web.PropertyControls;
using EPiServer;
using WelviRa.TimeControlledLinkCollection.TimeControlledLinkItemCollection;


namespace WelviRa.TimeControlledLinkCollection
{
    public class PropertyTimeControlledLinkCollectionControl : PropertyDataControl
    {
        /// <summary>
        /// Our only member, the UserControl used to edit the PropertyTimeControlledLinkCollection property.
        /// </summary>
        protected System.Web.UI.Control m_EditControl;

        /// <summary>
        /// Return the underlying PropertyTimeControlledLinkCollection
        /// </summary>
        public PropertyTimeControlledLinkCollection PropertyTimeControlledLinkCollection
        {
            get
            {
                return PropertyData as PropertyTimeControlledLinkCollection;
            }
        }

        public override bool SupportsOnPageEdit
        {
            get
            {
                // Returning false keeps this property out of on-page editing, so it is edited only
                // in the property form.
                return false;
            }
        }
        /// <summary>
        /// Create the edit control for the PropertyTimeControlledLinkCollection.
        /// </summary>
        public override void CreateEditControls()
        {
            // LoadControl reads the control from a resource path; the as-cast yields null if the
            // loaded control is of another type.
            m_EditControl = this.Page.LoadControl("/App_Resource/WelviRa.TimeControlledLinkCollection.dll/WelviRa.TimeControlledLinkCollection.TimeControlledLinkItemCollection.LinkCollectionControl.ascx") as LinkCollectionControl;
            
            if (this.m_EditControl != null)
            {
                ((LinkCollectionControl)m_EditControl).OriginalLinkCollection = PropertyTimeControlledLinkCollection.Links;
            }
                        
            // The links are assigned before the control is added because adding it can run its
            // pending lifecycle steps at once. Its Page_Load reads NewLinkCollection, which copies
            // OriginalLinkCollection only when view state holds no working copy.
            Controls.Add(m_EditControl);

            // Load existing links
                        
            if (this.m_EditControl != null)
            {
                ((LinkCollectionControl)m_EditControl).OriginalLinkCollection = PropertyTimeControlledLinkCollection.Links;
            }
        }
        /// <summary>
        /// Pass the existing links to the edit control.
        /// </summary>
        protected override void SetupEditControls()
        {

            // Load existing links
            LinkCollectionControl editControl = m_EditControl as LinkCollectionControl;
            if (editControl != null)
            {
                // Refreshes the original set passed to the control, but a working copy already in
                // view state is not rebuilt by this.
                editControl.OriginalLinkCollection = PropertyTimeControlledLinkCollection.Links;
            }
        }

        /// <summary>
        /// When the user accepts the changes, modified or not, set the new property.
        /// </summary>
        public override void ApplyEditChanges()
        {
            try
            {
                // The Links setter treats an unchanged reference as no change and an empty list as
                // a clear.
                PropertyTimeControlledLinkCollection.Links = ((LinkCollectionControl)m_EditControl).NewLinkCollection;
            }
            catch (Exception ex)
            {
                AddErrorValidator(ex.Message); 
            }
        }
    }
}
