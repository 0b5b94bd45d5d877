<%@ Page Language="C#" EnableEventValidation="false" Inherits="EPiServer.EditPage" %>
<%@ Import Namespace="System.IO" %>
<%@ Import Namespace="EPiServer" %>
<%@ Import Namespace="EPiServer.Core" %>
<%@ Import Namespace="EPiServer.PlugIn" %>
<%@ Import Namespace="WelviRa.TimeControlledLinkCollection" %>
<script runat="server">
    // The CMS host's part: a property loaded from its saved long string, edited by its own control.
    PropertyTimeControlledLinkCollection property = new PropertyTimeControlledLinkCollection();
    IPropertyControl editor;

    string SavedFile { get { return Server.MapPath("~/App_Data/links.xml"); } }

    protected override void OnInit(EventArgs e)
    {
        if (DataFactory.Instance.GetPage(new PageReference(1)) == null)
        {
            DataFactory.Instance.Save(new PageData { PageLink = new PageReference(1), PageName = "Home", VisibleInMenu = true });
            DataFactory.Instance.Save(new PageData { PageLink = new PageReference(2), PageName = "News" });
            DataFactory.Instance.Save(new PageData { PageLink = new PageReference(3), PageName = "Archive", VisibleInMenu = true, StopPublish = DateTime.Now.AddDays(-1) });
        }
        property.LoadData(File.Exists(SavedFile) ? File.ReadAllText(SavedFile) : null);
        editor = property.CreatePropertyControl();
        editor.PropertyData = property;
        EditorHolder.Controls.Add((Control)editor);
        base.OnInit(e);
    }

    protected void Save_Click(object sender, EventArgs e)
    {
        editor.ApplyEditChanges();
        if (!IsValid)
            return;
        Directory.CreateDirectory(Path.GetDirectoryName(SavedFile));
        File.WriteAllText(SavedFile, property.IsNull ? "" : (string)property.SaveData(null));
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Edit</title></head>
<body>
<form id="form1" runat="server">
    <h1><%= ((PageDefinitionTypePlugInAttribute)Attribute.GetCustomAttribute(typeof(PropertyTimeControlledLinkCollection), typeof(PageDefinitionTypePlugInAttribute))).DisplayName %></h1>
    <asp:ValidationSummary runat="server" />
    <asp:PlaceHolder ID="EditorHolder" runat="server" />
    <p><asp:Button ID="btnSaveProperty" runat="server" Text="Save" OnClick="Save_Click" /></p>
    <h2>Links valid now</h2>
    <div id="validLinks"><%= property.Links.GetValidForDate(DateTime.Now) %></div>
</form>
</body>
</html>
