/*
 * Walks a CPDynamicCollection by position and fetches each item through GetAt only when Current is
 * read, checking the collection's Count on every call.
 */
using System;
using System.Collections;
using Selmerel.Core;

namespace Selmerel.Persistence
{
    [Serializable]
    public class CPDynamicEnumerator : IEnumerator
    {
        public CPDynamicEnumerator(CPDynamicCollection collection)
        {
            _Collection = collection;
        }

        public void Reset()
        {
            _CurrentIndex = -1;
        }

        public object Current
        {
            get
            {
                if (_CurrentIndex == -1 || _CurrentIndex >= _Collection.Count)
                {
                    throw new InvalidOperationException();
                }

                return _Collection.GetAt(_CurrentIndex);
            }
        }

        public bool MoveNext()
        {
            // Past the end the index still advances, so Current throws afterwards. With Count 0
            // the first call moves the index from -1 to 0 and returns false.
            if (_CurrentIndex < _Collection.Count - 1)
            {
                _CurrentIndex++;
                return true;
            }

            _CurrentIndex++;
            return false;
        }

        private readonly CPDynamicCollection _Collection;
        private int _CurrentIndex = -1;
    }
}
