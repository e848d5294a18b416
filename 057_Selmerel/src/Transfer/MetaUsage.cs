/*
 * Flags enum where Both equals Inbound|Outbound (3), and Query, Request and Response are 16, 32
 * and 64, so Inbound|Query is 17.
 */
using System;

namespace Selmerel.Transfer
{
    [Flags]
    public enum MetaUsage
    {
        None = 0,
        Inbound = 1,
        Outbound = 2,
        Both = 3,
        Query = 16,
        Request = 32,
        Response = 64
    }
}
