/*
 * Tests the time-controlled link list, its items and the property that stores it, using the
 * in-memory page store. Before each test, page 7 is saved in the shared DataFactory singleton, so
 * a page link naming id 7 can be written in permanent form with that page's guid and mapped back
 * on reading. The tests cover saving and loading the stored long string, parsing from markup,
 * reordering, date filtering, and the anchors that items write.
 */
using System;
using System.Collections.Generic;
using EPiServer;
using EPiServer.Core;
using NUnit.Framework;

namespace WelviRa.TimeControlledLinkCollection.Tests
{
    /// <summary>
    /// The page store is a process-wide singleton that is never cleared, so pages 7 and 8 stay
    /// saved across tests; each SetUp only replaces page 7.
    /// </summary>
    public class LinkTests
    {
        /// <summary>
        /// Start is earlier than End, and both carry a time of day, so a round trip that dropped
        /// the time would fail the equality checks.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2026, 3, 1, 8, 30, 0);
        private static readonly DateTime End = new DateTime(2026, 4, 1, 17, 0, 0);
        /// <summary>
        /// Replaced before every test. PageData makes a new guid each time, so expected permanent
        /// links are built from this field and not written as literals.
        /// </summary>
        private PageData page;

        /// <summary>
        /// Save overwrites by id, so the store and the field always agree on page 7's current guid.
        /// </summary>
        [SetUp]
        public void AddPage()
        {
            page = new PageData { PageLink = new PageReference(7), PageName = "Seven" };
            DataFactory.Instance.Save(page);
        }

        /// <summary>
        /// Text is derived from the href, e.g. href "a" gives text "T a", so text checks can be
        /// predicted. A null date stands for a missing start or end.
        /// </summary>
        private static TimeControlledLinkItem Item(string href, DateTime? start, DateTime? end)
        {
            return new TimeControlledLinkItem { Href = href, Text = "T " + href, StartPublish = start, EndPublish = end };
        }

        /// <summary>
        /// Joins hrefs with commas so that order is checked in one string. An empty collection
        /// gives the empty string.
        /// </summary>
        private static string Hrefs(TimeControlledLinkCollection links)
        {
            List<string> hrefs = new List<string>();
            foreach (TimeControlledLinkItem item in links)
                hrefs.Add(item.Href);
            return String.Join(",", hrefs);
        }

        [Test]
        public void PropertySavesAndLoadsItsLinks()
        {
            // With no links, the property counts as null and its Value is null.
            PropertyTimeControlledLinkCollection property = new PropertyTimeControlledLinkCollection();
            Assert.IsTrue(property.IsNull);
            Assert.IsNull(property.Value);

            TimeControlledLinkCollection links = new TimeControlledLinkCollection();
            links.Add(Item("/page.aspx?id=7", Start, null));
            links.Add(Item("http://example.com/a?b=1&c=2", Start, End));
            property.Value = links;
            Assert.IsTrue(property.IsModified);
            // The collection argument goes in as null. The saved value is the long string, where
            // page 7's link appears in permanent form.
            string saved = (string)property.SaveData(null);
            StringAssert.Contains("~/link/" + page.PageGuid.ToString("N") + ".aspx", saved);

            PropertyTimeControlledLinkCollection loaded = new PropertyTimeControlledLinkCollection();
            // Loading maps the permanent link back to a page link and clears the modified flag.
            // The ampersand in the external query survives the round trip, and a missing end date
            // comes back as null.
            loaded.LoadData(saved);
            Assert.IsFalse(loaded.IsModified);
            Assert.AreEqual("/page.aspx?id=7,http://example.com/a?b=1&c=2", Hrefs(loaded.Links));
            Assert.AreEqual("T /page.aspx?id=7", loaded.Links[0].Text);
            Assert.AreEqual(Start, loaded.Links[1].StartPublish);
            Assert.AreEqual(End, loaded.Links[1].EndPublish);
            Assert.IsNull(loaded.Links[0].EndPublish);

            PropertyTimeControlledLinkCollection parsed = (PropertyTimeControlledLinkCollection)loaded.ParseToObject(saved);
            Assert.AreEqual(2, parsed.Links.Count);
            Assert.IsFalse(parsed.IsModified);

            // Page 8 must be in the store before remapping, because mapping a permanent link back
            // fails when its guid names no stored page.
            PageData other = new PageData { PageLink = new PageReference(8) };
            DataFactory.Instance.Save(other);
            // Replacing page 7's guid with page 8's makes the first link map back to id 8.
            loaded.RemapPermanentLinkReferences(new Dictionary<Guid, Guid> { { page.PageGuid, other.PageGuid } });
            Assert.AreEqual("/page.aspx?id=8", loaded.Links[0].Href);

            // An empty list counts as null but still marks the property modified. A plain string
            // is rejected with ArgumentException.
            loaded.Value = new TimeControlledLinkCollection();
            Assert.IsTrue(loaded.IsNull);
            Assert.IsTrue(loaded.IsModified);
            Assert.Throws<ArgumentException>(() => loaded.Value = "text");
        }

