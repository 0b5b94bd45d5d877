/*
 * Stand-in for the CMS host's property model, not the host itself: a property keeps its value as a
 * long string, tracks whether it is modified, loads, saves and parses that string, and rewrites
 * permanent link ids in it. Only the members that the plug-in calls are here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EPiServer.Core
{
    public abstract class PropertyData
    {
        private bool isModified;

        public bool IsReadOnly { get; set; }

        public abstract object Value { get; set; }

        public abstract Type PropertyValueType { get; }

        public abstract bool IsNull { get; }

        public virtual bool IsModified
        {
            get { return isModified; }
            set { isModified = value; }
        }

        public abstract void ParseToSelf(string value);

        public abstract PropertyData ParseToObject(string value);

        public abstract object SaveData(PropertyDataCollection properties);

        public abstract void LoadData(object value);

        public virtual void RemapPermanentLinkReferences(IDictionary<Guid, Guid> idMap)
        {
        }

        public virtual IPropertyControl CreatePropertyControl()
        {
            return null;
        }

        public virtual void Clear()
        {
            ThrowIfReadOnly();
            SetDefaultValue();
            Modified();
        }

        protected virtual void SetDefaultValue()
        {
        }

        protected void Modified()
        {
            isModified = true;
        }

        protected void ThrowIfReadOnly()
        {
            if (IsReadOnly)
                throw new NotSupportedException("The property is read-only.");
        }

        /// <summary>
        /// Null clears the property; any other value goes to the setter.
        /// </summary>
        protected void SetPropertyValue(object value, Action setter)
        {
            if (value == null)
                Clear();
            else
                setter();
        }
    }

    public class PropertyXhtmlString : PropertyData
    {
        public virtual string LongString { get; set; }

        public override object Value
        {
            get { return LongString; }
            set { SetPropertyValue(value, delegate { LongString = value.ToString(); Modified(); }); }
        }

        public override Type PropertyValueType
        {
            get { return typeof(string); }
        }

        public override bool IsNull
        {
            get { return String.IsNullOrEmpty(LongString); }
        }

        public override void ParseToSelf(string value)
        {
            ThrowIfReadOnly();
            LongString = value;
            Modified();
        }

        public override PropertyData ParseToObject(string value)
        {
            return new PropertyXhtmlString { LongString = value };
        }

        public override object SaveData(PropertyDataCollection properties)
        {
            return LongString;
        }

        public override void LoadData(object value)
        {
            LongString = value as string;
            IsModified = false;
        }

        public override void RemapPermanentLinkReferences(IDictionary<Guid, Guid> idMap)
        {
            if (String.IsNullOrEmpty(LongString))
                return;
            foreach (KeyValuePair<Guid, Guid> pair in idMap)
                LongString = LongString.Replace(pair.Key.ToString("N"), pair.Value.ToString("N"));
        }

        protected override void SetDefaultValue()
        {
            LongString = null;
        }
    }

    public class PropertyDataCollection : Collection<PropertyData>
    {
    }

    /// <summary>
    /// A control that edits one property.
    /// </summary>
    public interface IPropertyControl
    {
        PropertyData PropertyData { get; set; }

        void ApplyEditChanges();
    }
}

namespace EPiServer.PlugIn
{
    /// <summary>
    /// Marks a class as a property type that the host offers in its page definitions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PageDefinitionTypePlugInAttribute : Attribute
    {
        public string DisplayName { get; set; }
    }
}
