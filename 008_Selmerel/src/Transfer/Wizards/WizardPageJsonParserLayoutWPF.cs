/*
 * JSON layout page. It exposes its editor's commands to the wizard bar and forwards the current
 * item to the editor when the action changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "", Title = "Json Layout", Tooltip = "Json Layout")]
    public class WizardPageJsonParserLayoutWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(JsonParserLayoutWPF);

        public override List<ISelmerelBarCommandLink> GetPageCommands()
        {
           // Returns an empty list, never null, when the editor has not been created or is of
           // another type.
           if (editorControl == null || !(editorControl is JsonParserLayoutWPF))
            {
                return new List<ISelmerelBarCommandLink>();
            }
            return JsonLayoutEditor.GetJsonPageCommands();
        }

        /// <summary>
        /// Null unless editorControl is a JsonParserLayoutWPF.
        /// </summary>
        private JsonParserLayoutWPF JsonLayoutEditor => editorControl as JsonParserLayoutWPF;

        protected override void OnActionChanged()
        {
            // Action receives ItemData untyped before ActionChanged gets the typed item. That item
            // is null when ItemData is not a DataflowItemDataJsonParser.
            JsonLayoutEditor.Action = ItemData;
            var item = ItemData as DataflowItemDataJsonParser;
            JsonLayoutEditor.ActionChanged(item);
        }
    }
}
