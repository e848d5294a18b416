/*
 * Sets up the FTP list source with one FTP list page; its Name "FtpList" differs from its
 * descriptor key GetFtpList.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceFtpFileSystem : DataflowTemplateSource
    {
        public DataflowTemplateSourceFtpFileSystem()
        {
            Name = "FtpList";
            Descriptor = Localizable.FlowTemplates.GetFtpList;
            Image = IconManager.GetImage("FTP");
        }

        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof(WizardPageDataflowFtpListWPF),
            };
        }
    }
}
