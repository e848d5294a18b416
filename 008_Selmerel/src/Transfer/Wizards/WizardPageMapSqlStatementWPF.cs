/*
 * SQL statement map page. It requires a statement before the user can move on. When the item flags
 * its layout for rebuilding, it either regenerates the output layout from the editor or, at the
 * user's choice, keeps the current fields and only refreshes parameterization. Any failure clears
 * the layout and blocks navigation.
 */
using System;
using System.Windows;
using System.Windows.Controls;


using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Sql Statement Map Properties", Tooltip = "Sql Statement Map Properties")]
    public class WizardPageMapSqlStatementWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(SqlStatementMapEditorControlWPF);

        public override bool CanMoveNext
        {
            get
            {
                // A null or empty statement stops here with a validation message, before any
                // layout work.
                if (string.IsNullOrEmpty((ItemData as DataflowItemDataSqlStatementMap2).SqlStatement))
                {
                    InfoBoxWPF.ShowValidation(Localizable.Messages.PleaseProvideAValidSqlStatement.Text);
                    return false;
                }

                try
                {
                    var data = (DataflowItemDataSqlStatementMap2)ItemData;
                    
                    // Without this flag set, the existing layout is used as is.
                    if (data.NeedsRebuildingLayout)
                    {
                        // The user is asked only when a non-empty layout already exists. With no
                        // layout or zero fields, the else branch rebuilds without asking.
                        if (data.Layout != null && data.Layout.Fields.Count != 0 && InfoBoxWPF.ShowYesNoWithCaption(Localizable.Messages.DoYouWantToRebuildYourLookupFieldsLayout.Text, Localizable.Messages.LookupFields.Text) == MessageBoxResult.No)
                        {
                            // Answering No keeps the fields and leaves NeedsRebuildingLayout true,
                            // so the same question comes back on the next attempt to move forward.
                            data.UpdateParameterization(DesignerContext);
                            
                        }
                        else
                        {
                            // The layout is replaced with the editor's output, and the flag is
                            // cleared so later navigation does not rebuild again.
                            data.Layout = ((SqlStatementMapEditorControlWPF)editorControl).GetOutputLayout();
                            data.NeedsRebuildingLayout = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the rebuild shows an error, sets the item's layout to
                    // null and keeps the user on the page.
                    InfoBoxWPF.ShowError(ex);
                    ((DataflowItemDataSqlStatementMap2)ItemData).Layout = null;
                    return false;
                }

                // The base page's rule is applied only after a successful check or rebuild.
                return base.CanMoveNext;
            }
        }
    }
}
