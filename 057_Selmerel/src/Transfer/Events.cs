/*
 * Defines the undo transaction base and the plain records that describe document changes: before
 * and after node bounds under a name, and an old and new name for a rename.
 */
namespace Selmerel.Transfer
{
	using System;
	using System.Reflection.Emit;
	using Selmerel.Core;
	using Selmerel.Localization;

	using MetaElement = System.Object;

	/// <summary>
	/// Base for undoable document changes. Each instance gets a fresh Guid when it is built, and
	/// subclasses supply the undo toggle and the text that describes the change.
	/// </summary>
	public abstract class DocumentTransactionBase
	{
	    #region Constructors

	    protected DocumentTransactionBase()
	    {
	        // A new Guid per construction keeps the transactions apart even when their
	        // descriptions are the same.
	        UniqueId = Guid.NewGuid();
	    }

	    #endregion

	    #region Methods

	    /// <summary>
	    /// Subclasses switch the change between its applied and undone state.
	    /// </summary>
	    public abstract void ToggleForUndo();

	    public abstract string BuildText();

	    #endregion

	    #region Properties

	    public string Description { get; set; }

	    public Guid UniqueId { get; set; }

        #endregion
    }

    /// <summary>
    /// Holds the node bounds before and after a change, keyed by the name of the node.
    /// </summary>
    public class Bounds
    {
        #region Fields

        public NodeBounds AfterChange;

        public NodeBounds BeforeChange;

        public string Name;

        #endregion

        #region Constructors

        public Bounds()
        {
        }

        public Bounds(string name, NodeBounds before, NodeBounds after)
        {
            Name = name;
            BeforeChange = before;
            AfterChange = after;
        }
        #endregion
    }

	public class RenameInfo
	{
		#region Fields

		public string NewName;

		public string OldName;

		#endregion
		public RenameInfo()
        {
		}

		public RenameInfo(string oldName, string newName)
		{
			OldName = oldName;
			NewName = newName;
		}
	}

	/// <summary>
	/// Abstract document type built on ObservedDocument; the copy constructor passes the source
	/// document to the base.
	/// </summary>
	public abstract class WorkbenchDocument : ObservedDocument
    {
        #region Constructors

        protected WorkbenchDocument()
        {
        }

        protected WorkbenchDocument(ObservedDocument other) : base(other)
        {
        }
        #endregion
    }
}
