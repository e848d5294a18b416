using System.Collections.Generic;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
	/// <summary>
	///     Interaction logic for AggregateGranularitySelectControlWPF.xaml.
	/// </summary>
	public partial class AggregateGranularitySelectControlWPF : BaseDataFlowItemEditorControlWPF
	{
		public override IFlowItemData Action
		{
			get => base.Action;
			set
			{
				// The wizard's final layout becomes the working layout and inherits the wizard's
				// DbInfo before the editor binds to it. This setter assumes the action is a
				// DataModelItemAggregateWizard, or the cast fails.
				base.Action = value;
				AggregateWizardInstance.FinalLayout.DbInfo = AggregateWizardInstance.DbInfo;
				AggregateWizardInstance.Layout = AggregateWizardInstance.FinalLayout;
				layoutEditor.ItemData = AggregateWizardInstance;
				layoutEditor.DisableColumns();
			}
		}
		
		DataModelItemAggregateWizard AggregateWizardInstance => (DataModelItemAggregateWizard)Action;

		public AggregateGranularitySelectControlWPF()
		{
			InitializeComponent();
			layoutEditor.TreeVisible = false;
			layoutEditor.DisableColumns();
		}

		/// <summary>
		/// Validates if count aggregate function is only applied to integer fields
		/// </summary>
		/// <returns>Returns true if count aggregate function is applied to correct value, returns false if count aggregate function is applied to any fields other than integer</returns>
		public bool IsLayoutOk(out List<string> errors)
		{
			errors = new List<string>();
			bool valid = true;

			// Any field whose aggregate type is Count and whose data type is not Int32 fails
			// validation. One identical message is added per offending field, so two bad fields
			// give two entries.
			var hasCountAggregateAppliedToOtherThanIntegerFields = AggregateWizardInstance.Layout.GetAllFields().Cast<DbLayoutField>()
				.Where(field => field.AggregateType == AggregateTypes.Count && field.DataType != DataType.Integer);

			foreach (var field in hasCountAggregateAppliedToOtherThanIntegerFields)
			{
				errors.Add(Localizable.Messages.CountAggregateFunctionCanOnlyBeAppliedToIntegerFields.Text);
				valid = false;
			}

			return valid;
		}
	}
}
