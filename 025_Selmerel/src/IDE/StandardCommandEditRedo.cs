/*
 * Redo command bound to Ctrl+Y; Perform passes CommandCount to the document's Redo, and Enabled
 * also needs CanRedo.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard StandardCommandEditRedo command.
/// </summary>
public class StandardCommandEditRedo : CommandEditUndoRedoBase
{
    /// <summary>
    /// Activator.CreateInstance ignores optional parameters, so this constructor supplies the
    /// default count of 1, meaning one step is redone.
    /// </summary>
    public StandardCommandEditRedo() : this(1)
    {
    }

    public StandardCommandEditRedo(int commandCount = 1)
    {
        Name = "Redo";
        Descriptor = Localizable.Commands.CommandEditRedo;
        MenuImage = ToolbarImage = GetImage(Localizable.Images.Redo16);
        CommandCount = commandCount;
        ShortcutKeys.Add(AKeys.Control | AKeys.Y);
    }

    public override bool Enabled => base.Enabled && Document.CanRedo;

    protected override void Perform()
    {
        Document.Redo(CommandCount);
    }
}
