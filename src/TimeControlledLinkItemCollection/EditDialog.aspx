<%@ Page Language="C#" LinePragmas="false" Inherits="WelviRa.TimeControlledLinkCollection.TimeControlledLinkItemCollection.EditDialog" %>
<%@ Register TagPrefix="EPiServer" Namespace="EPiServer.UI.WebControls" Assembly="EPiServer" %>
<!DOCTYPE html>
<html lang="<%= System.Threading.Thread.CurrentThread.CurrentUICulture.Name %>">
<head id="Head1" runat="server"><title>Link</title></head>
<body>
<form id="form1" runat="server">
    <p>Link: <asp:TextBox ID="txtLink" runat="server" /><input type="hidden" id="hdnLink" runat="server" />
        <asp:Button ID="btnSelectLink" runat="server" Text="..." /></p>
    <input type="hidden" id="hdnRow" runat="server" value="-1" />
    <p>Start: <asp:TextBox ID="txtStartPublish" runat="server" /><asp:Button ID="btnStartPublish" runat="server" Text="..." /></p>
    <p>End: <asp:TextBox ID="txtEndPublish" runat="server" /><asp:Button ID="btnEndPublish" runat="server" Text="..." /></p>
    <EPiServer:ToolButton ID="btnSave" runat="server" Text="Save" OnClientClick="return SaveLink();" />
    <EPiServer:ToolButton ID="btnCancel" runat="server" Text="Cancel" OnClientClick="window.close(); return false;" />
</form>
<script type="text/javascript">
function Field(id) { return document.getElementById(id); }
var query = new URLSearchParams(location.search);
if (query.get('link')) { Field('<%= txtLink.ClientID %>').value = Field('<%= hdnLink.ClientID %>').value = query.get('link'); }
if (query.get('start')) { Field('<%= txtStartPublish.ClientID %>').value = query.get('start'); }
if (query.get('end')) { Field('<%= txtEndPublish.ClientID %>').value = query.get('end'); }
if (query.get('row')) { Field('<%= hdnRow.ClientID %>').value = query.get('row'); }
function SaveLink() {
    opener.LinkDialogResult(Field('<%= txtLink.ClientID %>').value, Field('<%= txtStartPublish.ClientID %>').value,
        Field('<%= txtEndPublish.ClientID %>').value, Field('<%= hdnRow.ClientID %>').value);
    window.close();
    return false;
}
</script>
</body>
</html>
