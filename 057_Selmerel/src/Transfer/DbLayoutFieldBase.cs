/*
 * Holds the database-side description of a layout field on top of BaseField: type name, length and
 * scale, core DB type, SCD and fact roles, and the create, update, filter and key flags. Almost
 * every property is kept through GetPropertyValue, GetValueTypeValue and SetPropertyValue, keyed
 * by the property's name, so values sit in one named store rather than in backing fields;
 * AggregateFunction and DataModelRole are the plain auto-properties. Instances come from an empty
 * constructor, from a copy of another field, or from a metadata element, the last ending in Init.
 * The ShouldSerialize methods decide which properties XmlSerializer leaves out of the XML.
 */
using Selmerel.Core;
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Contains basic DB attributes of
    /// <see cref="DatabaseLayoutField"/> and <see cref="TransformDbField"/>
    /// </summary>
    public class DbLayoutFieldBase :
        BaseField,
        Selmerel.Core.IColumn,
        Selmerel.Core.IMetaElementWithCoreDbType,
        Selmerel.Core.IMetaElementWithDbDataTypeName
    {
        /// <summary>
        /// Public parameterless constructor, which XmlSerializer needs to create instances when
        /// reading XML.
        /// </summary>
        public DbLayoutFieldBase() { }

        /// <summary>
        /// Copies DB attributes from another field. The base constructor runs first; when the
        /// source is not a DbLayoutFieldBase, the method returns right after it and no DB attribute
        /// is copied.
        /// </summary>
        public DbLayoutFieldBase(BaseField source)
            : base(source)
        {
            if (source is not DbLayoutFieldBase @base)
                return;

            // Only the properties assigned below are carried over; others such as FactFieldType,
            // ReferencedTable, AggregateFunction, DataModelRole, SequenceObjectName and
            // CurrentRecordNewValue are not copied here.
            this.DbDataTypeName = @base.DbDataTypeName;
            this.Length = @base.Length;
            this.DecimalLength = @base.DecimalLength;
            this.DataType = @base.DataType;
            this.CoreDbType = @base.CoreDbType;
            this.IsLengthAllowed = @base.IsLengthAllowed;
            this.IsLengthRequired = @base.IsLengthRequired;
            this.IsDecimalAllowed = @base.IsDecimalAllowed;
            this.IsCalculated = @base.IsCalculated;
            this.IsFilterable = @base.IsFilterable;
            this.IsExternalId = @base.IsExternalId;
            this.IsCreateable = @base.IsCreateable;
            this.IsCreateableDateDim = @base.IsCreateableDateDim;
            this.IsCreateableTimeDim = @base.IsCreateableTimeDim;
            this.IsUpdateable = @base.IsUpdateable;
            this.IsForeignKey = @base.IsForeignKey;
            this.IsDistributionKey = @base.IsDistributionKey;
            this.ScdFieldType = @base.ScdFieldType;
            this.ActiveValue = @base.ActiveValue;
            this.InactiveValue = @base.InactiveValue;
            this.IsQueryable = @base.IsQueryable;
            this.HasCollections = @base.HasCollections;
            this.IsSystemGenerated = @base.IsSystemGenerated;
            this.RelatedScdFieldName = @base.RelatedScdFieldName;
        }

        /// <summary>
        /// Builds a field from a metadata element by testing which optional interfaces the element
        /// implements. Init runs last and assigns DataType, Length, DecimalLength, CoreDbType and
        /// DbDataTypeName again from IHasLength, IHasScale and the other interfaces, so for those
        /// properties its values or its fallbacks are what remain.
        /// </summary>
        internal DbLayoutFieldBase(IMetaElement element)
            : base(element)
        {
            if (element is IDbMetaElement layoutField)
            {
                this.Length = layoutField.Length;
                // A negative length such as -1 is stored as 0.
                if (this.Length < 0)
                    this.Length = 0;
            }

            // IColumn and BaseField are alternatives: an element that implements IColumn never
            // reaches the BaseField branch, even if it is also a BaseField.
            if (element is IColumn column)
            {
                // Description, default value, null allowance and the collections flag are taken
                // only from an IColumn element.
                DecimalLength = column.DecimalLength;
                DefaultValue = column.DefaultValue;
                Description = column.Description;
                AllowsNull = column.AllowsNull;
                HasCollections = column.HasCollections;
            }
            else if (element is BaseField baseField)
            {
                // The fallback to the largest decimal place count seen while building the layout
                // applies only while no scale is set yet.
                if (DecimalLength == 0)
                    DecimalLength = baseField.MaxDecimalPlacesInLayoutBuilding;
            }

            Init(element);
        }

        /// <summary>
        /// Each value falls back when the element lacks the matching interface: NullProvider for
        /// the provider, 0 for length and scale, Undefined for the core DB type and an empty string
        /// for the type name.
        /// </summary>
        private void Init(IMetaElement element)
        {
            DataType = element.DataType;
            DbProviderType = (element as IHasDbProvider)?.DbProviderType ?? DataProviderType.NullProvider;
            Length = (element as IHasLength)?.Length ?? 0;
            DecimalLength = (element as IHasScale)?.DecimalLength ?? 0;
            CoreDbType = (element as IMetaElementWithCoreDbType)?.CoreDbType ?? Core.CoreDbType.Undefined;
            DbDataTypeName = (element as IMetaElementWithDbDataTypeName)?.DbDataTypeName ?? string.Empty;
        }

        /// <summary>
        /// A plain auto-property, not kept in the named store; ShouldSerializeAggregateFunction
        /// keeps it out of the XML while it is None.
        /// </summary>
        public AggregateMapFunctionType AggregateFunction
        {
            get;
            set;
        }

        /// <summary>
        /// Also a plain auto-property; it is written to XML only when it is not Unknown.
        /// </summary>
        public DataModelFieldRole DataModelRole
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public string ActiveValue
        {
            // The string properties read back as null whenever the stored value is missing or not
            // a string, because of the as-cast.
            get => this.GetPropertyValue(nameof(this.ActiveValue)) as string;
            set => this.SetPropertyValue(nameof(this.ActiveValue), value);
        }

        /// <inheritdoc/>
        public string InactiveValue
        {
            get => this.GetPropertyValue(nameof(this.InactiveValue)) as string;
            set => this.SetPropertyValue(nameof(this.InactiveValue), value);
        }

        /// <inheritdoc/>
        public string CurrentRecordNewValue
        {
            get => this.GetPropertyValue(nameof(this.CurrentRecordNewValue)) as string;
            set => this.SetPropertyValue(nameof(this.CurrentRecordNewValue), value);
        }

        /// <inheritdoc/>
        public string RelatedScdFieldName
        {
            get => this.GetPropertyValue(nameof(this.RelatedScdFieldName)) as string;
            set => this.SetPropertyValue(nameof(this.RelatedScdFieldName), value);
        }

        /// <inheritdoc/>
        public ObservableCollection<string> RelatedScdFieldNameList
        {
            // The setter stores the list and then raises a change notification under the same
            // name.
            get => this.GetPropertyValue(nameof(this.RelatedScdFieldNameList)) as ObservableCollection<string>;
            set
            {
                this.SetPropertyValue(nameof(this.RelatedScdFieldNameList), value);
                this.OnPropertyChanged("RelatedScdFieldNameList");
            }
        }

        /// <inheritdoc/>
        public ScdFieldType ScdFieldType
        {
            // Setting any value other than NotUsed makes CanWrite defer to
            // ScdFieldTypeProperties.CanMap; the setter raises a change notification after
            // storing.
            get => (ScdFieldType)GetValueTypeValue(nameof(ScdFieldType));
            set
            {
                SetPropertyValue(nameof(ScdFieldType), value);
                OnPropertyChanged(nameof(ScdFieldType));
            }
        }

        /// <inheritdoc/>
        public FactFieldType FactFieldType
        {
            get => (FactFieldType)this.GetValueTypeValue(nameof(this.FactFieldType));
            set => this.SetPropertyValue(nameof(this.FactFieldType), value);
        }

        /// <summary>
        /// Indicates if the V2 DM field is queryable
        /// </summary>
        public bool IsQueryable
        {
            // Flag getters cast the stored value straight to bool, so GetValueTypeValue has to
            // hand back a bool for each flag name.
            get => (bool)this.GetValueTypeValue(nameof(this.IsQueryable));
            set => this.SetPropertyValue(nameof(this.IsQueryable), value);
        }

        /// <summary>
        /// The referenced table for V2 DM field
        /// </summary>
        public string ReferencedTable
        {
            get => this.GetPropertyValue(nameof(this.ReferencedTable)) as string;
            set => this.SetPropertyValue(nameof(this.ReferencedTable), value);
        }

        public bool IsCalculated
        {
            get => (bool)this.GetValueTypeValue(nameof(this.IsCalculated));
            set => this.SetPropertyValue(nameof(this.IsCalculated), value);
        }

        public bool IsFilterable
        {
            get => (bool)this.GetValueTypeValue(nameof(this.IsFilterable));
            set => this.SetPropertyValue(nameof(this.IsFilterable), value);
        }

        public bool IsExternalId
        {
            get => (bool)this.GetValueTypeValue(nameof(this.IsExternalId));
            set => this.SetPropertyValue(nameof(this.IsExternalId), value);
        }

        public bool IsCreateable
        {
            get => (bool)this.GetValueTypeValue(nameof(this.IsCreateable));
            set => this.SetPropertyValue(nameof(this.IsCreateable), value);
        }

        public bool IsCreateableDateDim
        {
            get => (bool)this.GetValueTypeValue(nameof(this.IsCreateableDateDim));
            set => this.SetPropertyValue(nameof(this.IsCreateableDateDim), value);
        }

        public bool IsCreateableTimeDim
        {
            get => (bool)this.GetValueTypeValue(nameof(this.IsCreateableTimeDim));
            set => this.SetPropertyValue(nameof(this.IsCreateableTimeDim), value);
        }

        public bool IsUpdateable
        {
            get => (bool)this.GetValueTypeValue(nameof(this.IsUpdateable));
            set => this.SetPropertyValue(nameof(this.IsUpdateable), value);
        }

        /// <summary>
        /// Indicates if the V2 DM field is a foreign key
        /// </summary>
        public bool IsForeignKey
        {
            get => (bool)this.GetValueTypeValue(nameof(this.IsForeignKey));
            set => this.SetPropertyValue(nameof(this.IsForeignKey), value);
        }

        public bool IsDistributionKey
        {
            get => (bool)this.GetValueTypeValue(nameof(this.IsDistributionKey));
            set => this.SetPropertyValue(nameof(this.IsDistributionKey), value);
        }

        /// <summary>
        /// Explicit IColumn member: the column sequence is the field's Index, read and written
        /// through it.
        /// </summary>
        int IColumn.Sequence
        {
            get => Index;
            set => Index = value;
        }

        /// <inheritdoc/>
        [XmlAttribute]
        public string DbDataTypeName
        {
            get => this.GetPropertyValue(nameof(this.DbDataTypeName)) as string;
            set
            {
                // An equal value under ordinal string comparison returns early, so nothing is
                // stored and no change notification is raised.
                if (this.DbDataTypeName == value)
                    return;
                SetPropertyValue(nameof(DbDataTypeName), value);
                OnPropertyChanged(nameof(DbDataTypeName));
            }
        }

        /// <summary>
        /// Indicates Decimal Length for a DbDataType.
        /// </summary>
        [XmlAttribute]
        public int DecimalLength
        {
            // Unlike DbDataTypeName, this setter stores and notifies on every assignment, even
            // when the value is unchanged.
            get => (int)GetValueTypeValue(nameof(DecimalLength));
            set
            {
                SetPropertyValue(nameof(DecimalLength), value);
                OnPropertyChanged(nameof(DecimalLength));
            }
        }

        [XmlAttribute]
        public SyncSurvivedValueType SurvivorValueType
        {
            // Keyed by a string literal that matches the property name; it is left out of the XML
            // while it equals New.
            get => (SyncSurvivedValueType)this.GetValueTypeValue("SurvivorValueType");
            set => this.SetPropertyValue("SurvivorValueType", value);
        }

        /// <inheritdoc/>
        [XmlAttribute]
        public CoreDbType CoreDbType
        {
            get => (CoreDbType)GetValueTypeValue(nameof(CoreDbType));
            set => SetPropertyValue(nameof(CoreDbType), value);
        }

        /// <inheritdoc/>
        [XmlAttribute]
        public bool IsLengthAllowed
        {
            get => (bool)GetValueTypeValue(nameof(IsLengthAllowed));
            set => SetPropertyValue(nameof(IsLengthAllowed), value);
        }

        /// <inheritdoc/>
        [XmlAttribute]
        public bool IsDecimalAllowed
        {
            get => (bool)GetValueTypeValue(nameof(IsDecimalAllowed));
            set => SetPropertyValue(nameof(IsDecimalAllowed), value);
        }

        /// <inheritdoc/>
        [XmlAttribute]
        public bool IsLengthRequired
        {
            get => (bool)GetValueTypeValue(nameof(IsLengthRequired));
            set => SetPropertyValue(nameof(IsLengthRequired), value);
        }


        /// <summary>
        /// After the base handling, a field that belongs to a DbLayout asks the provider from that
        /// layout's DbInfo to set its default DB type; fields in any other layout are not touched
        /// by this step.
        /// </summary>
        protected override void OnDataTypeSet()
        {
            base.OnDataTypeSet();

            if (Layout is DbLayout layout)
            {
                var provider = layout.DbInfo.GetProvider();
                provider.SetDefaultDbType(this);
            }
        }

        /// <summary>
        /// A field with an SCD role is writable only when ScdFieldTypeProperties.CanMap allows that
        /// role; the base rule is not consulted in that case.
        /// </summary>
        public override bool CanWrite
        {
            get
            {
                if (ScdFieldType != ScdFieldType.NotUsed)
                    return ScdFieldTypeProperties.CanMap(ScdFieldType);

                return base.CanWrite;
            }
        }

        [XmlAttribute]
        public bool IsSystemGenerated
        {
            get => (bool)GetValueTypeValue(nameof(IsSystemGenerated));
            set => SetPropertyValue(nameof(IsSystemGenerated), value);
        }

        [XmlAttribute]
        public string SequenceObjectName
        {
            get => GetPropertyValue(nameof(SequenceObjectName)) as string;
            set => SetPropertyValue(nameof(SequenceObjectName), value);
        }

        /// <summary>
        /// Reading gives FieldDataType; the setter discards the value, and XmlIgnore keeps it out
        /// of the XML.
        /// </summary>
        [XmlIgnore]
        Type IColumn.Type { get => this.FieldDataType; set { } }

        public bool IsSyncComparison
        {
            get => (bool)GetValueTypeValue(nameof(IsSyncComparison));
            set => SetPropertyValue(nameof(IsSyncComparison), value);
        }


        /// <summary>
        /// XmlIgnore keeps this flag and PreviousColumnName out of the XML produced for the field.
        /// </summary>
        [XmlIgnore]
        public bool IsColumnRenamed
        {
            get => (bool)GetValueTypeValue(nameof(IsColumnRenamed));
            set => SetPropertyValue(nameof(IsColumnRenamed), value);
        }

        [XmlIgnore]
        public string PreviousColumnName
        {
            get => GetPropertyValue(nameof(PreviousColumnName)) as string;
            set => SetPropertyValue(nameof(PreviousColumnName), value);
        }

        public string PredefinedValues
        {
            get => GetPropertyValue(nameof(PredefinedValues)) as string;
            set => SetPropertyValue(nameof(PredefinedValues), value);
        }

        public bool IsSelected
        {
            get => (bool)this.GetValueTypeValue(nameof(IsSelected));
            set => this.SetPropertyValue(nameof(IsSelected), value);
        }

        public string LinkedPrimaryKey
        {
            get => GetPropertyValue(nameof(LinkedPrimaryKey)) as string;
            set => SetPropertyValue(nameof(LinkedPrimaryKey), value);
        }

        public string ParentAlias
        {
            get => GetPropertyValue(nameof(ParentAlias)) as string;
            set => SetPropertyValue(nameof(ParentAlias), value);
        }

        /// <summary>
        /// XmlSerializer calls ShouldSerialize methods by naming convention to decide whether to
        /// write each property. Strings are written only when not blank, enums only when not at the
        /// value named in each method, and most flags only when true.
        /// </summary>
        public bool ShouldSerializeActiveValue()
        {
            return !string.IsNullOrWhiteSpace(ActiveValue);
        }

        public bool ShouldSerializeAggregateFunction()
        {
            return AggregateFunction != AggregateMapFunctionType.None;
        }

        public bool ShouldSerializeCoreDbType()
        {
            return CoreDbType != CoreDbType.Undefined;
        }

        public bool ShouldSerializeCurrentRecordNewValue()
        {
            return !string.IsNullOrWhiteSpace(CurrentRecordNewValue);
        }

        public bool ShouldSerializeDataModelRole()
        {
            return DataModelRole != DataModelFieldRole.Unknown;
        }

        public bool ShouldSerializeDbDataTypeName()
        {
            return !string.IsNullOrWhiteSpace(DbDataTypeName);
        }

        public bool ShouldSerializeDecimalLength()
        {
            return DecimalLength != 0;
        }

        public bool ShouldSerializeFactFieldType()
        {
            return FactFieldType != FactFieldType.None;
        }

        public bool ShouldSerializeInactiveValue()
        {
            return !string.IsNullOrWhiteSpace(InactiveValue);
        }

        public bool ShouldSerializeIsCalculated()
        {
            return IsCalculated;
        }

        public bool ShouldSerializeIsColumnRenamed()
        {
            return IsColumnRenamed;
        }

        /// <summary>
        /// These three flags, like IsFilterable, IsQueryable, IsSyncComparison and IsUpdateable,
        /// are written only when false.
        /// </summary>
        public bool ShouldSerializeIsCreateable()
        {
            return !IsCreateable;
        }

        public bool ShouldSerializeIsCreateableDateDim()
        {
            return !IsCreateableDateDim;
        }

        public bool ShouldSerializeIsCreateableTimeDim()
        {
            return !IsCreateableTimeDim;
        }

        public bool ShouldSerializeIsDecimalAllowed()
        {
            return IsDecimalAllowed;
        }

        public bool ShouldSerializeIsDistributionKey()
        {
            return IsDistributionKey;
        }

        public bool ShouldSerializeIsExternalId()
        {
            return IsExternalId;
        }

        public bool ShouldSerializeIsFilterable()
        {
            return !IsFilterable;
        }

        public bool ShouldSerializeIsForeignKey()
        {
            return IsForeignKey;
        }

        public bool ShouldSerializeIsLengthAllowed()
        {
            return IsLengthAllowed;
        }

        public bool ShouldSerializeIsLengthRequired()
        {
            return IsLengthRequired;
        }

        public bool ShouldSerializeIsQueryable()
        {
            return !IsQueryable;
        }

        public bool ShouldSerializeIsSelected()
        {
            return IsSelected;
        }

        public bool ShouldSerializeIsSyncComparison()
        {
            return !IsSyncComparison;
        }

        public bool ShouldSerializeIsSystemGenerated()
        {
            return IsSystemGenerated;
        }

        public bool ShouldSerializeIsUpdateable()
        {
            return !IsUpdateable;
        }

        public bool ShouldSerializePredefinedValues()
        {
            return !string.IsNullOrWhiteSpace(PredefinedValues);
        }

        public bool ShouldSerializePreviousColumnName()
        {
            return !string.IsNullOrWhiteSpace(PreviousColumnName);
        }

        public bool ShouldSerializeReferencedTable()
        {
            return !string.IsNullOrWhiteSpace(ReferencedTable);
        }

        public bool ShouldSerializeRelatedScdFieldName()
        {
            return !string.IsNullOrWhiteSpace(RelatedScdFieldName);
        }

        public bool ShouldSerializeScdFieldType()
        {
            return ScdFieldType != ScdFieldType.NotUsed;
        }

        public bool ShouldSerializeSequenceObjectName()
        {
            return !string.IsNullOrWhiteSpace(SequenceObjectName);
        }

        /// <summary>
        /// SurvivorValueType is written only when it is not New.
        /// </summary>
        public bool ShouldSerializeSurvivorValueType()
        {
            return SurvivorValueType != SyncSurvivedValueType.New;
        }
    }
}
