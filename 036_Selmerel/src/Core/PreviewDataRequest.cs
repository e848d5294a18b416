/*
 * Request pages of preview data for a process: StartIndex and MaxCount select the page,
 * ReturnMetaData asks for metadata, and UserInfo carries the user. PreviewVisualizeRequest has the
 * same fields except the preview queue name.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class PreviewDataRequest
    {
        public string PreviewQueueName { get; set; }
        public long ProcessId { get; set; }
        public int StartIndex { get; set; }
        public int MaxCount { get; set; }
        public bool ReturnMetaData { get; set; }
        public UserInfo UserInfo { get; set; }

        public PreviewDataRequest() { }
    }

    [Serializable]
    public class PreviewVisualizeRequest
    {
        public long ProcessId { get; set; }
        public int StartIndex { get; set; }
        public int MaxCount { get; set; }
        public bool ReturnMetaData { get; set; }
        public UserInfo UserInfo { get; set; }

        public PreviewVisualizeRequest() { }
    }

}
