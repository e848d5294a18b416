/*
 * Keeps a named list of layouts that belong to a parent layout and sets that parent on each layout
 * as it is inserted. The file also defines the event data raised when a layout changes and the
 * settings for a bulk change of field type, length and nullability.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    [Serializable]
    public class BaseLayoutList : NamedObjectList<BaseLayout>, IMetaObjectList
    {
        /// <summary>
        /// Excluded from binary and XML serialization, so a deserialized list has no Parent until
        /// one is assigned.
        /// </summary>
        [field: NonSerialized]
        [XmlIgnore]
        public BaseLayout Parent { get; set; }
        public BaseLayoutList() { }
        public BaseLayoutList(BaseLayout parent)
        {
            Parent = parent;
        }

        #region Overrides

        /// <summary>
        /// Runs after the base insert, so every layout added through the collection gets this
        /// list's Parent. For a list built with the parameterless constructor, that Parent is null.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            ((BaseLayout)value).Parent = Parent;
        }

        [XmlIgnore]
        IMetaObject IMetaObjectList.this[string objectName] => this[objectName];

        #endregion

        /// <summary>
        /// The alias is simply the name of the layout at that position.
        /// </summary>
        public string GetAlias(int index) => this[index].Name;
    }

    public delegate void LayoutModifiedEventHandler(object sender, LayoutModifiedEventArgs args);
    public class LayoutModifiedEventArgs : EventArgs
    {
        public BaseField Field;
        /// <summary>
        /// -1 means no particular field index was given.
        /// </summary>
        public int FieldIndex = -1;
        public BaseLayout Layout;
        public ModificationType ModificationType;

        public LayoutModifiedEventArgs() { }
        public LayoutModifiedEventArgs(BaseLayout layout, int fieldIndex)
        {
            Layout = layout;
            FieldIndex = fieldIndex;
        }
    }

    public class MassChangeOptions
    {
        public DataType DataType;
        public int Length;
        public NullChangeOption NullOption;

        /// <summary>
        /// Tells a bulk change whether to leave the nullability of each field alone or force all
        /// fields to nullable or to non-nullable.
        /// </summary>
        public enum NullChangeOption
        {
            NoChange,
            ChangeAllToNull,
            ChangeAllToNotNull
        }
    }
}
