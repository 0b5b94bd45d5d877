/* Stand-in for the CMS host's client script: plain pop-up dialogs that hand one value back. */
var EPi = {
    DialogResult: null,
    OpenValueDialog: function (url, value, done) {
        EPi.DialogResult = done;
        window.open(url + '?value=' + encodeURIComponent(value), 'EPiDialog', 'width=400,height=200');
    },
    CreateDateBrowserDialog: function (url, id) {
        var field = document.getElementById(id);
        EPi.OpenValueDialog(url, field.value, function (value) { field.value = value; });
    },
    PageLeaveCheck: {
        PageChanged: false,
        SetPageChanged: function (changed) { EPi.PageLeaveCheck.PageChanged = changed; }
    }
};

function OpenDialog(url, textId, displayId, valueId) {
    EPi.OpenValueDialog(url, document.getElementById(valueId).value, function (value) {
        document.getElementById(textId).value = document.getElementById(displayId).value = document.getElementById(valueId).value = value;
    });
}
