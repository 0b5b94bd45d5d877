/*
 * Extends LinkItem with optional start and end times and an XHTML form for them. Each item is
 * written as a <ul> holding the anchor plus spans classed start and end, and the XmlNode
 * constructor reads that same shape back. Dates are written and parsed with one fixed culture, so
 * stored text reads back the same whatever the request's culture.
 */
using System;
using System.Text;
using System.Xml;
using EPiServer.Core;
using EPiServer.SpecializedProperties;
using System.Xml.Serialization;
using System.Web;
using System.Globalization;



namespace WelviRa.TimeControlledLinkCollection
{
    [Serializable()]
    public class TimeControlledLinkItem : LinkItem
    {
        public DateTime? StartPublish
        {
            get; set;
        }
        public DateTime? EndPublish
        {
            get; set;
        }

        /// <summary>
        /// Both constructors, and deserialization (view state), set this to the nb-NO culture,
        /// which is used for writing and for parsing dates.
        /// </summary>
        public CultureInfo CultureToSaveDate
        {
            get; protected set;
        }

        public TimeControlledLinkItem()
            : base()
        {
            SetCulture();
        }

        [System.Runtime.Serialization.OnDeserialized]
        private void SetCulture(System.Runtime.Serialization.StreamingContext context)
        {
            SetCulture();
        }

        private void SetCulture()
        {
            CultureToSaveDate = CultureInfo.GetCultureInfo("nb-NO");
        }


        /// <summary>
        /// The base LinkItem is built from the node's child a element.
        /// </summary>
        public TimeControlledLinkItem(XmlNode anchorNode)
            : base(anchorNode.SelectSingleNode("a"))
        {
            SetCulture();
                        
            if (anchorNode.SelectSingleNode("span[@class='start']") != null)
            {
                DateTime date;
                String str = anchorNode.SelectSingleNode("span[@class='start']").InnerText;
                // An empty span, as written for a missing date, fails to parse and leaves the time
                // null.
                if (TryParse(str, out date, CultureToSaveDate))
                {
                    StartPublish = date;
                }
            }
            if (anchorNode.SelectSingleNode("span[@class='end']") != null)
            {
                String str = anchorNode.SelectSingleNode("span[@class='end']").InnerText;
                DateTime date;
                if (TryParse(str, out date, CultureToSaveDate))
                {
                    EndPublish = date;
                }
            }
        }

        /// <summary>
        /// Display form: it writes the mapped link and a text span, unlike the stored form from
        /// ToLongString.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<ul>");
            sb.Append(base.ToMappedLink());
            sb.Append(String.Format("<span class='text'>{0}</span>", HttpUtility.HtmlEncode(Text ?? String.Empty)));
            // ToString with a culture uses that culture's general date and time pattern, which
            // keeps seconds but drops fractions.
            sb.Append(String.Format("<span class='start'>{0}</span>", StartPublish.HasValue ? StartPublish.Value.ToString(CultureToSaveDate) : String.Empty));
            sb.Append(String.Format("<span class='end'>{0}</span>", EndPublish.HasValue ? EndPublish.Value.ToString(CultureToSaveDate) : String.Empty));

            sb.Append("</ul>");

            return sb.ToString();
        }

        /// <summary>
        /// Formats with the thread's current culture, so the result can differ from the stored
        /// text.
        /// </summary>
        public static string GetDateAsString(DateTime? dt)
        {
            if (dt != null)
                return dt.Value.ToString();
            else
                return string.Empty;
        }

        /// <summary>
        /// Need this to show page titles in view mode
        /// </summary>
        public new string Href
        {
            // Because this hides the base member, it applies only when the object is used as a
            // TimeControlledLinkItem; through a LinkItem reference the base Href is used. It
            // returns the mapped URL when the stored href converts, and the raw href otherwise.
            get
            {
                string mapped;
                if (!EPiServer.Web.PermanentLinkMapStore.TryToMapped(base.Href, out mapped))
                    return base.Href;
                else
                    return mapped;
            }
            set
            {
                base.Href = value;
            }
        }

        public string ToLongString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<ul>");
            // The stored form writes the permanent link and no text span.
            sb.Append(base.ToPermanentLink());
            sb.Append(String.Format("<span class='start'>{0}</span>", StartPublish.HasValue ? StartPublish.Value.ToString(CultureToSaveDate) : String.Empty));
            sb.Append(String.Format("<span class='end'>{0}</span>", EndPublish.HasValue ? EndPublish.Value.ToString(CultureToSaveDate) : String.Empty));
            sb.Append("</ul>");
            
            return sb.ToString();
        }

        /// <summary>
        /// Wraps DateTime.Parse: any exception returns false with date set to DateTime.MinValue,
        /// and the initial Now is always overwritten.
        /// </summary>
        private bool TryParse(string inputDate, out DateTime date, IFormatProvider provider)
        {
            bool result = true;
            date = DateTime.Now;

            try
            {

                date = DateTime.Parse(inputDate, provider);
            }
            catch (Exception)
            {
                date = DateTime.MinValue;
                result = false;
            }
            return result;
        }


    }   
}
