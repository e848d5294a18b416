/*
 * Declares the wizard page for document metadata transformation properties, with
 * PageDocumentMetadataWPF as its editor; navigation checks and page commands are all inherited
 * from WizardPageFlowBaseWPF.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Document Metadata Transformation Properties", Tooltip = "Document Metadata  Transformation Properties")]
    public class WizardPageDocumentMetadataWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(PageDocumentMetadataWPF);
    }
}
