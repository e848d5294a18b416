/*
 * Time series plots properties page, hosted in a TimeSeriesPlotsEditorControlWPF, where moves in
 * both directions need the base page and the editor to agree.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using System;
using System.Windows;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "TreeLayoutPage",
            Title = "Properties",
            Tooltip = "Properties")]
    public class WizardPageTimeSeriesPlotsPropertiesWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(TimeSeriesPlotsEditorControlWPF);


        /// <summary>
        /// The editor checks run only when the base check passes, and the cast throws if the editor
        /// is of another type.
        /// </summary>
        public override bool CanMoveNext =>
            base.CanMoveNext && ((TimeSeriesPlotsEditorControlWPF)editorControl).CanMoveNext();

        public override bool CanMoveBack =>
            base.CanMoveBack && ((TimeSeriesPlotsEditorControlWPF)editorControl).CanMoveBack();
    }
}
