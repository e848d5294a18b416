/*
 * A separator heading shown only when the program's EffectId is 999, the same condition the layer
 * elements use.
 */
namespace JaldaLin
{
    public class LayersSeparatorElement : SeparatorElement
    {
        public LayersSeparatorElement(string text, int elementIndex, IEditor editor) : base(text, elementIndex, editor)
        {
        }

        protected override bool IsActive()
        {
            return _editor.Program.EffectId == 999;
        }
    }
}
