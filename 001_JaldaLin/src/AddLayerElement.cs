/*
 * Places one full-width button in the editor that adds a layer to the program and then tells the
 * editor the program changed. The button is offered only while Program.Effect is 999 and the
 * program has fewer than 8 layers.
 */
using System;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class AddLayerElement : EditorElement
    {
        private readonly SelmerelButton _button;

        public AddLayerElement(int elementIndex, IEditor editor) : base(elementIndex, editor)
        {
            _button = new SelmerelButton(false)
            {
                HorizontalOptions = LayoutOptions.Fill,
                Text = Localization.Current.layers_add_layer,
            };
            _button.Clicked += ButtonClickedHandler;
        }

        protected override bool IsActive()
        {
            // Program.Layers is counted here, so once the eighth layer exists IsActive turns false
            // and the button is no longer offered.
            return _editor.Program.Effect == 999 && _editor.Program.Layers.Count < 8;
        }

        private void ButtonClickedHandler(object sender, EventArgs e)
        {
            _editor.AddLayer(true);
            _editor.OnProgramUpdated(null);
        }

        protected override void RenderControls()
        {
            _editor.AddElementControls(_elementIndex, _button);
            base.RenderControls();
        }

        protected override void RemoveControls()
        {
            _editor.RemoveElementControls(_button);
            base.RemoveControls();
        }
    }
}
