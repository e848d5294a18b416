namespace Selmerel.Transfer;

/// <summary>
/// Names shared by the ATL flow builders.
/// </summary>
internal static class Constants
{
    /// <summary>
    /// Flow template names (see each item data's FlowTemplateName) and expression function names
    /// that ATL commands build on.
    /// </summary>
    internal static class AtlFunctions
    {
        public const string ApplyToAll = "ApplyToAll";
        public const string Concatenate = "Concatenate";
        public const string DataQualityRule = "DataQualityRule";
        public const string Distinct = "Distinct";
        public const string Expression = "Expression";
        public const string Filter = "Filter";
        public const string Passthru = "Passthru";
    }
}
