/*
 * Binds one FieldPropertyTypes value to a place on a BaseField, either a reflected property or a
 * flag in FieldRoles, so editors can read and write it generically. SetValue converts incoming
 * values (text, enum descriptions, defaults) before storing them. GetValueForGrid turns "unset"
 * values into defaults and enums into descriptions. LayoutGridSupportFactory picks a
 * provider-aware grid support when the item data carries a data provider type.
 */
using Selmerel.Core;
using Reflection = System.Reflection;
using System;
using System.Reflection;
using Dataflow = Selmerel.Transfer;


namespace Selmerel.Transfer
{
	
	/// <summary>
	///     Represents information about a property of a field.
	/// </summary>
	public class FieldPropertyInfoBase
	{
		/// <summary>
		///     Initializes a new instance of the FieldPropertyInfoBase class.
		/// </summary>
		public FieldPropertyInfoBase()
		{
		}
	}
	
	public class FieldPropertyInfo : FieldPropertyInfoBase
	{
		private Type _fieldClass;

		private string _fieldMemberName;

		private string _header;

		public FieldPropertyInfo(FieldPropertyTypes fieldPropertyType, DataType dataType, bool isRoleEnum)
		{
			FieldPropertyType = fieldPropertyType;
			DataType = dataType;
			IsRoleEnum = isRoleEnum;
		
			// FieldClass is assigned before FieldMemberName. Its setter resolves nothing while the
			// name is empty, so the name setter below performs the lookup against BaseField. Role
			// fields get no member name, which leaves PropertyInfo null; SetValue and GetValue
			// never touch it on the role path.
			FieldClass = typeof(BaseField);
			if (!IsRoleEnum)
			{
				FieldMemberName = fieldPropertyType.ToString();
			}

			Header = EnumProcessor.GetDescription(fieldPropertyType);

			if (fieldPropertyType == FieldPropertyTypes.AggregateFunction)
			{
				DefaultValue = AggregateMapFunctionType.First;
			}
		}

		public FieldPropertyInfo(FieldPropertyTypes fieldPropertyType, DataType dataType)
			:
			this(fieldPropertyType, dataType, false)
		{
		}

		public FieldPropertyInfo(FieldPropertyTypes fieldPropertyType, DataType dataType, Type fieldClass,
			string memberName = null)
			:
			this(fieldPropertyType, dataType, false)
		{
			// The chained constructor has already resolved the default name against BaseField.
			// Setting the name and then the class resolves again, and the class setter's lookup
			// against the final class wins. GetProperty yields null if that class has no such
			// property.
			FieldMemberName = memberName ?? fieldPropertyType.ToString();
			FieldClass = fieldClass ?? typeof(BaseField);
		}

		public bool IsRoleEnum { get; set; }

		public FieldPropertyTypes FieldPropertyType { get; set; }

		public DataType DataType { get; set; }

		public Reflection.PropertyInfo PropertyInfo { get; set; }

		public object DefaultValue { get; set; }

		public string FieldMemberName
		{
			get { return _fieldMemberName; }
			set
			{
				_fieldMemberName = value;
				if (FieldClass != null)
					PropertyInfo = FieldClass.GetProperty(FieldMemberName);
			}
		}

		public Type FieldClass
		{
			get { return _fieldClass; }
			set
			{
				_fieldClass = value;
				if (!string.IsNullOrWhiteSpace(FieldMemberName))
					PropertyInfo = FieldClass.GetProperty(FieldMemberName);
			}
		}

		public string Header
		{
			get
			{
				// Falls back to the enum description when no explicit header is stored, including
				// after Header is set to null or whitespace.
				if (!string.IsNullOrWhiteSpace(_header))
					return _header;

				return EnumProcessor.GetDescription(FieldPropertyType);
			}
			set { _header = value; }
		}


