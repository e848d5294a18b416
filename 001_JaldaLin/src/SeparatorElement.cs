/*
 * Renders a SeparatorView with a fixed text at the element's index, creating a new view on each
 * render and dropping it on removal. The protected constructor means it is instantiated only
 * through subclasses, and the shown subclasses each supply their own IsActive.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class SeparatorElement : EditorElement
    {
        private readonly string _text;
        private SeparatorView _view;

        protected SeparatorElement(string text, int elementIndex, IEditor editor) : base(elementIndex, editor)
        {
            _text = text;
        }

        protected override void RenderControls()
        {
            _view = new SeparatorView(_text);
            _editor.AddElementControls(_elementIndex, 0, _view);
            base.RenderControls();
        }

        protected override void RemoveControls()
        {
            _editor.RemoveElementControls(_view);
            _view = null;
            base.RemoveControls();
        }
    }
}
