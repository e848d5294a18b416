/*
 * Plain settable state: primary key names, the maximum times of the last and current runs, and a
 * flag named RevertCdcUpdate.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class CdcInfo
    {
        public string[] PrimaryKeys { get; set; }

        public DateTime LastRunMaxTime { get; set; }

        public DateTime CurrentRunMaxTime { get; set; }

        public bool RevertCdcUpdate { get; set; }
    }
}
