/*
 * Buffers up to a maximum number of data objects in an array and offers two ways to consume them.
 * Next and HasNext step through the items, wrapping each one in a DynamicDataObject. The Format
 * methods hand the buffered array to LlmDataFormatter all at once. Disposing drops the enumerator,
 * so afterwards HasNext is false and Next returns null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent
{
    public class AiDataResult : DisposableBase
    {
        private readonly IDataObject[] collection;
        private IEnumerator enumerator;
        private readonly int _maxCount;
        private int count; // Tracks the number of items enumerated.
        public AiDataResult(IEnumerable<IDataObject> collection, int maxCount)
        {
            // A maxCount of zero or less means unlimited: -1 becomes int.MaxValue, so Take keeps
            // every item, while 3 keeps only the first three.
            _maxCount = maxCount <= 0 ? int.MaxValue : maxCount;
            this.collection = collection.Take(_maxCount).ToArray();

            enumerator = this.collection.GetEnumerator();
        }

        public IEnumerator Enumerator => enumerator;

        private bool IsDone => enumerator == null;

        /// <summary>
        /// Next returns null both at the end and for a null item, so use HasNext to tell these
        /// apart. Reaching the end sets the enumerator to null, which keeps HasNext false from then
        /// on. Each non-null item must be a CDataObject for the cast to succeed.
        /// </summary>
        public DynamicDataObject Next
        {
            get
            {
                if (!HasNext)
                {
                    return null;
                }

                if (enumerator == null)
                {
                    return null;
                }
                
                if (!enumerator.MoveNext())
                {
                    enumerator = null;
                    return null;
                }

                count++; // Increase count when a new item is enumerated.

                if (enumerator.Current != null)
                    return new DynamicDataObject((CDataObject)enumerator.Current);

                return null;
            }
        }

        /// <summary>
        /// The array already holds no more than _maxCount items, so the count check rarely ends
        /// iteration first. With two buffered items and no limit, HasNext is still true after two
        /// Next calls, and only the third call finds the end and returns null.
        /// </summary>
        public bool HasNext => !IsDone && (count < _maxCount); // Check both enumeration status and count.

        public string FormatAuto()
        {
            return LlmDataFormatter.FormatCollection(collection.Take(_maxCount));
        }

        public string FormatAsTable(string columnSeparator = "|")
        {
            return LlmDataFormatter.FormatTabularCollection(collection);
        }

        public string FormatAsJson()
        {
            return LlmDataFormatter.FormatJsonCollection(collection);
        }

        public string FormatAsYaml(string columnSeparator = ",")
        {
            return LlmDataFormatter.FormatYamlCollection(collection);
        }

        public string FormatAsMarkdown(string columnSeparator = "|")
        {
            return LlmDataFormatter.FormatMarkdownCollection(collection);
        }

        public string FormatSemantic()
        {
            return LlmDataFormatter.FormatCollection(collection);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                enumerator = null;
            }

            base.Dispose(disposing);
        }
    }
}
