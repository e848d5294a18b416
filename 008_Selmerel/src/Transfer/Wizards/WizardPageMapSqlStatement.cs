/*
 * Wizard page for a SQL statement map that requires a SQL statement when the user moves on. If the
 * item says its layout is stale, the page builds the map's output layout from the editor. An
 * existing non-empty layout is kept only if the user declines the rebuild prompt. Any failure
 * while building shows the error, clears the layout and keeps the page open.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Transfer.Wizards;
using Selmerel.DataTransfer;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Represents a wizard page in the Selmerel wizard for mapping SQL statements.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Sql Statement Map Properties", Tooltip = "Sql Statement Map Properties")]
    public class WizardPageMapSqlStatement : WizardPageFlowBase
    {
        /// <inheritdoc/>
        protected override Type EditorControlType
        {
            get
            {
                return typeof(SqlStatementMapEditorControl);
            }
        }

        /// <inheritdoc/>
        public override bool CanMoveNext
        {
            get
            {
                // The cast expects the item to be a DataflowItemDataSqlStatementMap2, and both
                // null and empty text fail this validation.
                if (string.IsNullOrEmpty(((DataflowItemDataSqlStatementMap2)ItemData).SqlStatement))
                {
                    InfoBox.ShowValidation(Localizable.Messages.PleaseProvideAValidSqlStatement.Text);
                    return false;
                }

                try
                {
                    var map = ItemData as DataflowItemDataSqlStatementMap2;
                    //in case of query map we have to build layout at this point

                    if (map.NeedsRebuildingLayout)
                    {
                        // The user is asked only when there are fields to lose; a null or empty
                        // layout is rebuilt without a prompt.
                        if (map.Layout != null && map.Layout.Fields.Count != 0)
                        {
                            if (InfoBox.ShowYesNoWithCaption(Localizable.Messages.DoYouWantToRebuildYourLookupFieldsLayout.Text, Localizable.Messages.LookupFields.Text) 
                                ==     
                                DialogResult.No)
                            {
                                // Declining keeps the old layout and leaves NeedsRebuildingLayout
                                // set, so the question comes back the next time the page is
                                // checked.
                                map.UpdateParameterization(DesignerContext,null);
                                return base.CanMoveNext;
                            }     
                        }
                                  
                        map.Layout = (editorControl as SqlStatementMapEditorControl).GetOutputLayout();
                        map.NeedsRebuildingLayout = false;
                    };
                }
                catch (Exception ex)
                {
                    InfoBox.ShowError(ex);
                    ((DataflowItemDataSqlStatementMap2)ItemData).Layout = null;
                    return false;
                }

                return base.CanMoveNext;
            }
        }
    }

}
