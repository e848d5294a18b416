/*
 * Declares the serializable data-model items for date dimensions and for aggregate facts. Each
 * date-dimension class (day, month, quarter, week, year) fixes its dimension type and its table
 * name in schema dbo, then asks a matching table builder for its layout.
 * DataModelItemAggregateWizard keeps a FinalLayout whose fields are sorted into aggregate fields
 * and group-by fields by their properties. Verification then checks each of those fields against
 * the selected fact and the tables it references. AggregateRelationShip pairs a relationship with
 * the fields it carries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
	[Serializable]
	[FlowTemplateName("DimDate")]
	public class DataModelItemDataDateDimension : AbstractDataModelItemDataDateDimension
	{
		public DataModelItemDataDateDimension()
					{
						DimensionType = DimensionType.Date;
						EntityType = DataModelEntityType.Dimension;
						TableInfo = new TableInfo() { Name = "DateDimension", Schema = Strings.dbo};
						Layout.Name = "DateDimension";
					}

		/// <summary>
		/// Returns a freshly built layout without storing it, unlike the public overload below,
		/// which assigns Layout.
		/// </summary>
		protected override DbLayout BuildLayout() =>
			new DateDimensionDailyTableBuilder(DbInfo, TableInfo, "").BuildDbLayout();

		/// <summary>
		/// Ignores both context and mode; every call replaces Layout with a new object from the
		/// daily builder, so anything set on the previous Layout (including the name set in the
		/// constructor) is not carried over.
		/// </summary>
		public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
		{
			var ddDaily = new DateDimensionDailyTableBuilder(DbInfo, TableInfo, "");
			Layout = ddDaily.BuildDbLayout();
		}

		/// <summary>
		/// Refreshing is a full rebuild through the public BuildLayout in Default mode.
		/// </summary>
		public override void RefreshItemDataLayout(IFlowContext context)
		{
			BuildLayout(context, LayoutBuildingModes.Default);
		}
	}

	[Serializable]
	[FlowTemplateName("DimDateMonth")]
	public class DataModelItemDataDateMonthDimension : AbstractDataModelItemDataDateDimension
	{
		public DataModelItemDataDateMonthDimension()
		{
			DimensionType = DimensionType.Month;
			EntityType = DataModelEntityType.Dimension;
			TableInfo = new TableInfo() { Name = "DateDimensionMonth", Schema = Strings.dbo };
			Layout.Name = "DateDimensionMonth";
		}

		protected override DbLayout BuildLayout() =>
			new DateDimensionMonthTableBuilder(DbInfo, TableInfo, "").BuildDbLayout();

		/// <summary>
		/// Same rebuild pattern as the daily dimension, using the month builder; the local is named
		/// ddDaily but holds a month builder.
		/// </summary>
		public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
		{
			var ddDaily = new DateDimensionMonthTableBuilder(DbInfo, TableInfo, "");
			Layout = ddDaily.BuildDbLayout();
		}

		public override void RefreshItemDataLayout(IFlowContext context)
		{
			BuildLayout(context, LayoutBuildingModes.Default);
		}
	}

	[Serializable]
	[FlowTemplateName("DimDateQuarter")]
	public class DataModelItemDataDateQuarterDimension : AbstractDataModelItemDataDateDimension
	{
		public DataModelItemDataDateQuarterDimension()
		{
			DimensionType = DimensionType.Quarter;
			EntityType = DataModelEntityType.Dimension;
			TableInfo = new TableInfo() { Name = "DateDimensionQuarter", Schema = Strings.dbo };
			Layout.Name = "DateDimensionQuarter";
		}

		protected override DbLayout BuildLayout() =>
			new DateDimensionQuarterTableBuilder(DbInfo, TableInfo, "").BuildDbLayout();

		public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
		{
			var ddQuarter = new DateDimensionQuarterTableBuilder(DbInfo, TableInfo, "");
			Layout = ddQuarter.BuildDbLayout();
		}

		public override void RefreshItemDataLayout(IFlowContext context)
		{
			BuildLayout(context, LayoutBuildingModes.Default);
		}
	}

	[Serializable]
	[FlowTemplateName("DimDateWeek")]
	public class DataModelItemDataDateWeekDimension : AbstractDataModelItemDataDateDimension
	{
		public DataModelItemDataDateWeekDimension()
		{
			DimensionType = DimensionType.Week;
			EntityType = DataModelEntityType.Dimension;
			TableInfo = new TableInfo() { Name = "DateDimensionWeek", Schema = Strings.dbo };
			Layout.Name = "DateDimensionWeek";
		}

		protected override DbLayout BuildLayout() =>
			new DateDimensionWeekTableBuilder(DbInfo, TableInfo, "").BuildDbLayout();

		public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
		{
			var ddWeek = new DateDimensionWeekTableBuilder(DbInfo, TableInfo, "");
			Layout = ddWeek.BuildDbLayout();
		}

		public override void RefreshItemDataLayout(IFlowContext context)
		{
			BuildLayout(context, LayoutBuildingModes.Default);
		}
	}

	[Serializable]
	[FlowTemplateName("DimDateYear")]
	public class DataModelItemDataDateYearDimension : AbstractDataModelItemDataDateDimension
	{
		public DataModelItemDataDateYearDimension()
		{
			DimensionType = DimensionType.Year;
			EntityType = DataModelEntityType.Dimension;
			TableInfo = new TableInfo() { Name = "DateDimensionYear", Schema = Strings.dbo };
			Layout.Name = "DateDimensionYear";
		}

		protected override DbLayout BuildLayout() =>
			new DateDimensionYearTableBuilder(DbInfo, TableInfo, "").BuildDbLayout();

		public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
		{
			var ddYear= new DateDimensionYearTableBuilder(DbInfo, TableInfo, "");
			Layout = ddYear.BuildDbLayout();
		}

		public override void RefreshItemDataLayout(IFlowContext context)
		{
			BuildLayout(context, LayoutBuildingModes.Default);
		}
	}

	[Serializable]
	[FlowTemplateName("DataModelFactAggregate")]
	public class DataModelItemAggregateWizard : DataModelItemDataEntityTable, IDerivedEntity
	{
		public List<string> GroupByFields { get; } = [];
		/// <summary>
		/// Working set of output fields, keyed by name; the AggregateFunctions and GroupByFunctions
		/// views and the Clear/Add methods all operate on it.
		/// </summary>
		public DbLayout FinalLayout;
		
		public TableInfo DateDimTable { get; set; } = new();

		public DataModelItemAggregateWizard() : base()
		{
			DimensionTableInfo = new DimensionTableInfo();
			EntityType = DataModelEntityType.Fact;
			FinalLayout = new();
		}

		/// <summary>
		/// Evaluated lazily on every access, so it always reflects FinalLayout's current fields.
		/// </summary>
		public IEnumerable<DbLayoutField> AggregateFunctions => FinalLayout.Fields.Cast<DbLayoutField>()
			.Where(dbLayoutField => dbLayoutField.AggregateType is not AggregateTypes.None);

		/// <summary>
		/// Selected by AggregateFunction rather than AggregateType, so one field could appear in
		/// both views.
		/// </summary>
		public IEnumerable<DbLayoutField> GroupByFunctions => FinalLayout.Fields.Cast<DbLayoutField>()
			.Where(dbLayoutField => dbLayoutField.AggregateFunction == AggregateMapFunctionType.GroupBy);

		public void ClearAggregate()
		{
			// ToList snapshots the matches first; removing from FinalLayout.Fields while still
			// enumerating the lazy query would modify the collection being iterated.
			AggregateFunctions.ToList().ForEach(field => FinalLayout.Fields.Remove(field.Name));
		}

		public void ClearGroupBy()
		{
			GroupByFunctions.ToList().ForEach(field => FinalLayout.Fields.Remove(field.Name));
		}
        /// <summary>
        /// The hash follows Name, so renaming the item while it is a key in a hashed collection
        /// makes it unfindable there.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        public override IReadOnlyList<DataType> SupportedDataTypes => DataType.Real.GetDbDataTypes();

        /// <summary>
        /// Replaces by name: any existing field with the same name is removed first, so adding
        /// "Sales" twice leaves a single "Sales" field holding the latest definition.
        /// </summary>
        public void AddToLayout(DbLayoutField field)
		{
			if (FinalLayout.Fields.Contains(field.Name))
			{
				FinalLayout.Fields.Remove(field.Name);
			}

			FinalLayout.Fields.Add(field);
		}
		
		/// <summary>
		/// No element can be added by object path to this item.
		/// </summary>
		public override bool CanAddElement(string objectPath) => false;
		public override FieldPropertyTypes[] SupportedFieldProperties => GetDbFieldProperties();
		public override FieldPropertyTypes[] DisabledFieldProperties => GetDisabledFields();
		/// <summary>
		/// Name and AggregateType are listed as supported properties but reported as disabled, so
		/// they are shown without being editable.
		/// </summary>
		private FieldPropertyTypes[] GetDisabledFields()
		{
			return [
				FieldPropertyTypes.Name,
				FieldPropertyTypes.AggregateType
			];
		}

		public override FieldPropertyTypes[] GetDbFieldProperties()
		{
			return
			[
				FieldPropertyTypes.Name,
				FieldPropertyTypes.ColumnName,
				FieldPropertyTypes.AggregateType,
				FieldPropertyTypes.DataType, FieldPropertyTypes.DbType,
				FieldPropertyTypes.Length, FieldPropertyTypes.Scale,
				FieldPropertyTypes.AllowsNull
			];
		}

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            // With any other verifier type the method returns without running any checks.
            if (verifier is not DataModel2DocumentVerifier dataModel2Verifier)
				return;

			// The three checks run in sequence and only add errors; none stops the others, so one
			// call can report several problems.
			Verify(dataModel2Verifier);
			VerifyRelatedFields(dataModel2Verifier);
			VerifyAggregateFunction(dataModel2Verifier);
        }

		private void VerifyAggregateFunction(DataModel2DocumentVerifier verifier)
		{
			// The two checks are independent: an empty FinalLayout yields both errors.
			if (!AggregateFunctions.Any())
				verifier.AddError(Name, Messages.PleaseSelectAtleastOneFieldForAggregation.Text);
			if (!GroupByFunctions.Any())
				verifier.AddError(Name, Messages.PleaseSelectAtleastOneFieldForGroupby.Text);
		}

		private void VerifyRelatedFields(DataModel2DocumentVerifier verifier)
		{
			var dataModelDocument = (DataModelDocument)verifier.Document;

			// The fact fields and the selected fact are looked up again for every aggregate field;
			// an error is added when no fact field shares the aggregate field's name.
			foreach (var field in AggregateFunctions.ToList())
			{
				var factFields =
					DataModelItemEntityAggregateFactSupport.GetFactFields(dataModelDocument, this);

				var selectedFact = DataModelItemEntityAggregateFactSupport.GetSelectedFact(this, dataModelDocument);

				if (factFields.All(f => f.Name != field.Name))
					verifier.AddError(Name,
						string.Format(Messages.PleaseRefreshAggregateLayout.Text, field.Name,
							selectedFact.Name));
			}

			foreach (var field in GroupByFunctions.ToList())
			{
				// The description is a dotted path, e.g. "Customer.Region" gives tokens
				// ["Customer","Region"]; the tokens locate the referenced item and the last token
				// is the field name. A description without a dot yields one token and is not
				// checked.
				var tokens = field.Description.Split('.');
				int numberOfTokens = tokens.Length;

				if (numberOfTokens >= 2)
				{
					// A null result is reported below; a non-null item of another type would throw
					// InvalidCastException at this cast.
					var table =
						(DataModelItemDataEntityTable)DataModelItemEntityAggregateFactSupport.GetReferencedItemData(
							(DataModelDocument)verifier.Document, this, tokens);
					// A missing table is reported with the field's description, since no table
					// name is available.
					if (table == null)
						verifier.AddError(Name, string.Format(Messages.PleaseRefreshAggregateLayout.Text, field.Name,
							field.Description));
					else
					{
						// The matched field is cloned, but the clone is only tested for null; the
						// check amounts to whether the table's DbLayout contains a field with that
						// last-token name.
						var relatedfield = table.DbLayout.Fields.Cast<DbLayoutField>()
							.FirstOrDefault(x => x.Name == tokens[numberOfTokens - 1]) is { } matchedField
							? XmlConverter.CloneObject(matchedField)
							: null;
						if (relatedfield == null)
							verifier.AddError(Name,
								string.Format(Messages.PleaseRefreshAggregateLayout.Text, field.Name, table.Name));
					}
				}
			}
		}

        /// <summary>
        /// Default is the only layout-building mode offered, and RefreshEnabled below disables
        /// refresh for this item.
        /// </summary>
        public override LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.Default;

        public override bool RefreshEnabled => false;

        public string SelectedGranularity { get; set; }
    }

	/// <summary>
	/// Holds one relationship together with the layout fields associated with it.
	/// </summary>
	public class AggregateRelationShip
	{
		/// <summary>
		/// Appends without checking for duplicates, so the same field can be added more than once.
		/// </summary>
		public void AddRelatedField(DbLayoutField field)
		{
			relatedFields.Add(field);

		}
		public IDbRelationship Relation { get; set; }

		public List<DbLayoutField> relatedFields { get; } = new List<DbLayoutField>();
	}
}
