namespace Selmerel.Transfer.Dataflow
{
    using System;

    /// <summary>
    /// Specifies the event argument to be passed to an event when the data pipeline is aborted using an AbortDataflow transformation.
    /// </summary>
    public class AbortEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the name of the AbortDataflow item name used to abort the data pipeline.
        /// </summary>
        public string ActionName { get; set; }

        /// <summary>
        /// Gets or sets the error message to be passed to the event while the data pipeline is aborted.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
