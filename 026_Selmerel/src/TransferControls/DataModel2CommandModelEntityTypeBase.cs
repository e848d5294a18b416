/*
 * Base class for checkable commands that set selected tables to the entity type a subclass returns
 * from EntityType. Perform clones each selected action, clears the fact or dimension field roles
 * of the old type on the clone, sets the new type and writes the clones back through Update. It
 * then refreshes the model browser when the browser groups by entity type.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Base class to create data modeling commands that reassign dimensions and other items in data model.
	/// </summary>
	internal abstract class DataModel2CommandModelEntityTypeBase : DataModel2CommandBase
	{
        protected DataModel2CommandModelEntityTypeBase()
		{
			IsCheckable = true;
		}

		private DataModelItemDataEntityTable SelectedEntityTable => Action?.ItemData as DataModelItemDataEntityTable;

		/// <summary>
		/// When Actions is null the lifted comparison is false, so the check mark needs a non-null
		/// Actions of length zero or one and a selected table that already has this EntityType.
		/// </summary>
		public override bool Checked => Actions?.Length < 2 && SelectedEntityTable is not null &&
		                                SelectedEntityTable.EntityType == EntityType;

		/// <summary>
		/// Data vault system entity types cannot be reassigned; a selection without an entity table
		/// falls back to the base rule.
		/// </summary>
		public override bool Enabled
			=> base.Enabled && (SelectedEntityTable is null ||
			                    !DataModelItemDataEntityTable.GetDataVaultSystemEntityTypes().Contains(SelectedEntityTable.EntityType));

        public abstract DataModelEntityType EntityType { get; }

        public override bool PopupEnabled
		    => Enabled;

		private void RefreshDataModelBrowser()
		{
			var dataModelBrowser = IdeManager.Instance.GetDockableWindowInnerControl("DatamodelBrowser") as DataModelBrowserControl;

			// Only the entity-type grouping places nodes by their type, so the tree is refreshed
			// only in that case.
			if (dataModelBrowser is { Tree.NodesGroupBy: ModelBrowserBaseTreeWPF.GroupBy.EntityType })
			{
				dataModelBrowser.Tree.RefreshView();
			}
		}

		protected override void Perform()
		{
			try
			{
				if (Actions is not null)
				{
					var clonedActions = Actions.Select(CloneAction).ToArray();
					DataModelDocumentBase.Update(clonedActions);
				}
				else if (Action is not null)
				{
					var action = CloneAction(Action);
					DataModelDocumentBase.Update(action);
				}

				RefreshDataModelBrowser();
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		protected virtual FlowDocumentItemAction CloneAction(FlowDocumentItemAction action)
		{
			var clone = action.CloneWithXmlSerialization();

			// A non-table item is returned as the original action, so Update receives it
			// unchanged.
			if (clone.ItemData is not DataModelItemDataEntityTable itemData)
				return action;
			
            // Roles are cleared according to the old type before EntityType is overwritten. For
            // example, a Fact turned into a Dimension first has each field's FactFieldType reset
            // to None and then gets DimensionType General.
            ClearDimensionAndFactRoles(itemData);

            itemData.EntityType = EntityType;
            itemData.DimensionType = EntityType == DataModelEntityType.Dimension ? DimensionType.General : DimensionType.None;
			return clone;
		}

        private void ClearDimensionAndFactRoles(DataModelItemDataEntityTable itemData)
        {
            switch (itemData.EntityType)
            {
                case DataModelEntityType.Fact:
                    itemData.Layout.Fields
                        .Cast<DbLayoutField>()
                        .ForEach(field =>
                        {
                            field.FactFieldType = FactFieldType.None;
                        });
                    break;
                case DataModelEntityType.Dimension:
                    itemData.Layout.Fields
                    .Cast<DbLayoutField>()
                    .ForEach(field =>
                    {
                        field.ScdFieldType = ScdFieldType.NotUsed;
                        field.RelatedScdFieldName = null;
                    });
                    break;
            }
        }
    }
}