        [Test]
        public void ParseToSelfReplacesTheLinks()
        {
            PropertyTimeControlledLinkCollection property = new PropertyTimeControlledLinkCollection();
            // Empty start and end spans read as null dates, and ParseToSelf marks the property
            // modified.
            property.ParseToSelf("<links><ul><a href=\"/x.aspx\">X</a><span class='start'></span><span class='end'></span></ul></links>");
            Assert.AreEqual("/x.aspx", Hrefs(property.Links));
            Assert.IsNull(property.Links[0].StartPublish);
            Assert.IsTrue(property.IsModified);
        }

        [Test]
        public void ListKeepsOrderAndFiltersByDate()
        {
            TimeControlledLinkCollection links = new TimeControlledLinkCollection();
            links.Add(Item("a", Start, null));
            links.Add(Item("b", Start, End));
            links.Add(Item("c", End, null));
            // MoveUp(2) swaps indexes 2 and 1: a,b,c becomes a,c,b. MoveDown(0) then swaps indexes
            // 0 and 1, giving c,a,b.
            links.MoveUp(2);
            Assert.AreEqual("a,c,b", Hrefs(links));
            links.MoveDown(0);
            Assert.AreEqual("c,a,b", Hrefs(links));
            links.Add(Item("expired", Start, Start.AddDays(1)));
            links.Add(Item("never", null, null));
            // At End, c starts exactly then and b ends exactly then, so both bounds are inclusive.
            // "expired" ended a day after Start, and "never" has no start and is left out. One
            // second later b drops out. One second before Start no item has begun, so the result
            // is empty.
            Assert.AreEqual("c,a,b", Hrefs(links.GetValidForDate(End)));
            Assert.AreEqual("c,a", Hrefs(links.GetValidForDate(End.AddSeconds(1))));
            Assert.AreEqual("", Hrefs(links.GetValidForDate(Start.AddSeconds(-1))));
            links.Remove(0);
            Assert.AreEqual("a,b,expired,never", Hrefs(links));

            // Markup before the list is ignored, and the long string keeps order and dates through
            // a re-parse.
            TimeControlledLinkCollection parsed = new TimeControlledLinkCollection("<p>Links</p>" + links.ToLongString());
            Assert.AreEqual("a,b,expired,never", Hrefs(parsed));
            Assert.AreEqual(End, parsed[1].EndPublish);
        }

        [Test]
        public void ItemWritesPermanentAndMappedLinks()
        {
            TimeControlledLinkItem item = Item("/page.aspx?id=7", Start, End);
            // The stored form writes the page link as a permanent link, and the start span holds a
            // day-first, dot-separated date.
            string stored = item.ToLongString();
            StringAssert.StartsWith("<ul><a href=\"~/link/" + page.PageGuid.ToString("N") + ".aspx\">", stored);
            StringAssert.Contains("<span class='start'>01.03.2026", stored);

            TimeControlledLinkItem read = new TimeControlledLinkCollection(stored)[0];
            Assert.AreEqual("/page.aspx?id=7", read.Href);
            Assert.AreEqual(Start, read.StartPublish);
            Assert.AreEqual(End, read.EndPublish);
            // ToString writes the mapped href and repeats the text in a text span.
            StringAssert.StartsWith("<ul><a href=\"/page.aspx?id=7\">T /page.aspx?id=7</a><span class='text'>T /page.aspx?id=7</span>", read.ToString());

            // A permanent link whose guid names no page stays unmapped, and a start span that does
            // not parse gives a null date.
            TimeControlledLinkItem gone = new TimeControlledLinkCollection("<ul><a href=\"~/link/" + Guid.NewGuid().ToString("N") + ".aspx\">Gone</a><span class='start'>not a date</span></ul>")[0];
            StringAssert.StartsWith("~/link/", gone.Href);
            Assert.IsNull(gone.StartPublish);

            // Text that was escaped markup is escaped again in the span and is not output as a
            // tag.
            TimeControlledLinkItem marked = new TimeControlledLinkCollection("<ul><a href=\"/x\">&lt;b&gt;Bold&lt;/b&gt;</a></ul>")[0];
            StringAssert.Contains("<span class='text'>&lt;b&gt;Bold&lt;/b&gt;</span>", marked.ToString());
        }
    }
}
