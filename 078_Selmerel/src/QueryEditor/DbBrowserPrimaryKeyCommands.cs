using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the primary key commands.
	/// </summary>
    internal class DbBrowserPrimaryKeyCommands
    {
        /// <summary>
        /// Defines the primary key base command.
        /// </summary>
        private abstract class DbBrowserPrimaryKeyCommandBase : DbBrowserCommandBase
        {

            /// <summary>
            /// Gets a value indicating whether the popup menu command is
            /// enabled in the database browser.
            /// </summary>
            public override bool PopupEnabled => 
                DbInfo.DataProvider != DataProviderType.File && DbInfo.GetProvider().SupportsDdl;

            /// <summary>
            /// Performs the primary key command.
            /// </summary>
            protected override void Perform()
            {
                Table table;

                // Nothing happens when the selected node maps to no table.
                table = TableForSelectedNode;
                if (table == null)
                    return;

                PerformPrimaryKeyCommand(table);
            }

            /// <summary>
            /// Performs the specified primary key command.
            /// </summary>
            /// <param name="table">An instance of a <see cref="Table"/> object.</param>
            protected abstract void PerformPrimaryKeyCommand(Table table);
        }
        /// <summary>
        /// Defines the primary key drop command.
        /// </summary>
        private class QueryEditorCommandPrimaryKeyDrop : DbBrowserPrimaryKeyCommandBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="QueryEditorCommandPrimaryKeyDrop"/> class.
            /// </summary>
            public QueryEditorCommandPrimaryKeyDrop()
            {
                Name = "DropPrimaryKey";
                Descriptor	= Localizable.Commands.QueryEditorCommandPrimaryKeyDrop;
            }

            /// <summary>
            /// Drops the specified primary key.
            /// </summary>
            /// <param name="table">An instance of a <see cref="Table"/> object.</param>
            protected override void PerformPrimaryKeyCommand(Table table)
            {
                // A null or empty script means the provider has nothing to drop, and the method
                // returns without running anything or telling the user.
                var script			= DbInfo.GetProvider().GetDropPrimaryKeyScript(table);
                if (string.IsNullOrEmpty(script))
                    return;
             
                try
                {
                    // Executes at once, with no confirmation prompt, unlike truncate.
                    DbInfo.GetProvider().ExecuteNonQuery(script, DbInfo);
                    // Refreshes only after a successful drop, so that the tree no longer shows the
                    // key.
                    DbBrowserControlTree?.RefreshSelectedTable();
                }
                catch (DbProviderException ex)
                {
                    // Only DbProviderException is caught here; other exceptions propagate.
                    InfoBoxInvoker.ShowError(Form, ex);
                }
            }
        }
        /// <summary>
        /// Defines the primary key script command.
        /// </summary>
        private class QueryEditorCommandPrimaryKeyScriptCreate : DbBrowserCommandScriptBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="QueryEditorCommandPrimaryKeyScriptCreate"/> class.
            /// </summary>
            public QueryEditorCommandPrimaryKeyScriptCreate()
            {
                Name = "ScriptPrimaryKeyCreate";
                Descriptor	= Localizable.Commands.QueryEditorCommandPrimaryKeyScriptCreate;
            }

            /// <summary>
            /// Gets the script contained in this command.
            /// </summary>
            /// <returns>A <see cref="String"/> object containing the script.</returns>
            public override string GetScript()
            {
                var table = TableForSelectedNode;
                // Returns null rather than an empty string when no table is selected; the base
                // Perform treats both the same.
                return table == null ? null : DbInfo.GetProvider().GetCreatePrimaryKeyScript(table);
            }
        }
        /// <summary>
        /// Defines a primary key drop script command.
        /// </summary>
        private class QueryEditorCommandPrimaryKeyScriptDrop : DbBrowserCommandScriptBase
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="QueryEditorCommandPrimaryKeyScriptDrop"/> class.
            /// </summary>
            public QueryEditorCommandPrimaryKeyScriptDrop()
            {
                Name = "ScriptPrimaryKeyDrop";
                Descriptor	= Localizable.Commands.QueryEditorCommandPrimaryKeyScriptDrop;
            }

            /// <summary>
            /// Gets the script contained in this command.
            /// </summary>
            /// <returns>A <see cref="String"/> object containing the script.</returns>
            public override string GetScript()
            {
                var table = TableForSelectedNode;
                // Returns null when no table is selected, which makes Perform return without doing
                // anything.
                return table == null ? null : DbInfo.GetProvider().GetDropPrimaryKeyScript(table);
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="DbBrowserPrimaryKeyCommands"/> class.
        /// </summary>
        public DbBrowserPrimaryKeyCommands()
        {
        }
    }
}
