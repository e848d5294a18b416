/*
 * Builds a horizontally scrolling toolbar for one layer: two image buttons tied to a radio group
 * that picks the effect or geometry editor, followed by the layer's color bar. Radio changes and
 * color-button clicks are routed to the editor's ToggleEditor, with ColorEditor entered only
 * through the color bar. As IColorHolder it exposes the bar's selected color, lets color updates
 * proceed only when the layer element's OnStartLayerChange returns true, and forwards program
 * updates to a color selector element created at the next element index.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaldaLin;

public class LayerEditorBar : ContentView, IColorHolder
{
    private readonly CustomScrollView2 _scroll;
    private readonly Grid _buttonsGrid;
    private readonly LayerColorsBar _colorBar;
    private readonly RadioGroup<LayerEditorType, IRadioButton> _editorRadioGroup;
    private readonly ColorSelectorElement _colorSelectorElement;
    private LayerElement _layerElement;

    /// <summary>
    /// Passes straight through to the color selector element.
    /// </summary>
    public Func<double> ColorSelectorHeight
    {
        get { return _colorSelectorElement.ColorSelectorHeight; }
        set { _colorSelectorElement.ColorSelectorHeight = value; }
    }

    public TrueColor SelectedColor => _colorBar.SelectedColor;

    public LayerEditorType EditorType
    {
        get => _editorRadioGroup.Value;
        set => _editorRadioGroup.Value = value;
    }

    public LayerEditorBar(LayerElement layerElement, int elementIndex)
    {
        _layerElement = layerElement;

        SelmerelImageButton imageButton = new()
        {
            Source = ResourceHelper.GetImageSource("layers_fx_icon.png")
        };

        SelmerelImageButton geometryButton = new()
        {
            Source = ResourceHelper.GetImageSource("layers_geometry_editor.png")
        };

        // Only Effect and Geometry have buttons; None and ColorEditor are reached only by setting
        // Value in code.
        _editorRadioGroup = new RadioGroup<LayerEditorType, IRadioButton>()
        {
            Buttons = new Dictionary<LayerEditorType, IRadioButton>
            {
                { LayerEditorType.Effect, imageButton },
                { LayerEditorType.Geometry, geometryButton },
            }
        };

        _editorRadioGroup.ValueChanged += LayerEditorTypeChangedHandler;

        // Two fixed columns of 1.5 standard heights for the buttons; the color bar takes the rest.
        _buttonsGrid = new Grid
        {
            Padding = 0,
            ColumnSpacing = SelmerelSizes.Spacing,
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = SelmerelSizes.StandardHeight * 1.5 },
                new ColumnDefinition { Width = SelmerelSizes.StandardHeight * 1.5 },
                new ColumnDefinition { Width = GridLength.Star }
            }
        };

        _colorBar = new LayerColorsBar(_layerElement)
        {
            ColorButtonClicked = ColorButtonClickedHandler,
        };

        _buttonsGrid.Children_Add(imageButton, 0, 0);
        _buttonsGrid.Children_Add(geometryButton, 1, 0);
        _buttonsGrid.Children_Add(_colorBar, 2, 0);

        _scroll = new CustomScrollView2
        {
            Padding = 0,
            Orientation = Microsoft.Maui.ScrollOrientation.Horizontal,
            Content = _buttonsGrid
        };

        _scroll.Effects.Add(new SelmerelScrollViewEffect());

        // Index elementIndex+1 places the selector in the element slot right after this bar's
        // element.
        _colorSelectorElement = new ColorSelectorElement(elementIndex+1, layerElement.Editor, this)
        {
            Spacing = SelmerelSizes.Spacing*2+5,
            ScrollToStartOnRemoved = false
        };

        Content = _scroll;
    }

    private void LayerEditorTypeChangedHandler(object sender, ValueChangedEventArgsT<LayerEditorType> e)
    {
        // Ignores no-op changes and moves to None or ColorEditor; ColorEditor is handled by
        // ColorButtonClickedHandler instead. Leaving ColorEditor for a button type clears the
        // color selection before toggling.
        if (e.OldValue == e.NewValue || _editorRadioGroup.Value == LayerEditorType.None ||
            _editorRadioGroup.Value == LayerEditorType.ColorEditor)
            return;

        if (e.OldValue == LayerEditorType.ColorEditor)
            _colorBar.DeselectColor();

        _layerElement.Editor.ToggleEditor(_layerElement, _editorRadioGroup.Value);
    }

    private void ColorButtonClickedHandler()
    {
        // Toggles with the current non-color type first, then switches to ColorEditor; if that
        // assignment raises ValueChanged, the handler returns early for ColorEditor, so
        // ToggleEditor runs once.
        if (_editorRadioGroup.Value != LayerEditorType.ColorEditor)
        {
            _layerElement.Editor.ToggleEditor(_layerElement, _editorRadioGroup.Value);
            _editorRadioGroup.Value = LayerEditorType.ColorEditor;
        }
    }

    public bool CanUpdateColor()
    {
        return _layerElement.OnStartLayerChange();
    }

    public void UpdateColor()
    {
        _colorBar.SelectedColor = SelectedColor;
    }
    
    public void UpdateColorSelector()
    {
        _colorSelectorElement.OnProgramUpdated();
    }

    public void UpdateColorsFromLayer(bool isInitialization)
    {
        _colorBar.UpdateFromLayer(isInitialization);
    }
    public void DeselectColor()
    {
        _colorBar.DeselectColor();
    }

    public async Task ScrollToColorSelector()
    {
        // The scroll starts only after a 100 ms delay, so awaiting this takes at least that long.
        await Task.Delay(100);
        await _layerElement.Editor.ScrollToControl(_colorBar);
    }
}
