/*
 * Collects one RecordObject per processed task, wrapping the task's Mapped data, and keeps them
 * until ClearReleased empties the list; subclasses use the protected list to change what is
 * returned or cleared.
 */
using System.Collections.Generic;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    public class ResponseBag
    {
        public int RecordCount => Records.Count;
        protected readonly List<RecordObject> Records = new List<RecordObject>();

        public void Process(IDataflowTask task)
        {
            Records.Add(new RecordObject(task.Mapped));
        }

        public virtual IEnumerable<RecordObject> GetRecords()
        {
            return Records;
        }

        public virtual void ClearReleased()
        {
            Records.Clear();
        }
    }
}
