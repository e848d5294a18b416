/*
 * A Flags enum: Both is 3, that is End (1) | Start (2).
 */
using System;

namespace Selmerel.Core;

[Flags]
public enum JobNotificationTime
{
    End = 1,
    Start = 2,
    Both = 3,
}