        public void SetValue(BaseField field, object value)
        {
            object valueToSet = value;

            if (IsRoleEnum)
            {
                // For role fields, null counts as false and a string must parse with bool.Parse
                // ("True"/"false"); other text throws FormatException. Any other object must
                // already be a bool. True adds the role flag and false removes it.
                object roleValue = value != null ? (value is string str ? bool.Parse(str) : value) : false;
                if ((bool)roleValue)
                    field.FieldRoles = field.FieldRoles.Add(FieldPropertyType.GetFieldRole());
                else
                    field.FieldRoles = field.FieldRoles.Remove(FieldPropertyType.GetFieldRole());

                return;
            }

            else
            {
                // Null and "" count as missing. A present value is mapped by enum description or
                // by Convert.ChangeType to the property's type.
                if (value != null && !(value is string strValue && strValue == string.Empty))
                {
                    if (PropertyInfo.PropertyType.IsEnum)
                        valueToSet = EnumProcessor.GetValueForDescription(PropertyInfo.PropertyType, value.ToString());
                    else
                        valueToSet = Convert.ChangeType(value, PropertyInfo.PropertyType);
                }
                else if (DefaultValue != null)
                {
                    valueToSet = DefaultValue;
                }
                else if (PropertyInfo.PropertyType.IsEnum && PropertyInfo.PropertyType.HasAttribute(typeof(EnumDefaultValue), true))
                {
                    var defaultValue = PropertyInfo.PropertyType.GetCustomAttribute<EnumDefaultValue>();
                    
                    if (defaultValue != null)
                        valueToSet = defaultValue.DefaultValue;
                }
                else if (PropertyInfo.PropertyType.IsValueType)
                {
                    valueToSet = Activator.CreateInstance(PropertyInfo.PropertyType);
                }
            }

            PropertyInfo.SetValue(field, valueToSet);
        }

        public object GetValue(BaseField field)
		{
			if (IsRoleEnum)
				return field.FieldRoles.HasFlag(FieldPropertyType.GetFieldRole());

			return PropertyInfo.GetValue(field);
		}

		public object GetValueForGrid(BaseField field)
		{
			var value = GetValue(field);
			// Null, an enum whose value is 0, and a Length of -1 are treated as unset and shown as
			// DefaultValue when one exists.
			if ((value == null || (value.GetType().IsEnum && (int)value == 0)) ||
			    (FieldPropertyType == FieldPropertyTypes.Length && value.GetType() == typeof(long) &&
			     (long)value == -1L))
			{
				if (DefaultValue != null)
				{
					value = DefaultValue;
				}
			}

			// Enum values are shown by their description; everything else is returned unchanged.
			return value?.GetType().IsEnum != true ? value : EnumProcessor.GetDescription(value.GetType(), value);
		}
	}

	public class LayoutGridSupportDataModel : LayoutGridSupport
	{
		public DataProviderType DataProvider { get; set; }

		public LayoutGridSupportDataModel(object isfr, bool isDataContextMode, DataProviderType provider)
			: base(isfr, isDataContextMode)
		{
			DataProvider = provider;
		}

		public override IDbProvider GetProvider()
		{
			// Returns null if the client has no provider collection. An empty null-provider
			// instead throws with the "database info not set" message.
			var provider = JaldaLinContext.Client.DbProviders?.GetDbProvider(DataProvider);
			if (provider is INullDbProvider { IsEmpty: true })
			{
				throw new DbProviderException(Localization.Localizable.Messages.DatabaseInfoNotSet.Text);
			}
			return provider;
		}
	}

	public class LayoutGridSupportFactory
	{
		public static LayoutGridSupport GetEditorSupport(object itemData, bool dataContextMode)
		{
			// Item data that exposes a DataProviderType gets the provider-aware subclass; all
			// other item data gets the plain support.
			if (itemData is IHasDataProviderType hasDataProviderType)
			{
				return new LayoutGridSupportDataModel(itemData, dataContextMode, hasDataProviderType.DataProviderType);
			}

			return new LayoutGridSupport(itemData, dataContextMode);
		}
	}
}
