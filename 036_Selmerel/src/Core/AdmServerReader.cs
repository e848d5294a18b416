/*
 * Serializable reader state linked to a connection by Guid, tracking the last read count and
 * end-of-data.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class AdmServerReader : AdmServerObject
    {

        public Guid ConnectionId { get; set; }
        public int LastReadCount { get; set; }

        public bool IsEof { get; set; }
    }
}
