using Selmerel.Query;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Delegate for a filter element value changed event handled
    /// </summary>
    /// <param name="sender"></param>
    public delegate void FilterElementValueChanged(object sender);

    /// <summary>
    /// delegate definition for filter event
    /// </summary>
    /// <param name="e"></param>
    public delegate void FilterEventHandler(FilterEventArgs e);

    /// <summary>
    /// Interface for a filter element control for its value change.
    /// </summary>
    internal interface IFilterElementControl
    {
        /// <summary>
        /// The filter element the control edits; handlers read it after a change is raised.
        /// </summary>
        FilterElement FilterElement { get; set; }

        /// <summary>
        /// Raised with the control as sender, so handlers cast the sender back to reach its
        /// FilterElement.
        /// </summary>
        event FilterElementValueChanged FilterElementValueChanged;
    }
}
