/*
 * Adds a CDC audit field to the single selected composite entity table. This is done through a
 * dimensional modifier that notifies observers once the field exists.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Linq;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// This command is used to create CDC audit field
    /// </summary>
    public class DataModel2CommandCreateCDCAuditField : DataModelGeneralCommandBase
    {
        public DataModel2CommandCreateCDCAuditField()
        {
            Descriptor = Localizable.Commands.DataModelCreateCDCField;
        }

        #region Overridden Properties

        /// <summary>
        /// Enabled only when the selection is an entity whose table is Composite and has a
        /// DateAdded field but no CdcAudit field yet. The document must also allow the addition for
        /// this action name, and its DbInfo must exist and be set. A null DbInfo yields null, which
        /// does not equal false, so the command stays disabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (SelectedAction?.IsEntity != true)
                {
                    return false;
                }

                var itemData = SelectedAction?.ItemData as DataModelItemDataEntityTable;
                return itemData != null &&
                       itemData.EntityType == DataModelEntityType.Composite &&
                       GetTransactionDateField(itemData) != null &&
                       !HasCDCField(itemData) &&
                       DataModelDocument.CanAddCDCAuditField(new[] { SelectedAction.Name }) &&
                       DataModelDocument.DbInfo?.IsNotSet == false;
            }
        }

        public override bool PopupEnabled
        {
            get { return Enabled; }
        }

        #endregion

        /// <summary>
        /// This returns the first DateAdded field, or null when there is none. Enabled uses it only
        /// as a presence check.
        /// </summary>
        private DbLayoutField GetTransactionDateField(DataModelItemDataEntityTable itemData)
        {
            return itemData.DbLayout.DbFields.Cast<DbLayoutField>()
                .FirstOrDefault(f => f.FactFieldType == FactFieldType.DateAdded);
        }

        /// <summary>
        /// True as soon as any field has the CdcAudit type, which keeps the command from adding a
        /// second one.
        /// </summary>
        private bool HasCDCField(DataModelItemDataEntityTable itemData)
        {
            return itemData.DbLayout.DbFields.Cast<DbLayoutField>()
                .Any(field => field.FactFieldType == FactFieldType.CdcAudit);
        }

        protected override void Perform()
        {
            // The string passed here names this change in the modifier. NotifyObservers comes
            // after the addition so that views see the finished change.
            var modifier = new DataModelModifierDimensional(DataModelDocument, "Add CDC Audit Field");
            modifier.AddCDCAuditField(SelectedAction.Name);
            modifier.NotifyObservers();
        }
    }
}
