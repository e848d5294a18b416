namespace Selmerel.Transfer
{
    /// <summary>
    /// The standard commands, except that a new table is dropped with the Teradata drop command.
    /// </summary>
    internal class CommandSetTeradata : CommandSetBase
    {
        public CommandSetTeradata(DbWriterBase writer, DbWriteStrategyBase writeStrategy, DbLayout layout)
            : base(writer, writeStrategy, layout)
        {
        }

        protected override void CreateDropAndCreateCommands()
        {
            base.CreateDropAndCreateCommands();

            if (Options.CreateNewTable)
            {
                Drop = new DbWriterCommandDropTeradata(this);
            }
        }
    }
}
