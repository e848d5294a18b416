using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The plain scope of a scoped processor: it keeps the processed rows in order and hands them
    /// back on Release. The rows stay after Release, so their messages can still be collected.
    /// </summary>
    public class ScopedProcessorContext : IScopedProcessContext
    {
        public List<IDataObject> Items { get; } = new List<IDataObject>();

        public void Process(IDataObject mapped, int mapGroup = 0, IRtDataflowTask task = null)
        {
            Items.Add(mapped);
        }

        public IEnumerable<IDataObject> Release(RtTransactionContext tc = null)
        {
            return Items;
        }

        /// <summary>
        /// The error messages of the kept rows.
        /// </summary>
        public IEnumerable<LogMessageInfo> GetErrorInfo()
        {
            return Items.OfType<IDataObjectWithMessages>()
                .Where(item => item.HasMessages)
                .SelectMany(item => item.Messages.Errors);
        }
    }
}
