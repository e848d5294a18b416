/*
 * Wizard page for editing data quality rules: when the action changes, it builds a rules
 * interpreter from the current item and gives both the interpreter and the item's rule list to the
 * inherited validationRulesControl, so rule edits made in that control act on that list.
 */
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.TransferControls;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Data Quality Rules", ImageName = "Rules16", Tooltip = "Add or edit source data quality rules.")]
    public class WizardPageDataQualityRules:WizardPageValidationRulesBase
    {
        private DataflowItemDataRules CurrentInstance => ItemData as DataflowItemDataRules;

        protected override void OnActionChanged()
        {
            // Any item data that is not a DataflowItemDataWithLayout, including null, skips the
            // refresh.
            if (!(ItemData is DataflowItemDataWithLayout)) return;

            PopulateValidationRules();
        }

        public override List<BarCommandLink> GetPageCommands()
        {
            return base.GetPageCommands();
        }

        protected override void OnSettingChanged()
        {
        }

        protected override void PopulateValidationRules()
        {
            var interpreter = CurrentInstance.CreateInterpreter(DesignerContext, true);
            validationRulesControl.Interpreter = interpreter;
            validationRulesControl.RuleList = CurrentInstance.RulesList;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            validationRulesControl.Size = new Size(705, 372);
            AutoScaleDimensions = new SizeF(8F, 16F);
            Name = "WizardPageDataQualityRules";
            ResumeLayout(false);
        }
    }
}
