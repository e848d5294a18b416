/*
 * Adds table info, pick and create-or-replace texts, a change event and a table-name finalize step
 * to the connection contract.
 */
using System;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public interface ITableInfoControl : IConnectionControl
    {
        /// <summary>
        ///  Gets or sets the table info
        /// </summary>
        TableInfo TableInfo { get; set; }

        string PickTableText { get; set; }

        string CreateReplaceTableText { get; set; }

        event EventHandler<EventArgs> TableInfoChanged;

        void FinalizeTableName();
    }
}
