/*
 * Holds a stats model for subclasses and passes records through unchanged by default, with
 * ReleaseRecord reporting the CanReleaseRecord flag, which starts true. MoveToStart rewrites a
 * record's values so that one column moves forward.
 */
using System.Linq;
using Selmerel.Transfer;
using Selmerel.Core;

namespace Selmerel.DataTransfer.Dataflow
{
    internal class StatsHelperProcessor
    {
        protected readonly DataflowItemDataMultiGroupTransformation StatsModel;
        protected bool CanReleaseRecord { get; set; } = true;

        public StatsHelperProcessor(DataflowItemDataMultiGroupTransformation statsModel)
        {
            StatsModel = statsModel;
        }

        public virtual RecordObject Process(RecordObject processed)
        {
            return processed;
        }

        public bool ReleaseRecord()
        {
            return CanReleaseRecord;
        }

        /// <summary>
        /// Keeps the first skipFirst values, puts obj[index] next, then appends the other non-null
        /// values in order, leaving trailing slots null. Example: [a, null, c, d] with index 3 and
        /// skipFirst 0 gives [d, a, c, null].
        /// </summary>
        public void MoveToStart(RecordObject record, object[] obj, int index, int skipFirst = 0)
        {
            obj = obj ?? record.GetValues().ToArray();

            var array = new object[obj.Length];

            for (var j = 0; j < skipFirst; j++)
                array[j] = obj[j];

            array[skipFirst] = obj[index];

            int indexToCheck = skipFirst, count = skipFirst + 1;

            while (indexToCheck < obj.Length)
            {
                if (indexToCheck != index && obj[indexToCheck] != null)
                    array[count] = obj[indexToCheck];
                else
                    count--;

                indexToCheck++;
                count++;
            }

            record.SetValues(array);
        }
    }
}
