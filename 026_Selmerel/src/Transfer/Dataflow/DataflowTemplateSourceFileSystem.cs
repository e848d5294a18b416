/*
 * Sets up the file system source, which has a single file system source page and no layout editor
 * page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceFileSystem : DataflowTemplateSource
    {
        public DataflowTemplateSourceFileSystem()
        {
            Name = "FileSystem";
            Descriptor = Localizable.FlowTemplates.FileSystem;
            Image = IconManager.GetImage("fileSystem");
        }

        public override System.Type[] GetEditorPages()
    	{
    	    return new[]
    	    {
                typeof(WizardPageFileSystemSourceWPF)
    	    };
    	}
    }
}
