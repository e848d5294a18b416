/*
 * Clears either the identity flags or the default values on the fields of selected entity tables.
 * The shared ClearField clones each selected action, edits the clone's fields according to a
 * ClearType, and passes the clones to DataModelDocumentBase.Update. The two subclasses choose the
 * ClearType in Perform and show any exception in an error box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls
{
	public class DataModel2CommandClear : DataModel2CommandBase
	{
		public DataModel2CommandClear()
		{
			Descriptor = Localizable.Commands.DatamodelClear;
			ToolbarImage = MenuImage = null;
		}

		/// <summary>
		/// A null SelectedAction makes the pattern test true, so the entry stays enabled when
		/// nothing is selected; only aggregate wizard items disable it.
		/// </summary>
		public override bool PopupEnabled => SelectedAction?.ItemData is not DataModelItemAggregateWizard;

		protected override void Perform()
		{
		}


		protected void ClearField(ClearType type)
		{
			// A multi-selection in Actions takes precedence over the single Action; with neither
			// set, nothing happens.
			if (this.Actions is not null)
			{
				var actions = new List<FlowDocumentItemAction>();
				// Comment items are dropped before the cast below, which expects every remaining
				// item to hold an entity table; any other type throws and reaches the subclass's
				// catch.
				foreach (var action in Actions.Where(action => action.ItemData is not DataflowItemDataComment).ToList())
				{
					// Edits go to a clone, and all the clones are sent to Update in a single call.
					var newAction = action.Clone();
					foreach (var field in ((DataModelItemDataEntityTable)newAction.ItemData).DbFields)
					{
						switch (type)
						{
							case ClearType.Identity:
								field.IsSystemGenerated = false;
								break;

							case ClearType.DefaultValue:
								field.DBDefaultValue = string.Empty;
								field.DefaultValue = string.Empty;
								break;
						}
					}

					actions.Add(newAction);
				}

				DataModelDocumentBase.Update(actions.ToArray());
			}
			else if (this.Action is not null)
			{
				var newAction = Action.Clone();
				foreach (var field in ((DataModelItemDataEntityTable)newAction.ItemData).DbFields)
				{
					switch (type)
					{
						case ClearType.Identity:
							field.IsSystemGenerated = false;
							break;

						case ClearType.DefaultValue:
							field.DBDefaultValue = string.Empty;
							field.DefaultValue = string.Empty;
							break;
					}
				}

				DataModelDocumentBase.Update(newAction);
			}
		}

		protected enum ClearType
		{
			Identity,
			DefaultValue
		}
	}


	internal class DataModel2CommandClearIdentity : DataModel2CommandClear
	{
		public DataModel2CommandClearIdentity()
		{
			Descriptor = Localizable.Commands.DatamodelClearIdentity;
		}

		/// <summary>
		/// Enabled only when something is selected, no date or time dimension is among the actions,
		/// and the actions contain layout fields.
		/// </summary>
		public override bool PopupEnabled => (null != Action || Actions != null) && !CheckIfDateOrTimeDimensionInActions() &&
		                                     CheckIfActionsContainLayoutFields();

		protected override void Perform()
		{
			try
			{
				ClearField(ClearType.Identity);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
	}


	internal class DataModel2CommandClearDefaultValue : DataModel2CommandClear
	{
		public DataModel2CommandClearDefaultValue()
		{
			Descriptor = Localizable.Commands.DatamodelClearDefaults;
		}

		public override bool PopupEnabled => (null != Action || Actions != null) && !CheckIfDateOrTimeDimensionInActions() &&
		                                     CheckIfActionsContainLayoutFields();

		protected override void Perform()
		{
			try
			{
				ClearField(ClearType.DefaultValue);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
	}
}
