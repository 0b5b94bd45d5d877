/*
 * Drives the example site over HTTP: it posts the edit control's hidden update fields and buttons,
 * presses Save, and checks the file that the site writes. It then fetches the edit dialog served
 * from the plug-in assembly. The page field holds the last response, and Post copies that
 * response's ASP.NET hidden fields into the next request, so posts must run in order. Each step
 * acts on the rows that the previous post left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using NUnit.Framework;
using WelviRa.TimeControlledLinkCollection.TimeControlledLinkItemCollection;

namespace WelviRa.TimeControlledLinkCollection.Tests
{
    /// <summary>
    /// Runs against the example site that tests/run.sh starts.
    /// </summary>
    public class WebTests
    {
        private const string Site = "http://127.0.0.1:8080/";
        /// <summary>
        /// The path prefix under which the site serves the plug-in assembly's embedded files by
        /// name.
        /// </summary>
        private const string Resources = "App_Resource/WelviRa.TimeControlledLinkCollection.dll/WelviRa.TimeControlledLinkCollection.TimeControlledLinkItemCollection.";
        /// <summary>
        /// The property value that the site saves, found relative to the test output directory. The
        /// test deletes it or writes it to control what the control loads.
        /// </summary>
        private static readonly string SavedFile = Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../example/App_Data/links.xml");
        private readonly HttpClient client = new HttpClient();
        private string page;

        private string Post(Dictionary<string, string> fields)
        {
            // Copies every hidden field whose name starts with two underscores and capital
            // letters, decoded, unless the caller set that field. The pattern needs the name, id
            // and value attributes in that order.
            foreach (Match hidden in Regex.Matches(page, "name=\"(__[A-Z]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                if (!fields.ContainsKey(hidden.Groups[1].Value))
                    fields[hidden.Groups[1].Value] = WebUtility.HtmlDecode(hidden.Groups[2].Value);
            HttpResponseMessage response = client.PostAsync(Site + "Default.aspx", new FormUrlEncodedContent(fields)).Result;
            // The response becomes the page that the next Post reads hidden fields from. The page
            // is also passed as the assert message, so a failure shows the server's output.
            page = response.Content.ReadAsStringAsync().Result;
            Assert.AreEqual(HttpStatusCode.OK, response.StatusCode, page);
            return page;
        }

        [Test]
        public void EditControlAddsMovesDeletesAndSaves()
        {
            // First, on the fresh site that tests/run.sh starts with no saved value: a dated link
            // that comes back from view state is written on Save.
            Directory.CreateDirectory(Path.GetDirectoryName(SavedFile));
            File.Delete(SavedFile);
            page = client.GetStringAsync(Site + "Default.aspx").Result;
            // The control's client id is read from its OpenDialog_ script function name and used
            // as the prefix of its posted fields.
            string control = Regex.Match(page, "OpenDialog_(\\w+)\\(").Groups[1].Value;
            // Row -1 appends a link, posting what the dialog would send.
            Post(new Dictionary<string, string> { { control + "$hdnRowUpdate", "-1" }, { control + "$hdnLinkUpdate", "/page.aspx?id=2" }, { control + "$hdnStartUpdate", "2026-01-02 10:00" } });
            Post(new Dictionary<string, string> { { "btnSaveProperty", "Save" } });
            StringAssert.Contains("<span class='start'>02.01.2026 10.00.00</span>", File.ReadAllText(SavedFile));

            // Three undated links: two page links with an external link between them.
            File.WriteAllText(SavedFile, "<links><ul><a href=\"/page.aspx?id=1\">1</a><span class='start'></span><span class='end'></span></ul>"
                + "<ul><a href=\"http://example.com/\">Example</a><span class='start'></span><span class='end'></span></ul>"
                + "<ul><a href=\"/page.aspx?id=3\">3</a><span class='start'></span><span class='end'></span></ul></links>");
            page = client.GetStringAsync(Site + "Default.aspx").Result;
            StringAssert.Contains("value=\"Add link\"", page);
            StringAssert.Contains(">Home</a>", page);
            StringAssert.Contains("[page not active]", page);

            Post(new Dictionary<string, string> { { control + "$hdnRowUpdate", "-1" }, { control + "$hdnLinkUpdate", "/page.aspx?id=2" }, { control + "$hdnStartUpdate", "2026-01-02 10:00" } });
            StringAssert.Contains(">News</a>", page);
            StringAssert.Contains("[not in menu]", page);
            // Rows run ctl00 to ctl03 in the order 1, Example, 3, News. Up on row 3 gives 1,
            // Example, News, 3. Down on row 0 gives Example, 1, News, 3. Deleting row 3 leaves
            // Example, 1, News.
            Post(new Dictionary<string, string> { { control + "$rptLinks$ctl03$ImageButtonUp", "\u2191" } });
            Post(new Dictionary<string, string> { { control + "$rptLinks$ctl00$ImageButtonDown", "\u2193" } });
            Post(new Dictionary<string, string> { { control + "$rptLinks$ctl03$uiBtnDelete", "Delete" } });
            // Updating row 0 changes the href and dates but keeps the text "Example".
            Post(new Dictionary<string, string> { { control + "$hdnRowUpdate", "0" }, { control + "$hdnLinkUpdate", "http://example.org/" }, { control + "$hdnStartUpdate", "2026-01-03 10:00" }, { control + "$hdnEndUpdate", "2026-01-04 10:00" } });
            Post(new Dictionary<string, string> { { "btnSaveProperty", "Save" } });

            string saved = File.ReadAllText(SavedFile);
            // Page links are saved as permanent links with a 32-character guid, and the external
            // link is saved as it stands.
            Assert.That(saved, Does.Match("^<links><ul><a href=\"http://example.org/\">Example</a><span class='start'>03.01.2026 10.00.00</span><span class='end'>04.01.2026 10.00.00</span></ul>"
                + "<ul><a href=\"~/link/\\w{32}.aspx\">1</a>.*</ul><ul><a href=\"~/link/\\w{32}.aspx\">News</a>.*</ul></links>$"));
            // The list of currently valid links follows the validLinks marker.
            string valid = page.Substring(page.IndexOf("validLinks"));
            StringAssert.Contains("News</a>", valid);
            StringAssert.DoesNotContain("example.org", valid);

            // Deletes from the last row down, because removing a row shifts the rows after it.
            for (int row = 2; row >= 0; row--)
                Post(new Dictionary<string, string> { { control + "$rptLinks$ctl0" + row + "$uiBtnDelete", "Delete" } });
            Post(new Dictionary<string, string> { { "btnSaveProperty", "Save" } });
            // An empty list is saved as the empty string.
            Assert.AreEqual("", File.ReadAllText(SavedFile));
        }

        [Test]
        public void EditDialogIsServedFromTheAssemblyInTheGivenCulture()
        {
            // The culture parameter sets the page language. The date fields and dialog launchers
            // point at the host's pages under Util and UI.
            string dialog = client.GetStringAsync(Site + Resources + "EditDialog.aspx?culture=nb-NO").Result;
            StringAssert.Contains("<html lang=\"nb-NO\">", dialog);
            StringAssert.IsMatch("value=\"\\d{4}-\\d\\d-\\d\\d \\d\\d:\\d\\d\" name=\"txtStartPublish\"", dialog);
            StringAssert.Contains("EPi.CreateDateBrowserDialog(&#39;/Util/DateBrowser.aspx&#39;, &#39;txtEndPublish&#39;)", dialog);
            StringAssert.Contains("OpenDialog(&#39;/UI/editor/dialogs/HyperlinkProperties.aspx&#39;, &#39;txtLink&#39;, &#39;txtLink&#39;, &#39;hdnLink&#39;)", dialog);
            // Dates are formatted year-month-day with hours and minutes, each zero-padded to two
            // digits.
            Assert.AreEqual("2026-01-02 03:04", EditDialog.GetItemDate(new DateTime(2026, 1, 2, 3, 4, 0)));

            // An unknown resource name is not served with OK, while the host's date browser page
            // is.
            Assert.AreNotEqual(HttpStatusCode.OK, client.GetAsync(Site + Resources + "Missing.aspx").Result.StatusCode);
            Assert.AreEqual(HttpStatusCode.OK, client.GetAsync(Site + "Util/DateBrowser.aspx").Result.StatusCode);
        }
    }
}
