/*
 * Models one field of a data layout as an XML-serializable object. Most flags, prompts, limits and
 * statistics settings live in a private property bag keyed by property name, while the name,
 * header, data type and role flags sit in ordinary fields. A field is built empty, copied from
 * another BaseField, or derived from any IMetaElement. The Name setter checks the owning Layout
 * for a clashing name before it stores the new value. Verify runs the name, data-type,
 * default-value, expression and relationship checks in that order and adds any problems to a
 * LayoutVerificationContext. The ShouldSerialize methods keep values equal to their defaults out
 * of the written XML.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.Transfer.Cobol;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer.REST;
using DataflowItemDataApiPublishingBase = Selmerel.Transfer.Dataflow.DataflowItemDataApiPublishingBase;
using DataflowItemDataRestOpenApi = Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi;

namespace Selmerel.Transfer
{
	/// <summary>
	/// The XmlInclude list lets XmlSerializer read and write these subclasses wherever a BaseField
	/// is declared, so a new field subclass that must round-trip through XML needs its own entry
	/// here.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(ReportLayoutField))]
	[XmlInclude(typeof(FixedLayoutField))]
	[XmlInclude(typeof(DbLayoutFieldBase))]
	[XmlInclude(typeof(DelimitedLayoutField))]
	[XmlInclude(typeof(ParquetLayoutField))]
	[XmlInclude(typeof(QueryLayoutField))]
	[XmlInclude(typeof(ExcelLayoutField))]
	[XmlInclude(typeof(SqlQueryLayoutField))]
	[XmlInclude(typeof(XmlLayoutField))]
	[XmlInclude(typeof(JsonLayoutField))]
	[XmlInclude(typeof(CobolLayoutField))]
	[XmlInclude(typeof(RecordField))]
	[XmlInclude(typeof(AggregateMapperField))]
	[XmlInclude(typeof(UdExportField))]
	[XmlInclude(typeof(ReconcileField))]
    [XmlInclude(typeof(NoSqlLayoutField))]
    [XmlInclude(typeof(VectorDbLayoutField))]
    [XmlInclude(typeof(AvroLayoutField))]
    [XmlInclude(typeof(CassandraLayoutField))]
    [XmlInclude(typeof(DynamoDbLayoutField))]
    
    [System.Diagnostics.DebuggerDisplay("{GetType().Name} {Name}")]
	public class BaseField : ILayoutField, IMetaElement, INamed, IVerifiable, IHasDefaultValue, IDescribeable, IMetaElementWithReadWrite, IMetaElementWithComposite, IMetaElementWithSettableKey, IMetaElementWithKey, IHasUniqueId, IHasMultipartContentType, INotifyPropertyChanged, IHasDbProvider, IHasLength
	{
		/// <summary>
		/// Role flags that back IsInput, IsOutput, IsVariable, IsFilePath, CanRead and CanWrite. A
		/// new field starts as both input and output, which is the value ShouldSerializeFieldRoles
		/// treats as the default.
		/// </summary>
		public FieldRoles FieldRoles { get; set; } = FieldRoles.Input | FieldRoles.Output;

		/// <summary>
		/// Stores the values of most properties under their property-name strings, so a getter and
		/// setter pair must use exactly the same key to reach the same entry.
		/// </summary>
		private FieldPropertyBag Bag = new FieldPropertyBag();

		public AggregateMapFunctionType AggregateFunction { get; set; } = AggregateMapFunctionType.First;

		/// <summary>
		/// Each new field gets a fresh Guid, including fields made by the copy constructors,
		/// because SetBaseFieldValues does not copy it.
		/// </summary>
		public Guid UniqueId { get; set; } = Guid.NewGuid();

        private DataProviderType _DataProviderType = DataProviderType.Default;

        /// <summary>
        /// The DataType setter replaces this with the System.Type for the new data type, unless the
        /// new value is Unknown.
        /// </summary>
        private Type _FieldDataType = typeof(string); //always set it to string, so there is no null DataType for a field

		/// <summary>
		/// Raw data type, which may be Unknown. The public DataType getter maps Unknown to String,
		/// while IMetaElement.DataType and IsDataTypeUnknown expose the raw value.
		/// </summary>
		private DataType _DataType;
        /// <summary>
        /// A null value means the header reads as Name; see the Header getter.
        /// </summary>
        private string _Header;
        private bool _IsPrimaryKey;
        private bool _IsVirtual;
		private long _Length;
		private double _MaxNumericValueInLayoutBuilding;
		private string _Name;
		public ObjectPath objectPath;

		public BaseField()
		{
		}

		public BaseField(BaseField source)
		{
			SetBaseFieldValues(source);
		}

		/// <summary>
		/// Name and DataType are taken from any element first. The type checks below then return at
		/// the first match, so a BaseField source copies everything and an IDbMetaElement only adds
		/// its nullability and key status.
		/// </summary>
		public BaseField(IMetaElement element)
		{
			// Layout is still null here, so the duplicate-name check in the Name setter does
			// nothing.
			Name = element.Name;
			DataType = element.DataType;

			if (element is BaseField baseField)
			{ 
				SetBaseFieldValues(baseField);
				return;
			}
			
			if (element is IDbMetaElement dbMetaElement)
			{
				AllowsNull = dbMetaElement.AllowsNull;
                IsPrimaryKey = dbMetaElement.IsPrimaryKey;

                return;
			}

			// An AtlMetaElement only adds its header, written straight to _Header, so no Header
			// change notification is raised.
			if(element is AtlMetaElement atlMetaElement)
				_Header = atlMetaElement.Header;

            
        }

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Only the Length, DataType, Header, DefaultValue and Name setters raise this event; the
		/// other bag-backed setters change their values without notification.
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected void SetPropertyValue(string propertyName, object value)
		{
			Bag.SetValue(propertyName, value);
		}

		protected object GetPropertyValue(string propertyName)
		{
			return Bag.GetValue(propertyName);
		}

		/// <summary>
		/// Does the same lookup as GetPropertyValue. Callers unbox the result straight to their
		/// value type, so the entry must hold a boxed value of exactly that type or the cast throws
		/// InvalidCastException.
		/// </summary>
		protected object GetValueTypeValue(string propertyName)
		{
			return Bag.GetValue(propertyName);
		}

		#region Design view-specific property backed by SetPropertyValue/GetPropertyValue

		public FieldRegressionComparisonType RegressionType { get; set; }

		[XmlIgnore]
		public string HeaderInCurrentFile
		{
			// Returns the stored per-file header when it is non-empty. Otherwise it falls back to
			// Header, which in turn falls back to Name.
			get
			{
				string headerInCurrentFile = GetPropertyValue("HeaderInCurrentFile") as string;

                if(!string.IsNullOrEmpty(headerInCurrentFile)) 
					return GetPropertyValue("HeaderInCurrentFile") as string;

				return Header;
			}

			set { SetPropertyValue("HeaderInCurrentFile", value); }
		}

		[XmlIgnore]
		public bool IsNew { get; set; }

		#endregion

		// this is not a property that should be serialized (or backed by SetPropertyValue/GetPropertyValue), so it's handled outside of Bag
		[XmlIgnore]
		public BaseLayout Layout { get; set; }

		#region Server-side properties backed by SetPropertyValue/GetPropertyValue

		
		[XmlIgnore]
		public bool IsWritable
		{
			get { return (bool)GetValueTypeValue("IsWritable"); }
			set { SetPropertyValue("IsWritable", value); }
		}

		[XmlIgnore]
		public bool IsInput
		{
			// Setting true ORs the Input flag in and setting false masks it out, leaving the other
			// roles untouched. CanWrite reads and writes this same flag.
			get => FieldRoles.HasFlag(FieldRoles.Input);
			set => FieldRoles = value
				? (FieldRoles = (FieldRoles.Input | FieldRoles))
				: (FieldRoles = FieldRoles & ~FieldRoles.Input);
		}

		[XmlIgnore]
		public bool IsFilePath
		{
			get => FieldRoles.HasFlag(FieldRoles.FilePath);
			// FilePath is a separate flag, so marking a field as a file path keeps its Input and
			// Output roles.
			set => FieldRoles = value
				? (FieldRoles = (FieldRoles.FilePath | FieldRoles))
				: (FieldRoles = FieldRoles & ~FieldRoles.FilePath);
		}

		[XmlIgnore]
		public bool IsOutput
		{
			// CanRead shares this Output flag, so changing either property changes both.
			get => FieldRoles.HasFlag(FieldRoles.Output);
			set => FieldRoles = value
				? (FieldRoles = (FieldRoles.Output | FieldRoles))
				: (FieldRoles = FieldRoles & ~FieldRoles.Output);
		}

		[XmlIgnore]
		public bool IsVariable
		{
			get => FieldRoles.HasFlag(FieldRoles.Variable);
			set => FieldRoles = value
				? (FieldRoles = (FieldRoles.Variable | FieldRoles))
				: (FieldRoles = FieldRoles & ~FieldRoles.Variable);
		}

		/// <summary>
		/// When a verification context supplies an interpreter, VerifyExpression compiles this and
		/// resolves its return type.
		/// </summary>
		public string Expression
		{
			get { return GetPropertyValue("Expression") as string; }
			set { SetPropertyValue("Expression", value); }
		}

		[XmlAttribute]
		public long MaxFieldLengthInLayoutBuilding
		{
			// The Length getter returns this value while the stored Length is zero, so it acts as
			// the effective length until a length is set.
			get { return (long)GetValueTypeValue("MaxFieldLengthInLayoutBuilding"); }
			set { SetPropertyValue("MaxFieldLengthInLayoutBuilding", value); }
		}


		[XmlAttribute]
		public double MaxNumericValueInLayoutBuilding
		{
			get { return (double)GetValueTypeValue("MaxNumericValueInLayoutBuilding"); }
			set { SetPropertyValue("MaxNumericValueInLayoutBuilding", value); }
		}


		[XmlAttribute]
		public int MaxDecimalPlacesInLayoutBuilding
		{
			get { return (int)GetValueTypeValue("MaxDecimalPlacesInLayoutBuilding"); }
			set { SetPropertyValue("MaxDecimalPlacesInLayoutBuilding", value); }
		}

		#endregion

		#region Server-side properties

		[XmlIgnore]
		public Type FieldDataType
		{
			get
			{
				if (DataType == DataType.Unknown)
				{
					_FieldDataType = typeof(string);
				}
				return _FieldDataType;
			}
		}

		/// <summary>
		/// Reads the raw backing field, because the public DataType getter never reports Unknown.
		/// </summary>
		public bool IsDataTypeUnknown => _DataType == DataType.Unknown;

		/// <summary>
		/// Gets or Sets MaxLength of the field, would be zero if not specified.
		/// </summary>
		[XmlAttribute]
		public long Length
		{
			get
			{
				// Example: with a stored Length of 0 and MaxFieldLengthInLayoutBuilding of 40, the
				// getter returns 40; after Length is set to 10 it returns 10.
				long length = (long)GetValueTypeValue("Length");

				if (length == 0 && MaxFieldLengthInLayoutBuilding > 0)
					return MaxFieldLengthInLayoutBuilding;

				return length;
			}
			set
			{
				SetPropertyValue("Length", value);
				OnPropertyChanged("Length");
			}
		}

		/// <summary>
		/// Gets or Sets the DataType.
		/// </summary>
		[XmlAttribute]
		public DataType DataType
		{
			get
			{
				// Unknown is reported as String so callers get a usable type, while the raw value
				// stays available through IMetaElement.DataType.
				if(_DataType == DataType.Unknown)
					return DataType.String;

				return _DataType;
			}

			set
			{
				_DataType = value;
				
                //the default value DataType.Unknown gets assigned as String when its type is retrieved
                if (_DataType != DataType.Unknown)
                {
                    // Casts to IMetaElement to read the raw _DataType rather than the mapped
                    // public value. It then converts that value to the matching System.Type with
                    // GetSystemType.
                    _FieldDataType = ((IMetaElement)this).DataType.GetSystemType();
                }

                OnPropertyChanged("DataType");
			}
		}

		public DataProviderType DbProviderType { get; set; }

		public string SourceFieldPath
		{
			get { return GetPropertyValue("SourceFieldPath") as string; }
			set { SetPropertyValue("SourceFieldPath", value); }
		}

		/// <summary>
		/// The field's path within its layout; for a field of a flat layout this is its name.
		/// </summary>
		public virtual string FieldPath => Name;

		public bool HasCollections
		{
			get { return (bool)GetValueTypeValue("HasCollections"); }
			set { SetPropertyValue("HasCollections", value); }
		}

		public CompositeDataType CompositeType
		{
			get { return (CompositeDataType)GetValueTypeValue("CompositeType"); }
			set { SetPropertyValue("CompositeType", value); }
		}

		public CompositeDataComponentType CompositeComponentType
		{
			get { return (CompositeDataComponentType)GetValueTypeValue("CompositeComponentType"); }
			set { SetPropertyValue("CompositeComponentType", value); }
		}

		[XmlIgnore]
		public virtual bool CanRead
		{
			// In the base class this is the same Output flag as IsOutput; overrides can change
			// what read access means.
			get => FieldRoles.HasFlag(FieldRoles.Output);
			set => FieldRoles = value
				? (FieldRoles = (FieldRoles.Output | FieldRoles))
				: (FieldRoles = FieldRoles & ~FieldRoles.Output);
		}

		[XmlIgnore]
		public virtual bool CanWrite
		{
			// In the base class this is the same Input flag as IsInput; overrides can change what
			// write access means.
			get => FieldRoles.HasFlag(FieldRoles.Input);
			set => FieldRoles = value
				? (FieldRoles = (FieldRoles.Input | FieldRoles))
				: (FieldRoles = FieldRoles & ~FieldRoles.Input);
		}

		/// <summary>
		/// Indicates whether this field is PrimaryKey or not.
		/// </summary>
		[XmlAttribute]
		public bool IsPrimaryKey
		{
			get
			{
				return (bool)GetValueTypeValue("IsPrimaryKey");
			}
			set
			{
				// Making a field a primary key forces AllowsNull to false, and clearing the key
				// leaves AllowsNull as it is. Example: with AllowsNull true, setting IsPrimaryKey
				// to true makes AllowsNull false, and setting it back to false keeps AllowsNull
				// false.
				SetPropertyValue("IsPrimaryKey", value);
				
				if (IsPrimaryKey)
					AllowsNull = false;
			}
		}

		public bool IsVirtual
		{
			get { return (bool)GetValueTypeValue("IsVirtual"); }
			set { SetPropertyValue("IsVirtual", value); }
		}

		#endregion

		/// <summary>
		/// Copies the shared settings from another field and is called only from the constructors,
		/// where Layout is null, so the Name assignment skips the duplicate check. Expression,
		/// Length, AlternateHeaders, UniqueId and Layout are not copied.
		/// </summary>
		private void SetBaseFieldValues(BaseField source)
		{
			// source.Header returns the source Name when no header was set. Writing it to _Header
			// first means the later Name assignment does not replace it.
			_Header = source.Header;
			Description = source.Description;
			DefaultValue = source.DefaultValue;
			DBDefaultValue = source.DBDefaultValue;
			// AllowsNull is copied before IsPrimaryKey so that a key source still ends up
			// non-nullable after the IsPrimaryKey setter runs.
			AllowsNull = source.AllowsNull;
			DataType = source.DataType;
			DbProviderType = source.DbProviderType;
			Name = source.Name;
			Index = source.Index;
			IsPrimaryKey = source.IsPrimaryKey;

			MaxFieldLengthInLayoutBuilding = source.MaxFieldLengthInLayoutBuilding;
			MaxNumericValueInLayoutBuilding = source.MaxNumericValueInLayoutBuilding;
			MaxDecimalPlacesInLayoutBuilding = source.MaxDecimalPlacesInLayoutBuilding;

			IsInput = source.IsInput;
			IsOutput = source.IsOutput;
			IsVariable = source.IsVariable;
			
			SourceFieldPath = source.SourceFieldPath;

            IsDependent = source.IsDependent;
            IsCategorical = source.IsCategorical;
            IsTimeVariable = source.IsTimeVariable;
            IsOrdinal = source.IsOrdinal;
            IsLagVariable = source.IsLagVariable;
            TimeSeriesNullTreatment = source.TimeSeriesNullTreatment;
            IsIncluded = source.IsIncluded;
            IsFormulaField = source.IsFormulaField;
            IsRegressionEnabled = source.IsRegressionEnabled;
            MultipartFieldType = source.MultipartFieldType;
            UserPrompt = source.UserPrompt;
			IsFilePath = source.IsFilePath;
		}

		protected virtual void OnDataTypeSet()
		{
		}

		/// <summary>
		/// The base field accepts a value of any length; subclasses can override this to enforce
		/// their own limits.
		/// </summary>
		public virtual bool IsLengthOK(object value)
		{
			return true;
		}

		/// <summary>
		/// The Name setter calls this before it stores the new name. A match on this same field is
		/// not a clash; any other match throws DuplicateObjectException, leaving the old name in
		/// place. The position in the message is one-based, so a clash with Fields[2] reports 3.
		/// </summary>
		private void CheckForDuplicate(string fieldName)
		{
			if (string.IsNullOrEmpty(fieldName))
				return;

			if (Layout == null)
				return; // we can't compare with anything else, as we aren't added to a Layout yet.

			int dupIndex = Layout.Fields.IndexOf(fieldName);

			if (dupIndex < 0)
				return;

			if (Layout.Fields[dupIndex] == this)
				return;

			throw new DuplicateObjectException(
				String.Format(Localizable.Messages.FieldNameP0AlreadyExistsInTheLayoutAtIndexP1.Text, fieldName, dupIndex + 1));
		}


		/// <summary>
		/// Verification-time counterpart that adds an error instead of throwing. The loop also
		/// counts this field when it is in the layout, so a second match means another field shares
		/// the name; one error is added and the loop stops. Each field of a duplicated pair adds
		/// its own error when it is verified.
		/// </summary>
		private void CheckForDuplicate(LayoutVerificationContext context, int contextIndex, object contextType)
		{
			if (string.IsNullOrEmpty(Name) || contextIndex < 0 || Layout == null)
				return;

			int count = 0;
			foreach (BaseField field in Layout.Fields)
			{
				if (string.Equals(field.Name, Name, JaldaLinContext.Comparers.CaseSensitiveStringComparison))
					count++;

				if (count > 1)
				{
					var message = String.Format(Localizable.Messages.DuplicateFieldNameP0_AFieldWithThisNameAlreadyExistsInTheLayout.Text, Name);
					context.Errors.Add(new VerificationMessage(message, "", contextIndex, contextType));
					return;
				}
			}
		}

		/// <summary>
		/// Converts an incoming value to FieldDataType with ValueConverter.TryConvertIncomingData.
		/// A failed conversion becomes a FieldLevelException that names the value and the short
		/// name of the target type, such as Int32.
		/// </summary>
		virtual internal object ConvertDestination(object data)
		{
			if (!ValueConverter.TryConvertIncomingData(data, FieldDataType, out var retVal))
				throw new FieldLevelException(string.Format(Localizable.Messages.CannotConvertP0ToTypeP1.Text, data, FieldDataType.Name));

			return retVal;
		}

		private void VerifyDataType(LayoutVerificationContext context, int contextIndex = -1, object contextType = null)
		{
			if (this.DataType == DataType.Unknown)
			{
				var message = String.Format(Localizable.Messages.InvalidDataTypeP0.Text, this.DataType);
				context.Errors.Add(new VerificationMessage(message, "", contextIndex, contextType));
			}
		}

		/// <summary>
		/// Adds an error for an empty name, then applies the valid-name rule, which is waived for
		/// REST OpenAPI items, REST connections and API-publishing items. The duplicate-name check
		/// always runs last.
		/// </summary>
		protected virtual void VerifyName(LayoutVerificationContext context, int contextIndex = -1, object contextType = null)
		{
			if (String.IsNullOrEmpty(Name))
			{
				context.Errors.Add(new VerificationMessage(Localizable.Messages.NullFieldNameInRecordLayout.Text, "", contextIndex, contextType));
			}
			
			bool CanRaiseNameVerification() => !CoreCommon.IsValidName(Name)
			                                   && context.ItemData is not DataflowItemDataRestOpenApi
			                                   && !context.IsRestConnection
			                                   && context.ItemData is not DataflowItemDataApiPublishingBase;

			if (CanRaiseNameVerification())
			{
				var message = String.Format(Localizable.Messages.InvalidFieldNameP0.Text, Name);
				context.Errors.Add(new VerificationMessage(message, "", contextIndex, contextType));
			}

			CheckForDuplicate(context, contextIndex, contextType);
		}

		/// <summary>
		/// An empty default is always accepted; any other default must be valid for FieldDataType.
		/// The error is filed under ContextType.Mapper whatever context type the caller passed to
		/// Verify.
		/// </summary>
		internal virtual void VerifyDefaultValue(LayoutVerificationContext context, int contextIndex)
		{
			if (!string.IsNullOrEmpty(DefaultValue) && !ValueConverter.IsValueValidForType(DefaultValue, FieldDataType, false))
			{
				string message = String.Format(Localizable.Messages.DefaultValueP0IsInvalidForFieldTypeP1.Text, DefaultValue, FieldDataType.Name);
				context.Errors.Add(new VerificationMessage(message, "", contextIndex, ContextType.Mapper));
			}
		}

		/// <summary>
		/// Hook for subclasses; the base field has no relationships to check.
		/// </summary>
		protected virtual void VerifyRelationships(LayoutVerificationContext context, int contextIndex = -1, object contextType = null)
		{
		}

		/// <summary>
		/// Skips blank expressions and contexts without an interpreter. A LangException from
		/// compiling or resolving the return type becomes an error carrying ErrorInfo, filed under
		/// ContextType.RecordLayout, while other exceptions reach the caller.
		/// </summary>
		private void VerifyExpression(LayoutVerificationContext lvc, int contextIndex)
		{
			if (string.IsNullOrWhiteSpace(Expression) || lvc.Interpreter == null)
				return;

			try
			{
				lvc.Interpreter.Compile(Expression, false);
				lvc.Interpreter.GetReturnType(Expression);
			}
			catch (LangException ex)
			{
				lvc.Errors.Add(new VerificationMessage(ex.Message, Name, contextIndex, ContextType.RecordLayout) { Name = Name, ErrorInfo = new ErrorInfo(ex) });
			}
		}

		#region ILayoutField Members

		[XmlAttribute]
		public virtual string Header
		{
			get
			{
				// Only null falls back to Name; an empty header string is kept and returned as it
				// is.
				if (_Header == null)
					return Name;

				return _Header;
			}
			set
			{
				_Header = value;
				OnPropertyChanged("Header");
			}
		}

		public bool IsRegressionEnabled
		{
			get { return (bool)GetValueTypeValue("IsRegressionEnabled"); }
			set { SetPropertyValue("IsRegressionEnabled", value); }
		}

		public string AlternateHeaders
		{
			get { return GetPropertyValue("AlternateHeaders") as string; }
			set { SetPropertyValue("AlternateHeaders", value); }
		}
		/// <summary>
		/// Reads AlternateHeaders as a comma-separated list, trims each entry and appends the main
		/// Header last. Example: AlternateHeaders "Cust No, CustNo" with Header "Customer" gives
		/// ["Cust No", "CustNo", "Customer"], and a blank AlternateHeaders gives only ["Customer"].
		/// </summary>
		public string[] Headers
		{
			get
			{
				if (string.IsNullOrWhiteSpace(AlternateHeaders))
				{
					return new[] { Header };
				}
				else
				{
					return AlternateHeaders
						.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)
						.Select(item => item.Trim())
						.Concat(new[] { Header })
						.ToArray();
				}
			}
		}
		
		[XmlIgnore]
		DataType IMetaElement.DataType
		{
			// Explicit interface view of the raw data type, Unknown included, unlike the public
			// DataType getter.
			get { return _DataType; }
		}

		[XmlAttribute]
		public string Description
		{
			get { return GetPropertyValue("Description") as string; }
			set { SetPropertyValue("Description", value); }
		}
		[XmlAttribute]
		public string DefaultValue
		{
			get { return GetPropertyValue("DefaultValue") as string; }
			set
			{
				SetPropertyValue("DefaultValue", value);
				OnPropertyChanged("DefaultValue");
			}
		}
		[XmlAttribute]
		public string DBDefaultValue
		{
			get { return GetPropertyValue("DBDefaultValue") as string; }
			set { SetPropertyValue("DBDefaultValue", value); }
		}
		[XmlAttribute]
		public int Index
		{
			get { return (int)GetValueTypeValue("Index"); }
			set { SetPropertyValue("Index", value); }
		}
		
		ILayout ILayoutField.Layout
		{
			get { return Layout; }
		}

		[XmlAttribute]
		public bool AllowsNull
		{
			get { return (bool)GetValueTypeValue("AllowsNull"); }
			set { SetPropertyValue("AllowsNull", value); }
		}

		[XmlAttribute]
		public bool IsDependent
		{
			get { return (bool)GetValueTypeValue("IsDependent"); }
			set { SetPropertyValue("IsDependent", value); }
		}
		[XmlAttribute]
		public bool IsCategorical
		{
			get { return (bool)GetValueTypeValue("IsCategorical"); }
			set { SetPropertyValue("IsCategorical", value);}
		}

		[XmlAttribute]
		public bool IsIncluded
		{
			get { return (bool)GetValueTypeValue("IsIncluded"); }
			set { SetPropertyValue("IsIncluded", value); }
		}

		[XmlAttribute]
		public bool IsFormulaField
		{
			get { return (bool)GetValueTypeValue("IsFormulaField"); }
			set { SetPropertyValue("IsFormulaField", value); }
		}

		[XmlAttribute]
		public bool IsTimeVariable
		{
			get { return (bool)GetValueTypeValue("IsTimeVariable"); }
			set { SetPropertyValue("IsTimeVariable", value); }
		}

		[XmlAttribute]
		public bool IsResponseVariable
		{
			get { return (bool)GetValueTypeValue("IsResponseVariable"); }
			set { SetPropertyValue("IsResponseVariable", value); }
		}

		[XmlAttribute]
		public bool TimeSeriesXReg
		{
			get { return (bool)GetValueTypeValue("TimeSeriesXReg"); }
			set { SetPropertyValue("TimeSeriesXReg", value); }
		}

		[XmlAttribute]
		public bool IsOrdinal
		{
			get { return (bool)GetValueTypeValue("IsOrdinal"); }
			set { SetPropertyValue("IsOrdinal", value); }
		}

		/// <summary>
		/// Unlike the properties around it, this is a plain auto-property outside the bag, so it
		/// defaults to false.
		/// </summary>
		[XmlAttribute]
		public bool IsLagVariable { get; set; }

		[XmlAttribute]
		public NullTreatment TimeSeriesNullTreatment
		{
			get { return (NullTreatment)GetValueTypeValue("TimeSeriesNullTreatment"); }
			set {SetPropertyValue("TimeSeriesNullTreatment", value); }
		}

		[XmlAttribute]
		public string UserPrompt
		{
			get { return GetPropertyValue("UserPrompt") as string; }
			set { SetPropertyValue("UserPrompt", value); }
		}
		
		[XmlAttribute]
		public string InterpolatedPrompt
		{
			get { return GetPropertyValue("InterpolatedPrompt") as string; }
			set { SetPropertyValue("InterpolatedPrompt", value); }
		}

		/// <summary>
		/// Gets or Sets the Name.
		/// </summary>
		[XmlAttribute]
		public string Name
		{
			get { return _Name; }
			set
			{
				// Assigning the current name does nothing, so no duplicate check, header update or
				// events happen.
				if (_Name == value)
					return;

				CheckForDuplicate(value);
				_Name = value;

				// The header follows the name only while the header is empty. Setting Name to "A"
				// on a new field makes Header "A", and a later rename to "B" leaves Header as "A".
				if (string.IsNullOrEmpty(_Header))
					_Header = value;

				// The owning layout, if there is one, is told of the change with the field's Index
				// before PropertyChanged fires.
				Layout?.RaiseModificationEvent(ModificationType.FieldModified, Index, this);

				OnPropertyChanged("Name");
			}
		}

		/// <summary>
		/// Casts the context to LayoutVerificationContext, so any other VerificationContext type
		/// throws InvalidCastException. Each check appends to the context's errors and does not
		/// stop the checks after it.
		/// </summary>
		public virtual void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			var lvc = (LayoutVerificationContext)context;
			VerifyName(lvc, contextIndex, contextType);
			VerifyDataType(lvc, contextIndex, contextType);
			VerifyDefaultValue(lvc, contextIndex);
			VerifyExpression(lvc, contextIndex);
			VerifyRelationships(lvc, contextIndex, contextType);
		}

		/// <summary>
		/// Works like the other overload, except that with verifyExpression false both the
		/// expression check and the relationship check are skipped.
		/// </summary>
		public virtual void Verify(VerificationContext context, bool verifyExpression, int contextIndex = -1, object contextType = null)
		{
			var lvc = (LayoutVerificationContext)context;

			VerifyName(lvc, contextIndex, contextType);
			VerifyDataType(lvc, contextIndex, contextType);
			VerifyDefaultValue(lvc, contextIndex);

			if (verifyExpression)
			{
				VerifyExpression(lvc, contextIndex);
				VerifyRelationships(lvc, contextIndex, contextType);
			}
		}

		Type IMetaElement.Type => FieldDataType;
		public MultipartFieldType MultipartFieldType { get => (MultipartFieldType)GetValueTypeValue("MultipartFieldType"); set => SetPropertyValue("MultipartFieldType", value); }

		#endregion

		#region Properties

		/// <summary>
		/// AllowsNull is written only when it is false, so a missing attribute means the value was
		/// true.
		/// </summary>
		public bool ShouldSerializeAllowsNull()
		{
			return !AllowsNull;
		}

		/// <summary>
		/// Omitted when the header is empty or equal to Name, since the getter returns Name
		/// whenever no header is stored.
		/// </summary>
		public bool ShouldSerializeHeader()
		{
			return !string.IsNullOrEmpty(Header) && Header != Name;
		}

		public bool ShouldSerializeIsOrdinal()
		{
			return IsOrdinal;
		}

		public bool ShouldSerializeIsLagVariable()
		{
			return IsLagVariable;
		}

		public bool ShouldSerializeIsTimeVariable()
		{
			return IsTimeVariable;
		}

		public bool ShouldSerializeIsResponseVariable()
		{
			return IsResponseVariable;
		}

		public bool ShouldSerializeTimeSeriesXReg()
		{
			return TimeSeriesXReg;
		}

		public bool ShouldSerializeTimeSeriesNullTreatment()
		{
			return TimeSeriesNullTreatment != NullTreatment.None;
		}

		public bool ShouldSerializeIsCategorical()
		{
			return IsCategorical;
		}

		public bool ShouldSerializeIsDependent()
		{
			return IsDependent;
		}

		/// <summary>
		/// Like AllowsNull and IsRegressionEnabled, IsIncluded is written only when it is false;
		/// the other boolean flags in this region are written only when true.
		/// </summary>
		public bool ShouldSerializeIsIncluded()
		{
			return !IsIncluded;
		}

		public bool ShouldSerializeIsFormulaField()
		{
			return IsFormulaField;
		}

		public bool ShouldSerializeUserPrompt()
		{
			return !string.IsNullOrEmpty(UserPrompt);
		}

		public bool ShouldSerializeAlternateHeaders()
		{
			return !string.IsNullOrEmpty(AlternateHeaders);
		}

		public bool ShouldSerializeIsRegressionEnabled()
		{
			return !IsRegressionEnabled;
		}

		public bool ShouldSerializeMultipartFieldType()
		{
			return MultipartFieldType != default;
		}

		public bool ShouldSerializeIsVirtual()
		{
			return IsVirtual;
		}

		public bool ShouldSerializeSourceFieldPath()
		{
			return (!string.IsNullOrEmpty(SourceFieldPath));
		}

		/// <summary>
		/// Every constructor assigns a new Guid, so this is false only when UniqueId has been set
		/// to Guid.Empty.
		/// </summary>
		public bool ShouldSerializeUniqueId()
		{
			return UniqueId != Guid.Empty;
		}

		public bool ShouldSerializeCompositeType()
		{
			return CompositeType != default;
		}

		public bool ShouldSerializeCompositeComponentType()
		{
			return CompositeComponentType != default;
		}

		public bool ShouldSerializeIsPrimaryKey()
		{
			return IsPrimaryKey;
		}

		public bool ShouldSerializeMaxFieldLengthInLayoutBuilding()
		{
			return (MaxFieldLengthInLayoutBuilding > 0);
		}

		public bool ShouldSerializeMaxNumericValueInLayoutBuilding()
		{
			return (MaxNumericValueInLayoutBuilding > 0);
		}

		public bool ShouldSerializeMaxDecimalPlacesInLayoutBuilding()
		{
			return (MaxDecimalPlacesInLayoutBuilding > 0);
		}

		public bool ShouldSerializeIsInput()
		{
			// We should serialize the 'non-default' value
			return !IsInput;
		}

		public bool ShouldSerializeIsOutput()
		{
			// We should serialize the 'non-default' value
			return !IsOutput;
		}

		public bool ShouldSerializeIsVariable()
		{
			// We should serialize for the 'non-default' value
			return IsVariable;
		}

		public bool ShouldSerializeExpression()
		{
			return !string.IsNullOrEmpty(Expression);
		}

		public bool ShouldSerializeFieldDataType()
		{
			return FieldDataType!=typeof(string);
		}

		/// <summary>
		/// Uses the Length getter, so a stored zero with MaxFieldLengthInLayoutBuilding of 40 is
		/// written as a Length of 40.
		/// </summary>
		public bool ShouldSerializeLength()
		{
			return Length > 0;
		}

		public bool ShouldSerializeDataType()
		{
			return DataType != DataType.Unknown;
		}

		public bool ShouldSerializeIsWrietable()
		{
			//since we should serialize only the non default value so the last unmatching condition is written
			return !IsWritable;
		}

		/// <summary>
		/// Written only when the roles differ from the Input and Output default, for example an
		/// output-only field or a field with the Variable or FilePath flag.
		/// </summary>
		public bool ShouldSerializeFieldRoles()
		{
			return FieldRoles != (FieldRoles.Input | FieldRoles.Output);
		}

		public bool ShouldSerializeFieldPath()
		{
			return !string.IsNullOrEmpty(SourceFieldPath);
		}

		public bool ShouldSerializeRegressionType()
		{
			return RegressionType != 0;
		}

		public bool ShouldSerializeHasCollections()
		{
			return HasCollections == true;
		}

		#endregion
	}
}
