/*
 * Two string keys, each equal to its own field name.
 */
namespace JaldaLin
{
    public static class HintAnchors
    {
        public static readonly string Hamburger = nameof(Hamburger);
        public static readonly string EditorButton = nameof(EditorButton);
    }
}
