/*
 * Stores the link list as an XHTML string property. The stored form is a <links> wrapper around
 * one <ul> per link, each holding a permanent-link anchor and start and end spans. LoadData,
 * ParseToSelf and RemapPermanentLinkReferences rebuild linkItems from that string, and SaveData
 * regenerates the string from linkItems just before the base class persists it. Modification is
 * tracked by both the base flag and the collection's own IsModified, and IsModified reports
 * either.
 */
using System;
using EPiServer.Core;
using EPiServer.Core.Html;
using EPiServer.PlugIn;
using EPiServer.SpecializedProperties;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using WelviRa.TimeControlledLinkCollection.TimeControlledLinkItemCollection;



namespace WelviRa.TimeControlledLinkCollection
{
    [PageDefinitionTypePlugIn(DisplayName = "LinkCollection with Time Control")]
    public class PropertyTimeControlledLinkCollection : PropertyXhtmlString
    {
        /// <summary>
        /// The in-memory link list. FromLongString replaces it wholesale and never merges into it.
        /// </summary>
        private TimeControlledLinkCollection linkItems;

        /// <summary>
        /// Create with empty set of links
        /// </summary>
        public PropertyTimeControlledLinkCollection()
        {
            linkItems = new TimeControlledLinkCollection();
        }

        /// <summary>
        /// Create with given collection
        /// </summary>
        public PropertyTimeControlledLinkCollection(TimeControlledLinkCollection collection)
        {
            if (collection == null)
            {
                linkItems = new TimeControlledLinkCollection();
                return;
            }

            linkItems = collection;
            // The given collection is adopted as is, not copied, and its modified flag is cleared
            // on the caller's object too.
            linkItems.IsModified = false;
        }

        /// <summary>
        /// Accessor to the underlying TimeControlledLinkCollection collection
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public virtual TimeControlledLinkCollection Links
        {
            get
            {
                // Parses the stored string only when no collection is held; every constructor and
                // SetDefaultValue create one.
                if (linkItems == null)
                    ParseToSelf(LongString);
                return linkItems;
            }

            set
            {
                ThrowIfReadOnly();

                // Null or empty input clears the property through the base Clear and returns
                // without replacing linkItems.
                if (value == null || value.Count == 0)
                {
                    Clear();
                    return;
                }
                // Nothing is really changed, same object as before.
                if (ReferenceEquals(linkItems, value))
                    return;

                // Takes ownership of the passed collection, so later changes the caller makes to
                // it show up here.
                linkItems = value;
                linkItems.IsModified = true;
                // this property is modified thus set true
                // because the reference is same , so IsModified fails to derive that the property is changed
                this.Modified();
            }
        }

        /// <summary>
        /// The underlying type of this property is TimeControlledLinkCollection.
        /// </summary>
        public override Type PropertyValueType
        {
            get { return typeof(TimeControlledLinkCollection); }
        }

        /// <summary>
        /// Return an empty property control for editing this property.
        /// </summary>
        public override IPropertyControl CreatePropertyControl()
        {
            return new PropertyTimeControlledLinkCollectionControl();
        }

        /// <summary>
        /// Value set/get is a TimeControlledLinkCollection.
        /// </summary>
        public override object Value
        {
            get
            {
                // A property with no links reads as null, not as an empty collection.
                if (IsNull)
                    return null;
                return Links;
            }

            set
            {
                ThrowIfReadOnly();

                // The type check runs inside the delegate handed to SetPropertyValue, so the
                // argument exception is thrown from there.
                SetPropertyValue(value, delegate
                {
                    if (!(value is TimeControlledLinkCollection))
                    {
                        throw new ArgumentException("Passed object must be of type TimeControlledLinkCollection");
                    }
                    Links = value as TimeControlledLinkCollection;
                });
            }
        }

        /// <summary>
        /// Parse data
        /// </summary>
        /// <param name="value"></param>
        public override void ParseToSelf(string value)
        {
            // Base parsing fills LongString, and then the same text is parsed into links.
            base.ParseToSelf(value);
            FromLongString(value);
        }

        /// <summary>
        /// Parse
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public override PropertyData ParseToObject(string str)
        {
            // The base parse yields the string value. A fresh instance holding the parsed links is
            // returned with its modified flag cleared, so parsing does not count as an edit.
            PropertyData p = base.ParseToObject(str);

            PropertyTimeControlledLinkCollection onp = new PropertyTimeControlledLinkCollection();
            onp.FromLongString((string)p.Value);
            onp.IsModified = false;

            return onp;
        }

        /// <summary>
        /// Override string representation
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Display form: it uses each item's ToString, which writes mapped links and a text
            // span, unlike the stored form.
            StringBuilder sb = new StringBuilder();
            sb.Append("<links>");
            sb.Append(linkItems.ToString());
            sb.Append("</links>");
            return sb.ToString();
        }
        
        /// <summary>
        /// Save data
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        public override Object SaveData(PropertyDataCollection properties)
        {
            // LongString is refreshed from the current links before the base saves, so edits made
            // through Links reach storage.
            this.LongString = ToLongString();
            return base.SaveData(properties);
        }

        /// <summary>
        /// Represent longstring
        /// </summary>
        /// <returns></returns>
        private string ToLongString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<links>");
            sb.Append(linkItems.ToLongString());
            sb.Append("</links>");            
            return sb.ToString();
        }

        protected override void SetDefaultValue()
        {
            base.SetDefaultValue();
            linkItems = new TimeControlledLinkCollection();
        }

        /// <summary>
        /// Loaddata
        /// </summary>
        /// <param name="value"></param>
        public override void LoadData(object value)
        {
            // Links are parsed from the raw value before the base stores it.
            FromLongString((string)value);
            base.LoadData(value);
        }

        public override void RemapPermanentLinkReferences(IDictionary<Guid, Guid> idMap)
        {
            // The base rewrites permanent link ids in the stored string, and reparsing then
            // rebuilds the items from the remapped text.
            base.RemapPermanentLinkReferences(idMap);

            FromLongString(LongString);
        }

        public override bool IsNull
        {
            get
            {
                // Reading Links here can trigger parsing of the stored string.
                return Links == null || Links.Count == 0;
            }
        }

        public override bool IsModified
        {
            get 
            { 
                return base.IsModified || Links.IsModified; 
            }
            set
            {
                ThrowIfReadOnly();

                base.IsModified = value;
                // Setting true or false applies to both flags, so after clearing, the property
                // reports unmodified until the next change.
                Links.IsModified = value;
            }
        }

        private void FromLongString(string str)
        {
            // A null or empty string leaves the current links as they are.
            if (!String.IsNullOrEmpty(str))
            {
                TimeControlledLinkCollection newLinkCollection = new TimeControlledLinkCollection();

                XmlDocument xml = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while loading.
                // Malformed text makes LoadXml throw.
                xml.XmlResolver = null;
                xml.LoadXml(str);
                // Every ul element at any depth becomes one item, in document order. The parsed
                // set replaces linkItems only after all items are built.
                foreach (XmlNode n in xml.GetElementsByTagName("ul"))
                    newLinkCollection.Add(new TimeControlledLinkItem(n));

                linkItems = newLinkCollection;
            }
        }
    }
}
