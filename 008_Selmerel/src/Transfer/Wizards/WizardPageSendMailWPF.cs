/*
 * Wizard page for send-mail settings with a fixed size and top-left alignment. On each advance
 * check it serialises the editor's action to XML and stores it as a recently used entry under the
 * editor's tag. It then defers to the base validation.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;
using System.Windows;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Wizard class for defining settings to SendMail
/// </summary>
[PageProperties(ImageName = "MapPage", Title = "Send Mail Properties", Tooltip = "Send Mail Properties")]
public class WizardPageSendMailWPF : WizardPageFlowBaseWPF
{
    public WizardPageSendMailWPF()
    {
        Width = 700;
        Height = 600;
        MinWidth = 700;
        MinHeight = 600;
        HorizontalAlignment = HorizontalAlignment.Left;
        VerticalAlignment = VerticalAlignment.Top;
    }
    
    protected override Type EditorControlType => typeof(SendMailControlWPF);

    public override bool CanMoveNext
    {
        get
        {
            // The entry is recorded on every check, including checks that the base validation then
            // rejects.
            var xml = XmlConverter.ClassObjectToXml((editorControl as SendMailControlWPF).Action, 
                (Type)null);
            
            JaldaLinContext.Client.UserContext.AddMruInstance((editorControl as SendMailControlWPF).MruTagName, xml, string.Empty);
            return base.CanMoveNext;
        }
    }
}
