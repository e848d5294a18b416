/*
 * Event data carrying the affected process as an untyped object.
 */
using System;

namespace Selmerel.Core
{
    public class JobStatusEventArgs : EventArgs
    {
        public object Process { get; set; }
    }
}
