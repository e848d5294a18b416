namespace JaldaLin
{
    /// <summary>
    /// Display formatters for NumericEntryControl: each gets the value and whether labels are
    /// formatted, and returns the entry text.
    /// </summary>
    public static class Formatters
    {
        /// <summary>
        /// 0 means without end (e.g. a layer that loops for ever) and shows as ∞; other values show
        /// as the plain number.
        /// </summary>
        public static string InfinityFormatter(int value, bool formatLabels)
        {
            return value == 0 ? "∞" : value.ToString();
        }
    }
}
