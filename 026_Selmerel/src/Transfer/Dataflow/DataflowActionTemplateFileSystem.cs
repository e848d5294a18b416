/*
 * Registers the file system action template, whose editor is a single file system action page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;

namespace Selmerel.Transfer.Dataflow;

public class DataflowActionTemplateFileSystem : DataflowTemplateMap
{
    /// <summary>
    /// No image is assigned here, so whatever DataflowTemplateMap sets, if anything, is kept.
    /// </summary>
    public DataflowActionTemplateFileSystem()
    {
        Name = "DfFileSystemAction";
        Descriptor = Localizable.FlowTemplates.DfFileSystemAction;
    }

    public override Type[] GetEditorPages()
    {
        return new[] { typeof(WizardPageFileSystemActionWPF) };
    }
}
