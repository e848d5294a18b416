/*
 * Wizard page for the JSON destination layout, built on WizardPageRestLayoutBaseWPF. It hands page
 * commands, cleanup and layout setup to its JsonDestinationLayoutWPF editor control.
 */
using System;
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "", Title = "Json Destination FilePath", Tooltip = "Json Destination FilePath")]
    public class WizardPageJsonDestinationLayoutWPF : WizardPageRestLayoutBaseWPF
    {
        protected override Type EditorControlType
        {
            get { return typeof(JsonDestinationLayoutWPF); }
        }

        private JsonDestinationLayoutWPF LayoutBuilderControl
        {
            get { return editorControl as JsonDestinationLayoutWPF; }
        }

        public override List<ISelmerelBarCommandLink> GetPageCommands()
        {
            return LayoutBuilderControl.GetJsonPageCommands();
        }

        public override void Clean()
        {
            base.Clean();
            // Base cleanup runs before the editor control's own Clean.
            LayoutBuilderControl.Clean();
        }

        protected override void OnActionChanged()
        {
            // The editor control gets the item first, even when the item has no layout.
            // InitializeOutputLayout receives the item both as IHasLayout and as
            // DataflowItemDataDestinationJson, and the second is null for other item types.
            LayoutBuilderControl.Action = ItemData;
            var item = ItemData as DataflowItemDataDestinationJson;

            if (!(ItemData is IHasLayout currentData))
                return;

            LayoutBuilderControl.InitializeOutputLayout(currentData, item);
        }
    }
}
