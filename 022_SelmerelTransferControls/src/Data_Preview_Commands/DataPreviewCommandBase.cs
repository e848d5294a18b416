using Selmerel.IDE.WPF;
using System;
using Selmerel.IDE;

namespace Selmerel.TransferControls.Data_Preview_Commands
{
    /// <summary>
    /// PreviewControl is looked up again on every access; the cast throws if the "DataPreview"
    /// window holds another control type and yields null if none exists.
    /// </summary>
    public class DataPreviewCommandBase : CommandBaseWPF
    {
        /// <summary>
        /// Get the Control where the Event/Action Took Place!
        /// </summary>
        protected DataPreviewTabControlWPF PreviewControl =>
            (DataPreviewTabControlWPF) IdeManager.Instance.GetDockableWindowInnerControl("DataPreview");
    }
}
