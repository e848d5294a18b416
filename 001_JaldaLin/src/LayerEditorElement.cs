/*
 * Serves as the base for a layer parameter editor panel. The constructor creates an ElementGrid,
 * adds it to the editor at the element index, then calls the overridable Initialize, where
 * subclasses add a header and controls. Most Add helpers pair a label with a control bound to one
 * LayerParam: ValueChanging cancels the edit when the layer element's OnStartLayerChange returns
 * false, and ValueChanged goes through ChangeLayer, which writes the byte into the layer and
 * reports the parameter to the layer element. InvalidateEditorHeight sizes the grid and its parent
 * row to fit the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace JaldaLin;

public abstract class LayerEditorElement : BaseLayerElement
{
    public LayerEditorType EditorType { get; }

    private const string TAG = nameof(LayerEditorElement);
    
    public readonly LayerElement LayerElement;
    protected ElementGrid ElementGrid;
    private SelmerelLabel _header;

    protected LayerEditorElement(int elementIndex, IEditor editor, LayerElement layerElement, LayerEditorType editorType,
        double width) :
        base(elementIndex, editor)
    {
        EditorType = editorType;
        LayerElement = layerElement;

        ElementGrid = new ElementGrid(100, 2, 5, width)
        {
            BackgroundColor = SelmerelColors.DarkGrayColor, Padding = new Thickness(4, 0, 4, 0)
        };
        Editor.AddElementControls(_elementIndex, ElementGrid);
        // Initialize runs from this base constructor, before any derived constructor body, so
        // overrides cannot rely on fields a derived constructor sets.
        Initialize();
    }

    protected virtual void Initialize()
    {
    }

    protected void InvalidateEditorHeight()
    {
        try
        {
            if (ElementGrid == null)
                return;

            // Example: rows of 40, 40 and 30 give 110; with spacing 5 the parent row becomes 120.
            // A parent that is not a Grid or lacks that row throws, and the exception is logged
            // rather than rethrown.
            double height = ElementGrid.RowDefinitions.Sum(x => x.Height.Value);
            ElementGrid.HeightRequest = height;
            ((Grid) ElementGrid.Parent).RowDefinitions[_elementIndex].Height =
                ElementGrid.HeightRequest + 2 * SelmerelSizes.Spacing;
        }
        catch (Exception e)
        {
            Logger.Error(TAG, e);
        }
    }

    protected override bool IsActive()
    {
        return true;
    }

    private bool IsEditable => DataService.Instance.GetLayers().Count(l => l.State == LayerState.Added) != 512;

    public void OnRemove()
    {
        RemoveControls();
    }

    protected bool OnStartLayerChange()
    {
        return LayerElement.OnStartLayerChange();
    }

    /// <summary>
    /// The value is written before the change is reported, so listeners see the new value.
    /// </summary>
    protected void ChangeLayer(LayerParam parameter, byte value)
    {
        LayerElement.Layer.SetValue(parameter, value);
        OnLayerChanged(parameter);
    }

    protected void OnLayerChanged(LayerParam parameter)
    {
        LayerElement.OnLayerChanged(this, parameter);
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();
        // _header is set only by AddHeader, so a subclass must call it before controls are
        // updated.
        string header = EditorType == LayerEditorType.Effect ? Localization.Current.layers_effect_parameters : Localization.Current.layers_layer_geometry ;
        string layer = $" [{LayerElement.Layer.Id}]";
        _header.Text = header + layer;
    }

    protected void AddHeader(int elementIndex)
    {
        _header = new SelmerelLabel
        {
            FontAttributes = FontAttributes.Bold,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Center,
        };

        ElementGrid.AddElementControls(elementIndex, _header);
    }

    protected LayerControlPair<NumericEntryControl> AddNumericControl(int index, string title, LayerParam parameter,
        int minimumValue, int maximumValue)
    {
        LayerDoubleLabel label = new LayerDoubleLabel(title);
        // The initial value is set before the handlers below are attached, so it is not written
        // back to the layer.
        NumericEntryControl control = new NumericEntryControl(Formatters.InfinityFormatter)
        {
            MinimumValue = minimumValue,
            MaximumValue = maximumValue,
            Step = 1,
            Value = LayerElement.Layer.GetValue(parameter),
        };

        control.ValueChanging += (sender, e) => { e.Cancel = !OnStartLayerChange(); };
        // The new value is stored as a byte, so the minimum and maximum are expected to lie within
        // 0–255.
        control.ValueChanged += (oldValue, newValue) => { ChangeLayer(parameter, (byte) newValue); };
        ElementGrid.AddElementControls(index, label, control);
        return new LayerControlPair<NumericEntryControl>() {Label = label, Control = control};
    }

    protected LayerControlPair<CustomSlider> AddSliderControl(int index, string title, LayerParam parameter,
        SliderValueConverter converter)
    {
        LayerSliderPair pair = new LayerSliderPair(title, LayerElement.Layer, parameter, converter);

        pair.Control.ValueChanging += (sender, e) => { e.Cancel = !OnStartLayerChange(); };
        pair.Control.ValueChanged += (sender, e) => { ChangeLayer(parameter, (byte) e); };

        ElementGrid.AddElementControls(index, pair.Label, pair.Control);
        return pair;
    }

    /// <summary>
    /// No change handlers are attached here; only the AddBoolControl overload taking a LayerParam
    /// wires them, so other callers must handle changes themselves.
    /// </summary>
    private LayerControlPair<TextRadioGroup<byte>> AddTextRadioGroupControl(int index, string title,
        Dictionary<byte, string> data)
    {
        LayerDoubleLabel label = new LayerDoubleLabel(title);
        TextRadioGroup<byte> control = new TextRadioGroup<byte>() {Data = data};

        ElementGrid.AddElementControls(index, label, control);
        return new LayerControlPair<TextRadioGroup<byte>>() {Label = label, Control = control};
    }

    protected LayerControlPair<TextRadioGroup<byte>> AddPixelsControl(int index, string title)
    {
        // Keys are the stored byte values and values the shown labels: 0 is "0°", 8 is "90°" and 2
        // is the one-pixel option.
        var pixelsData = new Dictionary<byte, string>
        {
            { 0, "0°" },
            { 8, "90°" },
            { 2, Localization.Current.layers_one_pixel }
        };

        return AddTextRadioGroupControl(index, title, pixelsData);
    }

    protected LayerControlPair<TextRadioGroup<byte>> AddBoolControl(int index, string title)
    {
        var data = new Dictionary<byte, string>
        {
            { 0, Localization.Current.general_off },
            { 1, Localization.Current.general_on }
        };

        return AddTextRadioGroupControl(index, title, data);
    }

    protected void AddBoolControl(int index, string title, LayerParam parameter)
    {
        LayerControlPair<TextRadioGroup<byte>> pair = AddBoolControl(index, title);
        // Setting the initial value before subscribing keeps it from triggering ChangeLayer.
        pair.Control.Value = LayerElement.Layer.GetValue(parameter);
        pair.Control.ValueChanging += (sender, e) => { e.Cancel = !OnStartLayerChange(); };
        pair.Control.ValueChanged += (sender, e) => { ChangeLayer(parameter, e.NewValue); };
    }
}
