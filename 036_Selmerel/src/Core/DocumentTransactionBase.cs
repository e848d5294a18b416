/*
 * Base for a document change passed to observers; each instance gets a fresh UniqueId, and
 * subclasses supply undo toggling and text.
 */
using System;

namespace Selmerel.Core
{
	public abstract class DocumentTransactionBase
	{
		protected DocumentTransactionBase()
        {
		}

		public Guid UniqueId { get; set; } = Guid.NewGuid();

		public string? Description { get; set; }

		public abstract void ToggleForUndo();

		public abstract string BuildText();
	}
}
