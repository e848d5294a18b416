/*
 * Contract for a data view engine: it sets the view type, exposes a caption, trace items and total
 * duration, returns view data as an AObject or a string, reports progress and takes a stop-request
 * flag.
 */
using System;
using Selmerel.Core;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer.UiSupport
{
    public interface IDataViewEngine
    {
        DataViewEngineBase.DataViewType CurrentViewType { get; set; }
        bool StopRequested { get; set; }
        string Caption { get; }
        TraceItemList TraceItems { get; }
        string TotalDuration { get; }
        void Clear();
        AObject GetViewData();
        string GetVisualizeViewData();
        event EventHandler<ProgressEventArgs> Progress;
    }
}
