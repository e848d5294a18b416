/*
 * Wizard page for the JSON source layout. On an item change it passes the item to its
 * JsonSourceLayoutWPF editor and tells the editor to refresh. CanMoveNext requires the base checks
 * plus a non-null layout on the item.
 */
using System;
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "", Title = "Json Source Layout", Tooltip = "Json Source Layout")]
    public class WizardPageJsonSourceLayoutWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType
        {
            get { return typeof (JsonSourceLayoutWPF); }
        }

        private JsonSourceLayoutWPF JsonLayoutEditor
        {
            get { return editorControl as JsonSourceLayoutWPF; }
        }

		public override List<ISelmerelBarCommandLink> GetPageCommands()
		{
			// Returns an empty command list instead of calling the editor when the editor control
			// is missing or of another type.
			if (editorControl is null || editorControl is not JsonSourceLayoutWPF layoutEditorControl)
				return new List<ISelmerelBarCommandLink>();

			return JsonLayoutEditor.GetJsonPageCommands();
		}

		public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                    return false;

                return IsLayoutOK();
            }
        }

        private bool IsLayoutOK()
        {
            return (ItemData as DataflowItemDataSourceJson).Layout != null;
        }

        protected override void OnActionChanged()
        {
            // The editor receives the item before its ActionChanged is raised, so it refreshes
            // from the new item.
            JsonLayoutEditor.Action = ItemData;
            JsonLayoutEditor.ActionChanged();
        }
    }
}
