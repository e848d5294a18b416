/*
 * Wizard page that hosts the FTP list properties editor. All navigation rules come from the base
 * flow page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Controls;
using Selmerel.DataTransfer;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "Ftp16", Title = "FTP List", Tooltip = "FTP List Properties")]
    public class WizardPageDataflowFtpListWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(FtpListControlWPF);
    }
}
