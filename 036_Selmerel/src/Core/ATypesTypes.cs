/*
 * Defines the schema classes that describe a data shape and the options for generating sample
 * values. An AType owns named columns and members, and each member points to another AType by
 * typeName; Resolve links those names to instances in an AObject's Types list. ToMeta turns an
 * AType graph back into a MetaObject tree, and CreateRow builds ADataRow values checked against
 * the columns. The JsonGeneration classes map a DataType to an object that produces one sample
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    public class JsonGenerationOptions
    {
        /// <summary>
        /// The constructor registers generators only for Integer, String and Boolean; any other
        /// data type has no entry unless a caller adds one.
        /// </summary>
        public Dictionary<DataType, JsonGenerationTypeOptionsBase> DataOptions { get; set; }
            = new Dictionary<DataType, JsonGenerationTypeOptionsBase>();

        public int ArrayLength { get; set; } = 2;
        
        public JsonGenerationOptions()
        {
            DataOptions.Add(DataType.Integer, new JsonGenerationIntegerOptions());
            DataOptions.Add(DataType.String, new JsonGenerationStringOptions());
            DataOptions.Add(DataType.Boolean, new JsonGenerationBooleanOptions());
        }

    }

    public abstract class JsonGenerationTypeOptionsBase
    {
        public abstract DataType DataType { get; }
        
        public abstract object GetData();
        
    }

    public class JsonGenerationStringOptions : JsonGenerationTypeOptionsBase
    {
        public override DataType DataType => DataType.String;

        /// <summary>
        /// Builds Length characters, each picked at random from Seed, so the defaults give six
        /// letters; a Length of 0 gives an empty string.
        /// </summary>
        public override object GetData()
        {
            Random random = new Random();
            var result = new char[Length];

            for (int i = 0; i < Length; i++)
            {
                result[i] = Seed[random.Next(Seed.Length)];
            }

            return new string(result);
        }

        public string Seed { get; set; } = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        public int Length { get; set; } = 6;
    }

    public class JsonGenerationIntegerOptions : JsonGenerationTypeOptionsBase
    {
        public override DataType DataType => DataType.Integer;

        /// <summary>
        /// Random.Next returns a value from Min up to but not including Max, so the defaults give
        /// -9999 to 9998; Min greater than Max throws ArgumentOutOfRangeException.
        /// </summary>
        public override object GetData() => new Random().Next(Min, Max);
        
        public int Min { get; set; } = -9999;
        public int Max { get; set; } = 9999;
    }

    public class JsonGenerationBooleanOptions : JsonGenerationTypeOptionsBase
    {
        public override DataType DataType => DataType.Boolean;

        /// <summary>
        /// Always returns true.
        /// </summary>
        public override object GetData() => true;
    }


    [Serializable]
    public class AType : ABase
    {
        const string number = "number";
        const string boolean = "boolean";

        public AType()
        {
        }

        public AType(string name)
        {
            this.name = name;
        }

        public string NodeName { get; set; }

        protected NamedObjectList<AColumn> _columns;

        /// <summary>
        /// The list is created on first read, so callers never see null, but the backing field
        /// stays null until then; ToMeta checks _columns so it can skip lists that were never
        /// touched.
        /// </summary>
        public NamedObjectList<AColumn> columns
        {
            get => _columns ?? (_columns = new NamedObjectList<AColumn>(false));
            set => _columns = value;
        }

        protected NamedObjectList<AMember> _members;

        public NamedObjectList<AMember> members
        {
            get => _members ?? (_members = new NamedObjectList<AMember>(false));
            set => _members = value;
        }

        /// <summary>
        /// Only members whose aType is still null are looked up. A typeName missing from obj.Types
        /// throws CPException, and item.Resolve then repeats the lookup on the member itself.
        /// </summary>
        public void Resolve(AObject obj)
        {
            var list = members.Where(item => item.aType == null);
            foreach (var item in list)
            {
                if (!obj.Types.TryGet(item.typeName, out var aType))
                    throw new CPException(string.Format(Messages.TypeP0DoesNotExist.Text,item.typeName));
                item.aType = aType;
                item.Resolve(obj);
            }
        }

        public MetaObject ToMeta()
        {
            var converted = new Dictionary<string, MetaObject>();
            return ToMeta(converted);
        }

        /// <summary>
        /// convertedTypes maps type names to MetaObjects already built. This type is registered
        /// before its members are processed, so a member naming it, directly or through other
        /// types, reuses the entry instead of recursing again, and a shared member type is built
        /// only once.
        /// </summary>
        private MetaObject ToMeta(Dictionary<string, MetaObject> convertedTypes)
        {
            string GetDataType(string jsonType)
            {
                if (string.IsNullOrWhiteSpace(jsonType))
                    return DataType.String.ToString();

                return jsonType.ToLower() switch
                {
                    number => DataType.Real.ToString(),
                    boolean => DataType.Boolean.ToString(),
                    _ => DataType.String.ToString()
                };
            }

            var type = new MetaObject
            {
                Name = this.name
            };
            convertedTypes[this.name] = type;
            if (_columns != null)
            {
                foreach (var column in columns)
                {
                    // The stored dataType string wins unless it is "Unknown" or "Any"; then the
                    // JSON type decides. For example, dataType "Any" with type "Number" lowercases
                    // to "number" and becomes Real, while a blank or unrecognised JSON type
                    // becomes String. An unparsable dataType also falls back to String.
                    var dataType = column.dataType == DataType.Unknown.ToString() || column.dataType == DataType.Any.ToString() ? GetDataType(column.type) : column.dataType;
                    var e = new MetaElement
                    {
                        Name = column.name,
                        DataType = EnumProcessor.ParseOrDefault(dataType, DataType.String),
                        DefaultValue = column.DefaultValue
                    };
                    type.Elements.Add(e);
                }
            }

            if (_members != null)
            {
                foreach (var member in members)
                {
                    if (!convertedTypes.TryGetValue(member.typeName, out var memberType))
                    {
                        memberType = member.aType.ToMeta(convertedTypes);
                        convertedTypes[member.typeName] = memberType;
                    }

                    // Each member gets a new MetaObject built from the shared converted type and
                    // carrying the member's own name, so two members of one type keep distinct
                    // names.
                    memberType = new MetaObject(memberType, member.name);
                    // isCollection members go under Children and all others under Referenced.
                    if (member.isCollection)
                    {
                        type.Children.Add(memberType);
                    }
                    else
                    {
                        type.Referenced.Add(memberType);
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// ordinal is the column's position at insertion, so the first column gets 0 and the next
        /// 1. A jsonDataType, when given, overrides the type derived from dataType.
        /// </summary>
        public AColumn AddColumn(string name, DataType dataType = DataType.String, string jsonDataType = null)
        {
            var column = new AColumn
            {
                name = name,
                type = jsonDataType ?? GetJsonType(dataType),
                dataType = dataType.ToString(),
                ordinal = columns.Count
            };
            columns.Add(column);
            return column;
        }

        /// <summary>
        /// Maps the .NET type to a DataType with GetDataTypeForNetType, then derives the JSON type
        /// from it unless jsonDataType is supplied.
        /// </summary>
        public AColumn AddColumn(string name, Type type, string jsonDataType = null, bool isKeyColumn = false, bool isRequired = false)
        {
            var dataType = type.GetDataTypeForNetType();
            var column = new AColumn
            {
                name = name,
                dataType = dataType.ToString(),
                type = jsonDataType ?? GetJsonType(dataType),
                isKey = isKeyColumn,
                isRequired = isRequired
            };
            columns.Add(column);
            return column; 
        }

        /// <summary>
        /// Integer, Real and Decimal map to "number", Boolean to "boolean", and everything else to
        /// "string".
        /// </summary>
        private string GetJsonType(DataType dataType) => dataType switch
        {
            DataType.Integer or DataType.Real or DataType.Decimal => number,
            DataType.Boolean => boolean,
            _ => "string"
        };

        public ADataRow CreateMemberRow(string memberName, object[] values)
        {
            // The row name set by CreateRow is replaced by memberName, so the row is named after
            // the member rather than the type.
            var row = CreateRow(values);
            row.name = memberName;
            return row;
        }

        /// <summary>
        /// Values are matched to columns by position, and their count must equal columns.Count
        /// exactly or ArgumentException is thrown. Each value is converted to its column's NetType,
        /// with null passed as the default.
        /// </summary>
        public ADataRow CreateRow(params object[] values)
        {
            if (values.Length != columns.Count)
                throw new ArgumentException(Messages.IncorrectNumberOfValuesProvidedForRowData.Text);

            var row = new ADataRow
            {
                name = name,
                aType = this
            };

            for (int i=0; i < columns.Count; i++)
            {
                var column = columns[i];
                var value = values[i];
                value = ValueConverter.ConvertOrDefault(value, column.NetType, null);
                row.values.Add(new ADataValue
                {
                    name = column.name,
                    value = value
                });
            }

            return row;
        }
    }

    [Serializable]
    public class AMember : ABase
    {
        public string typeName { get; set; }

        /// <summary>
        /// aType is left out of JSON, so after deserialisation it is null until Resolve links it
        /// again by typeName.
        /// </summary>
        [JsonIgnore]
        public AType aType { get; set; }

        public bool isCollection { get; set; }

        /// <summary>
        /// Throws CPException when typeName is not in obj.Types; otherwise it overwrites aType with
        /// the instance found.
        /// </summary>
        public void Resolve(AObject obj)
        {
            if (!obj.Types.TryGet(typeName, out var aType))
                throw new CPException(string.Format(Messages.TypeP0DoesNotExistInSchema.Text,typeName));
            this.aType = aType;
        }

    }
}
