/*
 * Tracks a server resource and its reader info along with creation and last-use times and an
 * IdelTimeout span.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
    public class AtlServerResourceInfo
    {
        public DateTime CreatedOn { get; set; }

        public DateTime LastUsed { get; set; }

        public TimeSpan IdelTimeout { get; set; }

        public AtlServerObject ServerResource { get; set; }

        public AtlServerReaderInfo ReaderInfo { get; set; }
    }
}
