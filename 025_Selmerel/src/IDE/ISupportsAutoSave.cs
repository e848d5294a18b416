using Selmerel.Core;

namespace Selmerel.IDE
{
    /// <summary>
    /// This interface is to be used by a document window content control that supports auto save.
    /// </summary>
    public interface ISupportsAutoSave
    {
        /// <summary>
        /// Returns wether the instance has been modified since the last save event.
        /// </summary>

        bool IsDirty { get; }

        /// <summary>
        /// Returns the full contextual information for the file currently open for this document.
        /// </summary>
        IFileContext Context { get; }

        /// <summary>
        /// Tells the instance to auto save to the target file.
        /// </summary>
        bool AutoSave(string targetFile);

        /// <summary>
        /// Tells the instance to load the specified auto save file.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        bool LoadAutoSaved(AutoSaveFileInfo info);


    }
}
