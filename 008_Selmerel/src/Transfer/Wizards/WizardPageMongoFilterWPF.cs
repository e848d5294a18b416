/*
 * Wizard page hosting the MongoDB filter editor, with no logic beyond the base page.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MongoDb", Title = "MongoDb Filter", Tooltip = "Pick MongoDb Filter")]
    public class WizardPageMongoFilterWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(MongoFilterEditorControlWPF);
    }
}
