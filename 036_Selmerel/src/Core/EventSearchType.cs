/*
 * Flags choosing searched fields; EventName|StackTrace equals 3, searching both.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Core;

[Flags]
public enum EventSearchType
{
    None = 0,
    EventName =1 << 0,
    StackTrace= 1 <<1,
}
