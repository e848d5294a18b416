using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using System;
using System.Windows;
using Selmerel.DataModel;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// A subclass of WizardPageFlow for the RestInputLayoutEditor control
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Web Service Input", Tooltip = "Web Service Input Layout")]
    public class WizardPageRestInputLayoutWPF : WizardPageFlowBaseWPF
    {
        /// <summary>
        /// Gets the type of the editor control.
        /// </summary>
        /// <value>
        /// The type of the editor control.
        /// </value>
        protected override Type EditorControlType
        {
            // The base page builds this editor type when the page is shown.
            get { return typeof(RestInputLayoutEditorWPF); }
        }
    }
}
