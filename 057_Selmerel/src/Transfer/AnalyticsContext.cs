/*
 * Serializable holder implementing IAnalyticsContext with settable flow item data, statistics
 * preview type and action name.
 */
using System;
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer
{
    [Serializable]
    public class AnalyticsContext : IAnalyticsContext
    {
        public IFlowItemData ItemData { get; set; }

        public StatsPreviewType PreviewType { get; set; }
        public string ActionName { get; set; }
    }
}
