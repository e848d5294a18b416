/*
 * Wizard page titled Text Splitter that shows TextSplitterControlWPF as its editor. It adds no
 * validation of its own, so the inherited CanMoveNext of WizardPageFlowBaseWPF alone decides
 * whether the user can move on.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Source_and_Destination.Xml;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Xml;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Interfaces;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.NoSql;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using Selmerel.Transfer.Wizards.Wizard_Pages;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using QuaneniaSoftware.Windows.Input;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Text Splitter", Tooltip = "Text Splitter")]
    public class WizardPageTextSplitter : WizardPageFlowBaseWPF
    {
        /// <summary>
        /// Names the editor control class. Other pages in this namespace cast editorControl to the
        /// type they return here, so the two must match.
        /// </summary>
        protected override Type EditorControlType
        {
            get { return typeof(TextSplitterControlWPF); }
        }
    }
}
