/*
 * Supplies a single font family name through a static read-only property.
 */
namespace Selmerel.RulesEngine
{
    public static class Fonts
    {
        /// <summary>
        /// The expression-bodied getter returns the same literal on every access.
        /// </summary>
        public static string SegoeUiFontFamily => "Segoe UI";
    }
}
