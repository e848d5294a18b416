/*
 * Wizard page for a data model query layout that, after base validation, requires a selected data
 * model and a base object name.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;


namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "TreeLayoutPage", Title = "Data Model Query Layout", Tooltip = "Data Model Query Layout")]
    public class WizardPageLayoutQuerySourceWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(DataModelLayoutQuerySourceEditorControlWPF);

        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                    return false;

                var control = editorControl as DataModelLayoutQuerySourceEditorControlWPF;

                // A missing data model blocks the page without a message, unlike a missing object
                // name below, which tells the user why.
                if (control.DataModelLayout.DataModel == null)
                {
                    return false;
                }

                // A null or empty object name counts as missing, but a name of only spaces passes
                // this test.
                if (string.IsNullOrEmpty(control.DataModelLayout.BaseObjectName))
                {
                    InfoBoxWPF.Show(Messages.SourceObjectMustBeSpecified.Text);
                    return false;
                }

                return true;
            }
        }
    }
}
