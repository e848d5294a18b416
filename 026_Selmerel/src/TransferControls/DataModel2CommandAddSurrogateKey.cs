/*
 * Adds a surrogate key to the selected entities. Enabled requires a selected entity, approval from
 * the document's CanAddSurrogateKey for the selected names, and a database set on the document.
 * The popup entry additionally requires the selected entity table to be a dimension or a fact.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class DataModel2CommandAddSurrogateKey : DataModelGeneralCommandBase
    {
        public DataModel2CommandAddSurrogateKey()
        {
            Descriptor = Localizable.Commands.DataModelAddSurrogateKey;
        }

        public override bool Enabled
        {
            get
            {
                if (Action == null && Actions == null)
                    return false;

                if (SelectedAction?.IsEntity != true)
                    return false;

                // The document decides whether the selected names can take a key, and this check
                // runs before the database test.
                if (!DataModelDocument.CanAddSurrogateKey(SelectedActionNames))
                    return false;

                var dbInfo = DataModelDocument.DbInfo;
                return dbInfo != null && !dbInfo.IsNotSet;
            }
        }

        public override bool PopupEnabled
        {
            get
            {
                if (!Enabled) return false;

                if (SelectedAction?.ItemData is DataModelItemDataEntityTable)
                    return checkSelectedItemEntityType(SelectedAction);

                return false;
            }
        }

        /// <summary>
        /// A null action or non-table item data makes both casts null, which matches neither entity
        /// type, so the result is false.
        /// </summary>
        private bool checkSelectedItemEntityType(FlowDocumentItemAction selectedAction)
        {
            return
                (selectedAction?.ItemData as DataModelItemDataEntityTable)?.EntityType == DataModelEntityType.Dimension ||
                (selectedAction?.ItemData as DataModelItemDataEntityTable)?.EntityType == DataModelEntityType.Fact;
        }

        protected override void Perform()
        {
            // Every selected action name is passed, and the document applies the key to them.
            DataModelDocument.AddSurrogateKey(SelectedActionNames);
        }
    }
}
