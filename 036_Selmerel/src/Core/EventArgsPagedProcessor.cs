/*
 * Event data carrying one record and a flag for the last page.
 */
using System;

namespace Selmerel.Core
{
    public class EventArgsPagedProcessor : EventArgs
    {
        public IDataObject Record;
        public bool IsLastPage;
    }
}
