/*
 * Adds an aggregate table for a fact entity. The command is enabled only when exactly one entity
 * action is selected and the document has a database set. The popup entry also requires that
 * entity to be a fact table. Perform passes the document and current action to
 * FactAggregateSupport, which does the work.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Linq;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{
    public class DataModel2CommandAddAggregateTable : DataModelGeneralCommandBase
    {
        public DataModel2CommandAddAggregateTable()
        {
            Descriptor = Localizable.Commands.DataModelAddAggregateTable;
        }

        public override bool Enabled
        {
            get
            {
                if (Action == null && Actions == null)
                    return false;

                if (SelectedActions.Count() != 1)
                    return false;

                if (SelectedAction?.IsEntity != true)
                    return false;

                var dbInfo = DataModelDocument.DbInfo;
                return dbInfo != null && !dbInfo.IsNotSet;
            }
        }

        /// <summary>
        /// When Enabled is true, SelectedAction is non-null, because Enabled already rejected a
        /// missing or non-entity selection.
        /// </summary>
        public override bool PopupEnabled => Enabled && IsAllowedForItem(SelectedAction.ItemData);

        public static bool IsAllowedForItem(IFlowItemData itemData)
        {
            // Any item that is not an entity table gives false, as does a table of any other
            // entity type.
            return itemData is DataModelItemDataEntityTable item && item.EntityType == DataModelEntityType.Fact;
        }

        protected override void Perform()
        {
            var support = new FactAggregateSupport(DataModelDocument, Action);
            support.AddAggregateAction();
        }
    }
}
