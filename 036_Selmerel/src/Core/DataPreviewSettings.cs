/*
 * Serializable options for a data preview run: the action, preview type, record cap, message-only
 * filtering, and profile and preview-cache switches.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class DataPreviewSettings
    {
        public string ActionName { get; set; }
        public DataPreviewType PreviewType { get; set; }
        public bool RecordsWithMessagesOnly { get; set; }
        public int MaxRecordsToProcess { get; set; }
        public bool IsProfile { get; set; }
        public bool LoadSourceFromPreviewCache { get; set; }
        /// <summary>
        /// Defaults to no statistical test.
        /// </summary>
        public StatisticalTestMode StatisticalTest { get; set; } = StatisticalTestMode.None;
    }
}
