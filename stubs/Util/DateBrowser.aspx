<%-- Stand-in for the CMS host's date picker: picks a date and time and hands it to the opener. --%>
<%@ Page Language="C#" %>
<!DOCTYPE html>
<html><head><title>Date</title></head>
<body>
<input type="datetime-local" id="value" />
<button onclick="opener.EPi.DialogResult(document.getElementById('value').value.replace('T', ' ')); window.close();">OK</button>
<script>document.getElementById('value').value = (new URLSearchParams(location.search).get('value') || '').replace(' ', 'T');</script>
</body></html>
