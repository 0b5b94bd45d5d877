<%@ Control Language="C#" LinePragmas="false" Inherits="WelviRa.TimeControlledLinkCollection.TimeControlledLinkItemCollection.LinkCollectionControl" %>
<%@ Register TagPrefix="EPiServer" Namespace="EPiServer.UI.WebControls" Assembly="EPiServer" %>
<%@ Import Namespace="WelviRa.TimeControlledLinkCollection" %>
<table class="linkcollection">
<asp:Repeater ID="rptLinks" runat="server">
    <ItemTemplate>
        <tr>
            <td><a href="<%# Server.HtmlEncode(((TimeControlledLinkItem)Container.DataItem).Href) %>"><%# Server.HtmlEncode(GetPageTitle((TimeControlledLinkItem)Container.DataItem)) %></a></td>
            <td><%# TimeControlledLinkItem.GetDateAsString(((TimeControlledLinkItem)Container.DataItem).StartPublish) %></td>
            <td><%# TimeControlledLinkItem.GetDateAsString(((TimeControlledLinkItem)Container.DataItem).EndPublish) %></td>
            <td>
                <%# IsPageActive((TimeControlledLinkItem)Container.DataItem) ? "" : "[page not active]" %>
                <%# IsLinkExpired((TimeControlledLinkItem)Container.DataItem) ? "[expired]" : "" %>
                <%# IsLinkWaitsActivation((TimeControlledLinkItem)Container.DataItem) ? "[waiting]" : "" %>
                <%# IsPageVisibleInMenu((TimeControlledLinkItem)Container.DataItem) ? "" : "[not in menu]" %>
            </td>
            <td>
                <asp:Button ID="ImageButtonUp" runat="server" Text="&#8593;" OnCommand="MoveUp_Click" CommandArgument="<%# Container.ItemIndex %>" Visible="<%# ShowMoveUpArrow(Container.ItemIndex + 1) %>" />
                <asp:Button ID="ImageButtonDown" runat="server" Text="&#8595;" OnCommand="MoveDown_Click" CommandArgument="<%# Container.ItemIndex %>" Visible="<%# ShowMoveDownArrow(Container.ItemIndex + 1) %>" />
                <a href="#" onclick="<%# GetEditDialog(((TimeControlledLinkItem)Container.DataItem).Href, ((TimeControlledLinkItem)Container.DataItem).StartPublish, ((TimeControlledLinkItem)Container.DataItem).EndPublish, CurrentRow++) %>; return false;">Edit</a>
                <EPiServer:ToolButton ID="uiBtnDelete" runat="server" Text="Delete" OnCommand="DeleteButton_Command" CommandArgument="<%# Container.ItemIndex %>" />
            </td>
        </tr>
    </ItemTemplate>
</asp:Repeater>
</table>
<input type="hidden" id="hdnLinkUpdate" runat="server" />
<input type="hidden" id="hdnStartUpdate" runat="server" />
<input type="hidden" id="hdnEndUpdate" runat="server" />
<input type="hidden" id="hdnRowUpdate" runat="server" onserverchange="Update" />
<EPiServer:ToolButton ID="btnAdd" runat="server" />
<script type="text/javascript">
function OpenDialog_<%= ClientID %>(href, start, end, row) {
    window.LinkDialogResult = function (link, startDate, endDate, resultRow) {
        document.getElementById('<%= hdnLinkUpdate.ClientID %>').value = link;
        document.getElementById('<%= hdnStartUpdate.ClientID %>').value = startDate;
        document.getElementById('<%= hdnEndUpdate.ClientID %>').value = endDate;
        document.getElementById('<%= hdnRowUpdate.ClientID %>').value = resultRow;
        document.forms[0].submit();
    };
    window.open('<%= EditDialog %>&link=' + encodeURIComponent(href) + '&start=' + encodeURIComponent(start) + '&end=' + encodeURIComponent(end) + '&row=' + row, 'EditDialog', 'width=500,height=300');
    return false;
}
</script>
