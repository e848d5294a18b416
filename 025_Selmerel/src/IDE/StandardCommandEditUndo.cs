/*
 * Undo command bound to Ctrl+Z; Perform passes CommandCount to the document's Undo, and Enabled
 * also needs CanUndo.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard StandardCommandEditUndo command.
/// </summary>
public class StandardCommandEditUndo : CommandEditUndoRedoBase
{
    /// <summary>
    /// Activator.CreateInstance ignores optional parameters, so this constructor gives the default
    /// count of 1, meaning one step is undone.
    /// </summary>
    public StandardCommandEditUndo() : this(1)
    {
    }

    public StandardCommandEditUndo(int commandCount = 1)
    {
        Name = "Undo";
        Descriptor = Localizable.Commands.CommandEditUndo;
        MenuImage = ToolbarImage = GetImage(Localizable.Images.Undo16);
        CommandCount = commandCount;
        ShortcutKeys.Add(AKeys.Control | AKeys.Z);
    }

    public override bool Enabled => base.Enabled && Document.CanUndo;

    protected override void Perform()
    {
        Document.Undo(CommandCount);
    }
}
