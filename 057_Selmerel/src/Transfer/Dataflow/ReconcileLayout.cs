/*
 * Defines the field and layout types that describe reconcile records. ReconcileField adds
 * survived-value rules, a condition and database type details to the base field, and can copy
 * those details from another element. ReconcileLayout reports the Reconcile record type, and its
 * factory overrides produce new ReconcileLayout and ReconcileField instances.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// Represents a field in a reconcile layout.
	/// </summary>
	[Serializable]
	public class ReconcileField : BaseField, IMetaElementWithCoreDbType, IMetaElementWithDbDataTypeName
	{
		public ReconcileField()
		{
		}
        public ReconcileField(RecordField field) : base(field)
        {
        }
        /// <summary>
        /// Copies type details from each capability interface the element implements; checks run in
        /// this order, so later interfaces overwrite what IHasDbType set, e.g. an element with both
        /// IHasDbType and IHasScale ends with the IHasScale DecimalLength.
        /// </summary>
        public ReconcileField(IMetaElement element) : base(element)
        {
			if (element is IHasDbType databaseElement)
			{
				CoreDbType = databaseElement.CoreDbType;
				DbDataTypeName = databaseElement.DbDataTypeName;
				DecimalLength = databaseElement.DecimalLength;
				DbProviderType = databaseElement.DbProviderType;
			}

			if (element is IHasDbProvider dbProviderElement)
			{
				DbProviderType = dbProviderElement.DbProviderType;
			}

			if (element is IMetaElementWithCoreDbType elementTypeWithType)
			{
				CoreDbType = elementTypeWithType.CoreDbType;
			}

			if (element is IHasLength elementWithLength)
			{
				Length = elementWithLength.Length;
			}

			if (element is IHasScale elementWithPrecisionScale)
			{
				DecimalLength = elementWithPrecisionScale.DecimalLength;
			}

			if (element is IMetaElementWithDbDataTypeName elementWithDbDataTypeName)
			{
				DbDataTypeName = elementWithDbDataTypeName.DbDataTypeName;
			}
		}

		/// <summary>
		/// Written as an XML attribute; the other public properties use XmlSerializer's default
		/// element form.
		/// </summary>
		[XmlAttribute]
		public SurvivedValueType SurvivedValueType { get; set; }
		
		/// <summary>
		/// MergeSurvivedValueType, its precedence text, IsRecordVersionField and Condition are
		/// carried as settings and are not read by ReconcileProcessor.
		/// </summary>
		public MergeSurvivedValueType MergeSurvivedValueType { get; set; }
		public string MergeSurvivedValuePrecedence { get; set; }
		public bool IsRecordVersionField { get; set; }
        public string Condition { get; set; }
        public CoreDbType CoreDbType { get; set; }
        public string DbDataTypeName { get; set; }
        public int DecimalLength { get; set; }
	}

	/// <summary>
	/// Represents a reconcile layout.
	/// </summary>
	[Serializable]
	public class ReconcileLayout : BaseLayout
	{
		public override RecordType RecordType
		{
			get
			{
				return RecordType.Reconcile;
			}
		}

		public override BaseLayout CreateLayout()
		{
			return new ReconcileLayout();
		}

		/// <summary>
		/// Layout code that builds fields through this override gets ReconcileField instances,
		/// which ReconcileProcessor relies on when it casts layout elements to ReconcileField.
		/// </summary>
		public override BaseField CreateField()
		{
			return new ReconcileField();
		}
	}
}
