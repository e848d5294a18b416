using Selmerel.Core;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Represents the actions that can be performed on a cloud file.
    /// </summary>
    public enum CloudFileActions
    {
        [EnumDescription("Copy")]
        Copy,
        [EnumDescription("Cut")]
        Cut,
        [EnumDescription("Paste")]
        Paste,
        [EnumDescription("Delete")]
        Delete
    }
}
