/*
 * Presents a ParameterInfoBase as an editable property-grid property. Attributes selects an editor
 * and converter by the parameter's type and marks the parameter's current value as the default.
 * PropertyType maps each parameter kind to the type the grid edits. GetValue caches the shown
 * value, taken from NewValue or from a clone of the current value. SetValue writes the value to
 * both NewValue and that cache. ShouldSerializeValue compares the shown value with the current one
 * so that changed parameters count as modified. CustomDefaultValueAttribute compares DatabaseInfo
 * values by their string form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;

namespace Selmerel.SchedulerUI
{
    class ParameterPropertyDescriptor : CollectionPropertyDescriptorBase
    {
        /// <summary>
        /// Value shown in the grid; null means it is not yet loaded, and GetValue then reloads it.
        /// </summary>
        private object _DisplayValue;
        /// <summary>
        /// Set only by the Attributes getter; ShouldSerializeValue's file-path branch reads it.
        /// </summary>
        private object _OriginalValue;
        public ParameterPropertyDescriptor(ParameterInfoBase parameterInfo)
            : base(parameterInfo.Name, null)
        {
            ParameterInfo = parameterInfo;
            ReadOnly = false;
        }

        public ParameterInfoBase ParameterInfo { get; set; }

        public override string Name
        {
            get { return ParameterInfo.Name; }
        }

        public override AttributeCollection Attributes
        {
            get
            {
                EditorAttribute editorAttribute = null;
                CustomDefaultValueAttribute defaultValueAttribute = null;
                TypeConverterAttribute converterAttribute = null;

                // This chain picks both an editor and a converter for connection kinds.
                if (ParameterInfo is ParameterInfoDbInfo)
                {
                    editorAttribute = new EditorAttribute(typeof(DbInfoParameterEditor), typeof(UITypeEditor));
                    converterAttribute = new TypeConverterAttribute(typeof(DbInfoConverter));
                }
                else if (ParameterInfo is ParameterInfoFtpConnectInfo)
                {
                    editorAttribute = new EditorAttribute(typeof(FtpInfoParameterEditor), typeof(UITypeEditor));
                    converterAttribute = new TypeConverterAttribute(typeof(FtpInfoConverter));
                }
                else if (ParameterInfo is ParameterInfoWebConnectInfo)
                {
                    editorAttribute = new EditorAttribute(typeof(WebInfoParameterEditor), typeof(UITypeEditor));
                    converterAttribute = new TypeConverterAttribute(typeof(WebInfoConverter));
                }

                // This second chain may replace the editor chosen above for path kinds, while the
                // converter stays as set above.
                if (ParameterInfo is ParameterInfoFilePath)
                {
                    editorAttribute = new EditorAttribute(typeof(FilePathParameterEditor), typeof(UITypeEditor));
                }
                else if (ParameterInfo is ParameterInfoDirectoryPath)
                {
                    editorAttribute = new EditorAttribute(typeof(DirectoryParameterEditor), typeof(UITypeEditor));
                }
                else if (ParameterInfo is ParameterInfoFilePathWithIterationOption)
                {
                    editorAttribute = new EditorAttribute(typeof(FilePathWithIteratorEditor), typeof(UITypeEditor));
                }

                // Reading Attributes records the current value; until this runs, the file-path
                // branch of ShouldSerializeValue returns true.
                _OriginalValue = ParameterInfo.GetCurrentValue();
                if (_OriginalValue != null)
                {
                    defaultValueAttribute = new CustomDefaultValueAttribute(_OriginalValue);
                }

                var attributes = new List<Attribute>();
                if (editorAttribute != null)
                {
                    attributes.Add(editorAttribute);
                }
                if (defaultValueAttribute != null)
                {
                    attributes.Add(defaultValueAttribute);
                }
                if (converterAttribute != null)
                {
                    attributes.Add(converterAttribute);
                }

                // When any attribute was chosen, the base attributes are not included in the
                // result.
                if (attributes.Count > 0)
                {
                    return new AttributeCollection(attributes.ToArray());
                }
                else
                {
                    return base.Attributes;
                }
            }
        }

        public override Type PropertyType
        {
            get
            {
                Type propertyType = null;
                if (ParameterInfo is ParameterInfoFilePath)
                {
                    propertyType = typeof(string);
                }
                else if (ParameterInfo is ParameterInfoDirectoryPath)
                {
                    propertyType = typeof(string);
                }
                else if (ParameterInfo is ParameterInfoSingleValue)
                {
                    propertyType = typeof(string);
                }
                else if (ParameterInfo is ParameterInfoDbInfo)
                {
                    propertyType = typeof(DatabaseInfo);
                }
                else if (ParameterInfo is ParameterInfoFilePathWithIterationOption)
                {
                    propertyType = typeof(FileInfoWithIteratorOption);
                }
                else if (ParameterInfo is ParameterInfoFtpConnectInfo)
                {
                    propertyType = typeof(FtpConnectInfo);
                }
                else if (ParameterInfo is ParameterInfoWebConnectInfo)
                {
                    propertyType = typeof(WebConnectInfo);
                }

                // Null for any parameter type not matched above.
                return propertyType;
            }
        }

        public override object GetValue(object component)
        {
            if (_DisplayValue == null)
            {
                // A pending NewValue takes priority over the stored value.
                if (ParameterInfo.NewValue != null)
                {
                    _DisplayValue = ParameterInfo.NewValue;
                }
                else
                {
                    // Uses GetCurrentValueClone rather than the current value itself.
                    _DisplayValue = ParameterInfo.GetCurrentValueClone();
                }
            }
            return _DisplayValue;
        }

        /// <summary>
        /// True marks the value as changed in the grid, which PropertyGrid shows in bold.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            if (ParameterInfo.GetType() == typeof(ParameterInfoFilePath))//for this type the trick of setting default value & then checking if input value == default value doesn't work so using this instead.
            {
                if (_OriginalValue == null || _DisplayValue == null)
                {
                    return true;
                }

                // Compared by text: for example, "C:\in" against "C:\in" gives false, meaning
                // unchanged.
                return _DisplayValue.ToString() != _OriginalValue.ToString();
            }
            // Every other parameter type delegates the comparison to CurrentValueEquals.
            return !ParameterInfo.CurrentValueEquals(_DisplayValue);
        }

        public override void SetValue(object component, object value)
        {
            // Only NewValue is written; the parameter's current value is left unchanged here.
            ParameterInfo.NewValue = value;
            _DisplayValue = value;
        }
    }
    /// <summary>
    /// DefaultValueAttribute that treats a DatabaseInfo as equal to its default when both ToString
    /// results match.
    /// </summary>
    class CustomDefaultValueAttribute : DefaultValueAttribute
    {
        public CustomDefaultValueAttribute(bool value) : base(value) { }
        public CustomDefaultValueAttribute(byte value) : base(value) { }
        public CustomDefaultValueAttribute(char value) : base(value) { }
        public CustomDefaultValueAttribute(double value) : base(value) { }
        public CustomDefaultValueAttribute(float value) : base(value) { }
        public CustomDefaultValueAttribute(int value) : base(value) { }
        public CustomDefaultValueAttribute(long value) : base(value) { }
        public CustomDefaultValueAttribute(object value) : base(value) { }
        public CustomDefaultValueAttribute(short value) : base(value) { }
        public CustomDefaultValueAttribute(string value) : base(value) { }
        public CustomDefaultValueAttribute(Type type, string value) : base(type, value) { }

        public override bool Equals(object obj)
        {
            if (obj is DatabaseInfo)
            {
                return (Value as DatabaseInfo).ToString() == (obj as DatabaseInfo).ToString();
            }
            return base.Equals(obj);
        }
        /// <summary>
        /// Match applies the same DatabaseInfo text comparison as Equals.
        /// </summary>
        public override bool Match(object obj)
        {
            if (obj is DatabaseInfo)
            {
                return (Value as DatabaseInfo).ToString() == (obj as DatabaseInfo).ToString();
            }
            return base.Match(obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
