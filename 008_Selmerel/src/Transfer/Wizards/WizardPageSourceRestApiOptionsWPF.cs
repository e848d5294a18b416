using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using System;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using System.Windows;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// A subclass of WizardPageFlow for the RestRequestResponseOptions control
    /// </summary>
    [PageProperties(ImageName = "", Title = "Service Options", Tooltip = "Advanced Service Options")]
    public class WizardPageSourceRestApiOptionsWPF : WizardPageFlowBaseWPF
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
            get { return typeof(RestRequestResponseOptionsWPF); }
        }
    }
}
