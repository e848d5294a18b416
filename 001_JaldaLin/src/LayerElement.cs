/*
 * Shows one program layer as a row: a bar view plus a blackout switch, with a LayerEditorBar
 * inserted below the row while the layer is being edited. The Layer property loads the layer
 * lazily from DataService, using the id stored at this element's index in Program.Layers, and
 * caches it until UpdateControls clears it. Parameter changes arrive at OnLayerChanged and are
 * passed on to the bar view, the geometry editor and the editor, skipping whichever one sent them.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Threading.Tasks;

namespace JaldaLin
{
    public class LayerElement : BaseLayerElement
    {
        /// <summary>
        /// Position of this element's layer id within Program.Layers; it stays fixed for the
        /// element's life.
        /// </summary>
        private readonly int _programLayerIndex;

        private ILayer _layer;
        private Grid _gridLayout;
        private BaseLayerBarView _layerBarView;
        private Switch _blackoutSwitch;
        private LayerEditorBar _editorBar;

        protected override bool IsActive()
        {
            // Active only while the program still has a layer at this index, so removing layers
            // hides the trailing elements.
            return _editor.Program.EffectId == 999 && _programLayerIndex < _editor.Program.Layers.Count;
        }

        public ILayer Layer
        {
            get
            {
                if (_layer != null)
                {
                    return _layer;
                }

                if (_editor.Program != null && _programLayerIndex <= _editor.Program.Layers.Count - 1)
                {
                    var programLayerIndex = _editor.Program.Layers[_programLayerIndex];
                    var layer = DataService.Instance.GetLayer(programLayerIndex);

                    // A layer in ChildDefault state is replaced by a new Layer with the same Id,
                    // filled by CloneTo, so this element works on that copy instead of the
                    // instance DataService returned.
                    if (layer.State == LayerState.ChildDefault)
                    {
                        var newLayer = new Layer
                        {
                            Id = layer.Id
                        };

                        layer.CloneTo(newLayer);
                        layer = newLayer;
                    }

                    // Loading the layer also sets the blackout switch; on means the layer is not
                    // blacked out.
                    _blackoutSwitch.IsToggled = !layer.Blackout;

                    _layer = layer;

                    return _layer;
                }

                return null;
            }
        }

        public bool Editing => _editorBar != null && _editorBar.EditorType != LayerEditorType.None;
        public bool IsOpened { get; set; }
        private double HEIGHT => SelmerelSizes.StandardHeight;

        public LayerElement(int elementIndex, int innerIndex, IEditor editor) : base(elementIndex, editor)
        {
            _programLayerIndex = innerIndex;
            // The layout is built here and rebuilt on every RenderControls, because RemoveControls
            // discards it through DestroyLayout.
            CreateLayout();
        }

        private void CreateLayout()
        {
            _gridLayout = new Grid
            {
                HeightRequest = HEIGHT,
                ColumnSpacing = SelmerelSizes.Spacing,
            };

            _gridLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            // One row and four columns: two fixed columns of twice the row height, a star column,
            // and an auto column for the blackout switch.
            _gridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = HEIGHT * 2 });
            _gridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = HEIGHT * 2 });
            _gridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            _gridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            _blackoutSwitch = new Switch()
            {
                InputTransparent = true,
                VerticalOptions = LayoutOptions.Center,
                OnColor = SelmerelColors.AccentColor,
                Margin = new Thickness(SelmerelSizes.Spacing, 0)
            };

            var blackoutTouchBoxView = new BoxView();
            var touchEffect = new TouchEffect();
            touchEffect.TouchAction += BlackoutTouchActionHandler;
            blackoutTouchBoxView.Effects.Add(touchEffect);

            _layerBarView = new LayerBarView(this);
            _layerBarView.Clicked = OnLayerBarViewClickedHandler;

            _gridLayout.Children_Add(_layerBarView, 0, 0);
            Grid.SetColumnSpan(_layerBarView, 3);
            _gridLayout.Children_Add(blackoutTouchBoxView, 3, 0);
            _gridLayout.Children_Add(_blackoutSwitch, 3, 0);
        }

        private void DestroyLayout()
        {
            _gridLayout = null;
            _blackoutSwitch = null;
            _layerBarView = null;
            _editorBar = null;
        }

        protected override void RenderControls()
        {
            // Hide closes any editor bar left from before, and then a fresh grid replaces the old
            // one.
            Hide();
            CreateLayout();
            Editor.AddElementControls(_elementIndex, _gridLayout);

            base.RenderControls();
        }

        protected override void RemoveControls()
        {
            Hide();
            Editor.RemoveElementControls(_gridLayout);
            Editor.RemoveElementControls(_editorBar);
            DestroyLayout();

            base.RemoveControls();
        }

        protected override void UpdateControls()
        {
            _layer = null;
            _layerBarView.UpdateViewFromLayer();

            base.UpdateControls();
        }

        private void BlackoutTouchActionHandler(object sender, TouchActionEventArgs args)
        {
            if (args.Type != TouchActionType.Released)
                return;

            // While the switch is on, the toggle is refused when the editor's
            // IsLastHighlightedLayer reports true for this layer.
            if (_blackoutSwitch.IsToggled && Editor.IsLastHighlightedLayer(Layer))
                return;

            ToggleBlackout();
        }

        private void ToggleBlackout()
        {
            // HighlightLayer runs first, and the switch is then set from Layer.Blackout as it
            // stands after that call.
            Editor.HighlightLayer(this);

            _blackoutSwitch.IsToggled = !Layer.Blackout;
        }

        private async void OnLayerBarViewClickedHandler()
        {
            if (_layerBarView == null)
                return;

            // Touch stays disabled through the open or close step and for 500 ms after, so
            // repeated taps cannot start overlapping toggles.
            _layerBarView.IsTouchEnabled = false;

            if (Editing)
            {
                Hide();
            }
            else
            {
                Show();

                await Task.Delay(600); //给初始动画留时间，不然滚动得不够
                await Editor.ScrollToControl(ElementIndex);
            }

            await Task.Delay(500);

            // RemoveControls may have run during the awaits and nulled _layerBarView, so it is
            // checked again before touch is re-enabled.
            if (_layerBarView == null)
                return;

            _layerBarView.IsTouchEnabled = true;
        }

        private void Show()
        {
            Editor.HideOtherEditor(this);

            if (_editorBar == null)
            {
                // The bar is created on first open with the Effect editor type and is inserted
                // right below this row at ElementIndex + 1.
                _editorBar = new LayerEditorBar(this, ElementIndex + 1)
                {
                    HeightRequest = HEIGHT,
                    ColorSelectorHeight = () => _editor.Height - HEIGHT * 2 - 4 * SelmerelSizes.Spacing,
                    EditorType = LayerEditorType.Effect
                };
            }

            _editorBar.UpdateColorsFromLayer(true);
            _editor.AddElementControls(ElementIndex + 1, SelmerelSizes.Spacing, _editorBar);

            IsOpened = true;
        }

        public void Hide()
        {
            if (_gridLayout == null || _editorBar == null)
                return;

            if (_editor.FindLayerEditor() != null)
                _editor.ToggleEditor(this, _editorBar.EditorType);

            if (_editorBar.EditorType == LayerEditorType.ColorEditor)
                _editorBar.DeselectColor();

            Editor.RemoveElementControls(_editorBar);
            _editorBar = null;

            IsOpened = false;
        }

        public bool OnStartLayerChange()
        {
            return _editor.OnStartLayerChange(this);
        }

        public void OnLayerChanged(object sender, LayerParam layerParam)
        {
            // Skipping the sender keeps a view from being updated with a change it just made
            // itself.
            if (sender != _layerBarView)
            {
                _layerBarView.OnLayerChanged(layerParam);
            }

            var geometryEditor = _editor.FindLayerGeometryEditor(Layer);
            if (sender != geometryEditor)
            {
                // Only start and length changes are passed to the geometry editor.
                if (layerParam == LayerParam.Start || layerParam == LayerParam.Length)
                {
                    geometryEditor?.OnLayerChangedHandler(layerParam);
                }
            }

            Editor.OnLayerChanged(Layer, layerParam);
        }

        /// <summary>
        /// Both color calls pass through only while an editor bar is open; otherwise _editorBar is
        /// null and the bar is not touched.
        /// </summary>
        public void UpdateColorSelector()
        {
            Editor.ColorUpdated();
            _editorBar?.UpdateColorSelector();
        }

        public void UpdateColorsFromLayer(bool isInitialization)
        {
            _editorBar?.UpdateColorsFromLayer(isInitialization);
        }
    }
}
