using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Requests;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.GenericOptions;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.SAP;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Source_and_Destination.Xml;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Xml;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Interfaces;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Actions.Controls.Dynamics365Business;
using Selmerel.DataTransfer.Wizards;
using Selmerel.DataTransfer.Wizards.Wizard_Pages.AdvancedOptions;
using Selmerel.DataTransfer.Wizards.Wizard_Pages.Configuration;
using Selmerel.DataTransfer.Wizards.Wizard_Pages.Transformation;
using Selmerel.FlowControl.DataContracts;
using Selmerel.FlowControl.DataContracts.WizardPages;
using Selmerel.Localization;
using Selmerel.Notifications.Core.Infrastructure.Entities;
using Selmerel.NoSql;
using Selmerel.Persistence;
using Selmerel.Resources;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using Selmerel.Transfer.Wizards.Wizard_Pages;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Commands.Extension;
using QuaneniaSoftware.Windows.Input;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.Extensions;
using Selmerel.WindowsControls.WPF;
using Selmerel.WindowsControls.WPF.Commands;
using Selmerel.WindowsControls.WPF.Extensions;
using Selmerel.WindowsControls.WPF.LayoutBuilder.Entities;
using Selmerel.WindowsControls.WPF.TextEditors;
using Selmerel.WindowsControls.WPF.TreeControl;
using Selmerel.WindowsControls.WPF.UserWizard;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Text splitter page; it adds no checks beyond the base page.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Text Splitter", Tooltip = "Text Splitter")]
    public class WizardPageTextSplitter : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType
        {
            get { return typeof(TextSplitterControlWPF); }
        }
    }
}
