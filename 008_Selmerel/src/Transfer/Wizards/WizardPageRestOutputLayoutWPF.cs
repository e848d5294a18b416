using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using System;
using System.Windows;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// A subclass of WizardPageFlow for the RestOutputLayoutEditor control
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Web Service Output", Tooltip = "Web Service Output Layout")]
    public class WizardPageRestOutputLayoutWPF : WizardPageFlowBaseWPF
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
            get { return typeof(RestOutputLayoutEditorWPF); }
        }
    }
}
