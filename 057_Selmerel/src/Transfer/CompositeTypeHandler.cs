/*
 * Keeps the component sub-fields of a composite field in a layout in step with it, and splits
 * record values into those components. CompositeTypeProcessor creates a new handler for each field
 * and call. When a composite field's type, name or existence changes, the handler removes the
 * components named "<field>$<component>" and inserts them again directly after the field. At parse
 * time, ParseComposites derives a layout from the record's metadata and runs the matching parser
 * for each composite field. By default it also recurses into child and referenced records, and
 * parse failures become messages on the record instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class CompositeTypeHandler
    {
        /// <summary>
        /// The composite field being handled and the layout whose field list gets its components;
        /// both are fixed for the life of the handler.
        /// </summary>
        private readonly BaseField Field;
        private readonly BaseLayout Layout;

        /// <summary>
        /// Lists the components for each composite type, and AddComponents creates one field for
        /// each entry in this order. None maps to null, so AddComponents must not be reached for
        /// None. TwoNames lists only the first-name components, so the second-name values that
        /// ParseName writes are stored only when such fields exist in the record's metadata.
        /// </summary>
        private static readonly Dictionary<CompositeDataType, List<CompositeDataComponentType>> CompositeItems = new()
        {
            { CompositeDataType.None, null },
            {
                CompositeDataType.Name, new List<CompositeDataComponentType>
                {
                    CompositeDataComponentType.First,
                    CompositeDataComponentType.Last,
                    CompositeDataComponentType.Middle,
                    CompositeDataComponentType.Prefix,
                    CompositeDataComponentType.Suffix
                }
            },
            {
                CompositeDataType.TwoNames, new List<CompositeDataComponentType>
                {
                    CompositeDataComponentType.First,
                    CompositeDataComponentType.Last,
                    CompositeDataComponentType.Middle,
                    CompositeDataComponentType.Prefix,
                    CompositeDataComponentType.Suffix
                }
            },
            {
                CompositeDataType.Address, new List<CompositeDataComponentType>
                {
                    CompositeDataComponentType.Street,
                    CompositeDataComponentType.SuiteApt,
                    CompositeDataComponentType.City,
                    CompositeDataComponentType.State,
                    CompositeDataComponentType.Zip,
                    CompositeDataComponentType.Country
                }
            },
            {
                CompositeDataType.Date, new List<CompositeDataComponentType>
                {
                    CompositeDataComponentType.Year,
                    CompositeDataComponentType.Month,
                    CompositeDataComponentType.Day
                }
            },
            {
                CompositeDataType.Time, new List<CompositeDataComponentType>
                {
                    CompositeDataComponentType.Hour,
                    CompositeDataComponentType.Minute,
                    CompositeDataComponentType.Second,
                    CompositeDataComponentType.Millisecond
                }
            },
            {
                CompositeDataType.DateTime, new List<CompositeDataComponentType>
                {
                    CompositeDataComponentType.Year,
                    CompositeDataComponentType.Month,
                    CompositeDataComponentType.Day,
                    CompositeDataComponentType.Hour,
                    CompositeDataComponentType.Minute,
                    CompositeDataComponentType.Second,
                    CompositeDataComponentType.Millisecond
                }
            }
        };

        public CompositeTypeHandler(BaseLayout layout, BaseField field)
        {
            Field = field;
            Layout = layout;
        }


        /// <summary>
        /// The old components are always removed first, so switching a field to None leaves it with
        /// no components.
        /// </summary>
        public void CompositeFieldModified()
        {
            RemoveComponents();

            if (Field.CompositeType == CompositeDataType.None)
                return;

            // A field that still has a "Field_" name is renamed after its composite type, or a
            // unique variant of it, before AddComponents builds component names from Field.Name.
            if (Field.Name.StartsWith("Field_"))
            {
                Layout.RenameMember(Field.Name, Layout.GetUniqueName(Field.CompositeType.ToString()));
            }

            AddComponents();
        }


        public void CompositeFieldDeleted()
        {
            RemoveComponents();
        }


        /// <summary>
        /// Existing components are found by the old name as prefix, then recreated from the field's
        /// current Name.
        /// </summary>
        public void CompositeRenamed(string oldName)
        {
            RemoveComponents(oldName);
            AddComponents();
        }


        /// <summary>
        /// Walks backwards so that RemoveAt does not shift entries that are still to be checked.
        /// The match is on the prefix plus "$": for field "Name", "Name$First" is removed but
        /// "Names$First" is not.
        /// </summary>
        private void RemoveComponents(string name = null)
        {
            var currentFieldName = name ?? Field.Name;

            for (var i = Layout.Fields.Count - 1; i >= 0; i--)
            {
                var field = Layout.Fields[i];

                if (field.Name.StartsWith(currentFieldName + "$"))
                {
                    Layout.Fields.RemoveAt(i);
                }
            }
        }


        /// <summary>
        /// Example: field "Address" with component Zip gives "Address$Zip".
        /// </summary>
        private string GetComponentFieldName(CompositeDataComponentType itemType)
        {
            return $"{Field.Name}${itemType}";
        }


        /// <summary>
        /// Components of Date, Time and DateTime composites are typed Date and all others are typed
        /// String, and each gets length 100.
        /// </summary>
        private void AddField(CompositeDataComponentType itemType, int index)
        {
            var newField = Layout.CreateField();

            newField.Name = GetComponentFieldName(itemType);

            newField.DataType = Field.CompositeType
                is CompositeDataType.Date
                or CompositeDataType.Time
                or CompositeDataType.DateTime
                ? DataType.Date
                : DataType.String;

            newField.Length = 100;
            newField.CompositeComponentType = itemType;

            // A position at or past Count appends instead of inserting.
            if (index >= Layout.Fields.Count)
            {
                Layout.Fields.Add(newField);
                return;
            }

            Layout.Fields.Insert(index, newField);
        }


        /// <summary>
        /// Field.Index is read once, and each component goes into the next slot. For a Date field
        /// at index 2, Year goes to 3, Month to 4 and Day to 5. Each insert pushes later fields
        /// down, so the components end up contiguous right after the field.
        /// </summary>
        private void AddComponents()
        {
            var counter = Field.Index;

            foreach (var item in CompositeItems[Field.CompositeType])
            {
                AddField(item, ++counter);
            }
        }


        /// <summary>
        /// Reads the composite value by the field's position, and an empty or whitespace value
        /// leaves the record unchanged. Any exception from a parser, including the one from the
        /// out-of-range branch, is caught and stored on the record as a message.
        /// </summary>
        public void ParseComposite(RecordObject record)
        {
            var str = record.GetValue(Field.Index)?.ToString();

            if (string.IsNullOrWhiteSpace(str)) return;

            try
            {
                switch (Field.CompositeType)
                {
                    case CompositeDataType.Name:
                        ParseName(record, str);
                        break;

                    case CompositeDataType.TwoNames:
                        ParseName(record, str);
                        break;

                    case CompositeDataType.Address:
                        ParseAddress(record, str);
                        break;

                    case CompositeDataType.Date:
                        ParseDate(record, str);
                        break;

                    case CompositeDataType.Time:
                        ParseDate(record, str);
                        break;

                    case CompositeDataType.DateTime:
                        ParseDate(record, str);
                        break;

                    case CompositeDataType.None:
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception e)
            {
                AddError(record, str, e.Message);
            }
        }


        /// <summary>
        /// The message includes the raw value, the field name and the error text, and it is tagged
        /// with the field's index and name.
        /// </summary>
        private void AddError(RecordObject record, string str, string message)
        {
            var logMessage = new LogMessageInfo(Field.Index, Field.Name,
                string.Format(Localizable.Messages.ErrorParsingValueP0ForCompositeFieldP1_P2.Text, str, Field.Name,
                    message), Localizable.Strings.CompositeParsing);

            record.Messages.Add(logMessage);
        }


        /// <summary>
        /// Only the first two parsed names are used. A component whose field is missing from the
        /// record's metadata is silently skipped.
        /// </summary>
        private void ParseName(RecordObject record, string str)
        {
            var names = NameParser.Parse(str);

            if (names.Length == 0) return;

            var name1 = names[0];

            SetCompositeComponent(record, CompositeDataComponentType.First, name1.FirstName);
            SetCompositeComponent(record, CompositeDataComponentType.Last, name1.LastName);
            SetCompositeComponent(record, CompositeDataComponentType.Middle, name1.MiddleName);
            SetCompositeComponent(record, CompositeDataComponentType.Prefix, name1.Prefix);
            SetCompositeComponent(record, CompositeDataComponentType.Suffix, name1.Suffix);

            if (names.Length == 1) return;

            var name2 = names[1];

            SetCompositeComponent(record, CompositeDataComponentType.First2, name2.FirstName);
            SetCompositeComponent(record, CompositeDataComponentType.Last2, name2.LastName);
            SetCompositeComponent(record, CompositeDataComponentType.Middle2, name2.MiddleName);
            SetCompositeComponent(record, CompositeDataComponentType.Prefix2, name2.Prefix);
            SetCompositeComponent(record, CompositeDataComponentType.Suffix2, name2.Suffix);
        }


        /// <summary>
        /// Writes by component field name only when the record's metadata contains that element, so
        /// missing components are ignored rather than raising an error.
        /// </summary>
        private void SetCompositeComponent(RecordObject obj, CompositeDataComponentType compositeDataItemType,
            object value)
        {
            var componentFieldName = GetComponentFieldName(compositeDataItemType);

            if (obj.Meta.Elements.Contains(componentFieldName))
            {
                obj.SetValue(componentFieldName, value);
            }
        }


        /// <summary>
        /// Uses the field's format when the field supports one. A value that fails conversion adds
        /// an error with empty detail instead of throwing. Date fills year, month and day, Time
        /// fills hour, minute and second, and DateTime fills all six.
        /// </summary>
        private void ParseDate(RecordObject record, string str)
        {
            var format = (Field as IMetaElementWithFormat)?.Format;

            if (!ValueConverter.TryConvertIncomingData(str, typeof(DateTime), format, out var value))
            {
                AddError(record, str, string.Empty);
                return;
            }

            var date = (DateTime)value;

            if (Field.CompositeType is CompositeDataType.Date or CompositeDataType.DateTime)
            {
                SetCompositeComponent(record, CompositeDataComponentType.Year, date.Year);
                SetCompositeComponent(record, CompositeDataComponentType.Month, date.Month);
                SetCompositeComponent(record, CompositeDataComponentType.Day, date.Day);
            }

            if (Field.CompositeType is CompositeDataType.Time or CompositeDataType.DateTime)
            {
                SetCompositeComponent(record, CompositeDataComponentType.Hour, date.Hour);
                SetCompositeComponent(record, CompositeDataComponentType.Minute, date.Minute);
                SetCompositeComponent(record, CompositeDataComponentType.Second, date.Second);
            }
        }


        private void ParseAddress(RecordObject record, string str)
        {
        }
    }


    /// <summary>
    /// Static entry points that build a short-lived handler for each call, so no handler state
    /// outlives a single operation.
    /// </summary>
    public static class CompositeTypeProcessor
    {
        public static void CompositeFieldRenamed(BaseField field, BaseLayout layout, string oldName)
        {
            CompositeTypeHandler handler = new CompositeTypeHandler(layout, field);
            handler.CompositeRenamed(oldName);
        }


        public static void CompositeModified(BaseField field, BaseLayout layout)
        {
            CompositeTypeHandler handler = new CompositeTypeHandler(layout, field);
            handler.CompositeFieldModified();
        }


        public static void CompositeDeleted(BaseField field, BaseLayout layout)
        {
            CompositeTypeHandler handler = new CompositeTypeHandler(layout, field);
            handler.CompositeFieldDeleted();
        }


        /// <summary>
        /// The layout is rebuilt from the record's metadata on every call, including each recursive
        /// one. Recursive calls take the default deep = true, so passing false stops recursion only
        /// at the top record.
        /// </summary>
        public static void ParseComposites(RecordObject record, bool deep = true)
        {
            var converter = new LayoutConverter();

            var layout = converter.CreateReportMiningLayout(record.Meta);

            foreach (var field in layout.Fields.Cast<BaseField>().Where(field => field.CompositeType != CompositeDataType.None))
            {
                var handler = new CompositeTypeHandler(layout, field);
                handler.ParseComposite(record);
            }

            if (!deep) return;

            // Children is a list of lists, and every item in them is treated as a record.
            foreach (var list in record.Children)
            {
                foreach (RecordObject item in list)
                {
                    ParseComposites(item);
                }
            }

            // OfType skips referenced entries that are not records.
            foreach (var item in record.Referenced.OfType<RecordObject>())
            {
                ParseComposites(item);
            }
        }
    }
}
