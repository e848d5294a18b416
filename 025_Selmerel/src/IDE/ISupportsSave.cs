using System;
using Selmerel.Core;

namespace Selmerel.IDE
{
    /// <summary>
    /// Defines the contract for a document that supports a save operation.
    /// </summary>
    public interface ISupportsSave
    {
        /// <summary>
        /// Gets whether the document window has something to save (can save). This property is evaluated 
        /// by the document window manager on selected document changed event.
        /// </summary>
        bool CanSave { get; }

        /// <summary>
        /// The full context currently bound to this document.
        /// </summary>
        IFileContext Context { get; }        

        /// <summary>
        /// Saves the active document. 
        /// </summary>
        bool Save();


        /// <summary>
        /// Event notifying the subscriber that the file is about to be saved.
        /// </summary>
        event EventHandler Saving;


        /// <summary>
        /// Saved is raised after a save finishes, pairing with Saving.
        /// </summary>
        event EventHandler Saved;
    }
}
