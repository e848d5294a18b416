/*
 * Describes a control by identifier type and value, nested under an optional parent control's
 * description.
 */
namespace Selmerel.UIRegression.Localization
{
    [Serializable]
    public class ControlProperties
    {
        public ControlProperties? Parent { get; set; }
        public string? IdentifierType { get; set; }
        public string? Identifier { get; set; }
    }
}
