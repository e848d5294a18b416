/*
 * Hosts the REST parameters editor and pushes its edits into the item data whenever the user
 * navigates in either direction, once the base checks pass; a false result from UpdateItemData
 * blocks that move.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "", Title = "Parameters", Tooltip = "Parameters Properties")]
    public class WizardPageRestParametersWPF: WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(RestParametersEditorWPF);

        private RestParametersEditorWPF RestParametersEditor => editorControl as RestParametersEditorWPF;

        public override bool CanMoveBack => base.CanMoveBack && RestParametersEditor.UpdateItemData();


        public override bool CanMoveNext => base.CanMoveNext && RestParametersEditor.UpdateItemData();

        public override List<ISelmerelBarCommandLink> GetPageCommands()
        {
            // Returns an empty list when the editor is absent or returns null.
            return RestParametersEditor?.GetPageCommands() ?? new List<ISelmerelBarCommandLink>();
        }
    }
}
