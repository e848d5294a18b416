/*
 * Serializable adapter settings: for each of delete, insert, select and update, an optional
 * command Guid and a list of command actions, plus an update batch size.
 */
namespace Selmerel.Core
{
    [Serializable]
    public class AgentAdapterProperties
    {
        public CommandActionList DeleteActions;
        public Guid? DeleteCommand;

        public CommandActionList InsertActions;
        public Guid? InsertCommand;

        public CommandActionList SelectActions;
        public Guid? SelectCommand;

        public CommandActionList UpdateActions;
        public int UpdateBatchSize;
        public Guid? UpdateCommand;
    }
}
