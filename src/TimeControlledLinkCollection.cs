/*
 * Holds an ordered list of time-windowed links. It is built empty or parsed from HTML, edited by
 * index through Add, Remove and the move methods, filtered by GetValidForDate, and turned into
 * stored text by ToLongString. Only Add and AddRange set IsModified; Remove, the moves and the
 * indexer setter leave it alone, so owners mark changes themselves.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using EPiServer.Core.Html;

namespace WelviRa.TimeControlledLinkCollection
{
    [Serializable()]
    public class TimeControlledLinkCollection : System.Collections.IEnumerable
    {
        #region Private members

        private List<TimeControlledLinkItem> items;

        #endregion

        #region Constructors

        /// <summary>
        /// Create with empty set of links
        /// </summary>
        public TimeControlledLinkCollection()
        {
            items = new List<TimeControlledLinkItem>();
        }

        public TimeControlledLinkCollection(string value)
        {
            items = new List<TimeControlledLinkItem>();

            // HtmlParser turns loose HTML into an XmlDocument, and each ul element becomes one
            // item.
            HtmlParser parser = new HtmlParser(value);
            XmlDocument xml = parser.ToXmlDocument();

            foreach (XmlNode anchorNode in xml.GetElementsByTagName("ul"))
                items.Add(new TimeControlledLinkItem(anchorNode));
        }

        #endregion
        
        #region Public methods

        public List<TimeControlledLinkItem> ToList()
        {
            // Returns the internal list itself, so changes made through it alter this collection
            // and do not set IsModified.
            return items;
        }

        public TimeControlledLinkItem[] ToArray()
        {
            // The array is a new copy, but it holds the same item objects.
            return items.ToArray();
        }

        public void Add(TimeControlledLinkItem item)
        {
            this.items.Add(item);
            IsModified = true;
        }

        public void AddRange(TimeControlledLinkItem[] range)
        {
            this.items.AddRange(range);
            IsModified = true;
        }

        public System.Collections.IEnumerator GetEnumerator()
        {

            // The enumerator walks the live list without a version check, so changes made during
            // enumeration are not detected.
            return new TimeControlledLinkCollectionEnumerator(this.items);

        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (TimeControlledLinkItem item in items)
                sb.Append(item);
            
            return sb.ToString();
        }


        #endregion

        #region Public properties

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsModified
        {
            get; set;
        }

        /// <summary>
        /// LinkItem by index
        /// </summary>
        public TimeControlledLinkItem this[int index]
        {
            get
            {
                return items[index];
            }
            set
            {
                items[index] = value;
            }
        }

        #endregion

        #region Manipulation methods

        /// <summary>
        /// Removes collection item
        /// </summary>
        public void Remove(int index)
        {
            items.RemoveAt(index);
        }

        /// <summary>
        /// Moves a collection item up one position
        /// </summary>
        public void MoveUp(int index)
        {
            // The index must be at least 1, because at 0 the insert position is -1 and List.Insert
            // throws. With [A,B,C], MoveUp(2) removes C and inserts it at 1, giving [A,C,B].
            TimeControlledLinkItem itemToMove = items[index];

            items.RemoveAt(index);
            items.Insert(index - 1, itemToMove);
        }

        /// <summary>
        /// Moves a collection item down one position
        /// </summary>
        public void MoveDown(int index)
        {
            // The index must be below Count-1: after removal the last valid insert position is
            // Count-1, so moving the last item down throws.
            TimeControlledLinkItem itemToMove = items[index];

            items.RemoveAt(index);
            items.Insert(index + 1, itemToMove);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns a new collection that shares the item objects. Items without a start time are
        /// never returned. Both ends are inclusive, so with start 09:00 and end 17:00, a time of
        /// 17:00 qualifies. The result's IsModified is true because Add sets it.
        /// </summary>
        public TimeControlledLinkCollection GetValidForDate(DateTime time)
        {
            TimeControlledLinkCollection validLinks = new TimeControlledLinkCollection();

            foreach (TimeControlledLinkItem item in items)
            {
                if (item.StartPublish != null)
                {
                    if (item.StartPublish.Value.CompareTo(time) <= 0)
                    {
                        if (item.EndPublish == null)
                        {
                            validLinks.Add(item);
                        }
                        else if (item.EndPublish.Value.CompareTo(time) >= 0)
                        {
                            validLinks.Add(item);
                        }
                    }
                }
            }
            return validLinks;
        }
        public string ToLongString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (TimeControlledLinkItem item in items)
                sb.Append(item.ToLongString());

            return sb.ToString();
        }
        #endregion
    }

    public class TimeControlledLinkCollectionEnumerator: System.Collections.IEnumerator 
    {

        private List<TimeControlledLinkItem> list;

        /// <summary>
        /// Starts before the first element, so reading Current before MoveNext indexes -1 and
        /// throws.
        /// </summary>
        private int position = -1;

        public TimeControlledLinkCollectionEnumerator(List<TimeControlledLinkItem> items)
        {
            list = items;
        }

        public bool MoveNext()
        {
            position++;
            return (position < list.Count);
        }

        public void Reset()
        {
            position = -1;
        }

        public object Current
        {
            get
            {
                return list[position];
            }
        }
    }

}
