/*
 * Wizard page that hosts the XML layout tree editor. It keeps the inherited forward check and adds
 * no bar commands.
 */
using System;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using System.Collections.Generic;

using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Xml;
using Selmerel.Core;
using Selmerel.DataContracts.Interfaces;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "TreeLayoutPage", Title = "XML Layout", Tooltip = "XML Layout Tree")]
    public class WizardPageLayoutXmlWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType
        {
            get { return typeof(XmlLayoutEditorWPF); }
        }

        /// <summary>
        /// Returns a new empty list on each call, so this page contributes no command links.
        /// </summary>
        public override List<ISelmerelBarCommandLink> GetPageCommands()
        {
            return new List<ISelmerelBarCommandLink>();
        }
    }
}
