/*
 * Plugin action properties page, hosted in a PluginActionParametersEditorWPF.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "Options16", 
        Title = "Plugin Action Properties", 
        Tooltip = "Plugin Action Properties")]
    public class WizardPagePluginActionParametersWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(PluginActionParametersEditorWPF);


        /// <summary>
        /// Each read first calls UpdateParameters on formsControl, cast to
        /// PluginActionParametersEditorWPF, and then returns the base result. The update therefore
        /// happens even when the move is refused, and the cast throws if formsControl is of another
        /// type.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                ((PluginActionParametersEditorWPF)formsControl).UpdateParameters();

                return base.CanMoveNext;
            }
        }
    }
}
