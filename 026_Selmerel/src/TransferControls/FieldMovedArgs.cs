using System;
using Selmerel.Core;
using Selmerel.TransferFlowUI;


namespace Selmerel.TransferControls
{
    /// <summary>
    /// Carries a field's container with its index before and after a move; both refer to the same
    /// container.
    /// </summary>
    internal class FieldMovedArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the container of the moved field.
        /// </summary>
        public ObjectPath Container;

        /// <summary>
        /// Gets or sets the index of the field after it moves.
        /// </summary>
        public int Index;

        /// <summary>
        /// Gets or sets the index of the field before it is moved.
        /// </summary>
        public int IndexBefore;
    }
}
