<%-- Stand-in for the CMS host's link picker: a page link (/page.aspx?id=N) or a URL is typed and handed to the opener. --%>
<%@ Page Language="C#" %>
<!DOCTYPE html>
<html><head><title>Link</title></head>
<body>
<input id="value" size="40" />
<button onclick="opener.EPi.DialogResult(document.getElementById('value').value); window.close();">OK</button>
<script>document.getElementById('value').value = new URLSearchParams(location.search).get('value') || '';</script>
</body></html>
