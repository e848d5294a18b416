using Infragistics.Documents.Excel.ConditionalFormatting;

namespace Infragistics.Documents.Excel.Serialization.BIFF8
{
	/// <summary>
	/// Stores a condition and its calculated priority.
	/// </summary>
    internal class ConditionPriority
    {
		/// <summary>
		/// Condition
		/// </summary>
        public ConditionBase Condition { get; set; }
		/// <summary>
		/// Priority
		/// </summary>
        public int Priority { get; set; }
    }
}
