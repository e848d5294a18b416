/*
 * Shows a layer's parameters, eight color slots and state as a grid of "title: value" label pairs
 * for inspection. The constructor creates the pairs in a fixed order, placing two per row across
 * four equal columns, and keeps only the value labels. UpdateWithLayer refreshes every value label
 * from a given layer, taking the layers string from the editor's program. RenderControls and
 * RemoveControls add the grid to the editor and take it away again, and IsActive always reports
 * false.
 */
using Microsoft.Maui.Controls.Shapes;

namespace JaldaLin;

public class LayerDebugElement : BaseLayerElement
{
    /// <summary>
    /// Count of pairs added so far; its parity decides whether the next pair opens a new row or
    /// fills the right half of the last one.
    /// </summary>
    private int _index;
    private Grid _grid;

    private Label _programLayersStringLabel;
    private Label _idLabel;
    private Label _brightnessLabel;
    private Label _startLabel;
    private Label _lengthLabel;
    private Label _speedLabel;
    private Label _directionLabel;
    private Label _loopLabel;
    private Label _edgeLabel;
    private Label _edgeFadeLabel;
    private Label _repeatLabel;
    private Label _preDelayLabel;
    private Label _postDelayLabel;
    private Label _fxLabel;
    private Label _fxParamLabel0;
    private Label _fxParamLabel1;
    private Label _fxParamLabel2;
    private Label _fxParamLabel3;
    private Label _colorCountLabel;
    private Label _rgbLabel1;
    private Label _rgbLabel2;
    private Label _rgbLabel3;
    private Label _rgbLabel4;
    private Label _rgbLabel5;
    private Label _rgbLabel6;
    private Label _rgbLabel7;
    private Label _rgbLabel8;
    private Label _stateLabel;

    public LayerDebugElement(int elementIndex, IEditor editor) : base(elementIndex, editor)
    {
        // Four equal star columns: title and value of the left pair, then title and value of the
        // right pair.
        _grid = new Grid {HeightRequest = 300};

        _grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1.0, GridUnitType.Star)});
        _grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1.0, GridUnitType.Star)});
        _grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1.0, GridUnitType.Star)});
        _grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1.0, GridUnitType.Star)});

        // Call order fixes display position: 28 pairs fill 14 rows, so Prg.Layers and Id share row
        // 0 and State sits alone on the left of row 13.
        _programLayersStringLabel = CreateLabelPair("Prg.Layers");
        _idLabel = CreateLabelPair("Id");
        _brightnessLabel = CreateLabelPair("Brightness");
        _startLabel = CreateLabelPair("Start");
        _lengthLabel = CreateLabelPair("Length");
        _speedLabel = CreateLabelPair("Speed");
        _directionLabel = CreateLabelPair("Direction");
        _loopLabel = CreateLabelPair("Loop");
        _edgeLabel = CreateLabelPair("Edge");
        _edgeFadeLabel = CreateLabelPair("Edge fade");
        _repeatLabel = CreateLabelPair("Repeat");
        _preDelayLabel = CreateLabelPair("Pre delay");
        _postDelayLabel = CreateLabelPair("Post delay");
        _fxLabel = CreateLabelPair("Fx");
        _fxParamLabel0 = CreateLabelPair("FxParam 0");
        _fxParamLabel1 = CreateLabelPair("FxParam 1");
        _fxParamLabel2 = CreateLabelPair("FxParam 2");
        _fxParamLabel3 = CreateLabelPair("FxParam 3");
        _colorCountLabel = CreateLabelPair("Color count");
        _rgbLabel1 = CreateLabelPair("RGB1");
        _rgbLabel2 = CreateLabelPair("RGB2");
        _rgbLabel3 = CreateLabelPair("RGB3");
        _rgbLabel4 = CreateLabelPair("RGB4");
        _rgbLabel5 = CreateLabelPair("RGB5");
        _rgbLabel6 = CreateLabelPair("RGB6");
        _rgbLabel7 = CreateLabelPair("RGB7");
        _rgbLabel8 = CreateLabelPair("RGB8");
        _stateLabel = CreateLabelPair("State");
    }
    
    /// <summary>
    /// Title gets a trailing colon and never changes; only the orange value label, starting at "0",
    /// is returned for later updates.
    /// </summary>
    private Label CreateLabelPair(string text)
    {
        var titleLabel = CreateLabel(text+":");
        var valueLabel = CreateLabel("0");
        valueLabel.TextColor = Colors.Orange;
        AddToGrid(titleLabel, valueLabel);
        return valueLabel;
    }

    private Label CreateLabel(string text)
    {
        var res = new SelmerelMicroLabel();
        res.Text = text;
        return res;
    }

    private void AddToGrid(Label titleLabel, Label valueLabel)
    {
        // Even-indexed pairs add an auto-height row and use columns 0–1; odd ones use columns 2–3
        // of that row. Example: the third pair (index 2) opens row 1.
        bool isLeft = (_index%2==0);
        if (isLeft)
            _grid.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
                    
        int rowIndex = _grid.RowDefinitions.Count-1;
        int columnIndex = isLeft ? 0 : 2;
                    
        _grid.Children_Add(titleLabel, columnIndex, rowIndex);
        _grid.Children_Add(valueLabel, columnIndex+1, rowIndex);
        
        _index++;
    }

    protected override void RenderControls()
    {
        base.RenderControls();
        // Grid is placed at this element's index in the editor.
        Editor.AddElementControls(_elementIndex, _grid);
    }

    protected override void RemoveControls()
    {
        Editor.RemoveElementControls(_grid);
        base.RemoveControls();
    }

    protected override bool IsActive()
    {
        return false;
    }

    public void UpdateWithLayer(ILayer layer)
    {
        // This value comes from the editor's current program, not from the passed layer.
        _programLayersStringLabel.Text = Editor.Program.__Layers;
        _idLabel.Text = layer.Id.ToString();
        _startLabel.Text = layer.Start.ToString();
        _lengthLabel.Text = layer.Length.ToString();
        _speedLabel.Text = layer.Speed.ToString();
        _directionLabel.Text = layer.Direction.ToString();
        // Edge and Fx are cast to int so their numbers appear rather than enum names.
        _edgeLabel.Text = ((int)layer.Edge).ToString();
        _edgeFadeLabel.Text = layer.EdgeFade.ToString();
        _fxLabel.Text = ((int) layer.Fx).ToString();
        _colorCountLabel.Text = layer.ColorCount.ToString();
        _brightnessLabel.Text= layer.Brightness.ToString();
        _fxParamLabel0.Text = layer.FxParam0.ToString();
        _fxParamLabel1.Text = layer.FxParam1.ToString();
        _fxParamLabel2.Text = layer.FxParam2.ToString();
        _fxParamLabel3.Text = layer.FxParam3.ToString();
        _loopLabel.Text = layer.Loop.ToString();
        _repeatLabel.Text = layer.Repeat.ToString();
        _preDelayLabel.Text = layer.PreDelay.ToString();
        _postDelayLabel.Text = layer.PostDelay.ToString();
        // All eight slots are shown regardless of ColorCount; a null color shows as empty text.
        _rgbLabel1.Text = GetRGBString(layer.GetColor(0));
        _rgbLabel2.Text = GetRGBString(layer.GetColor(1));
        _rgbLabel3.Text = GetRGBString(layer.GetColor(2));
        _rgbLabel4.Text = GetRGBString(layer.GetColor(3));
        _rgbLabel5.Text = GetRGBString(layer.GetColor(4));
        _rgbLabel6.Text = GetRGBString(layer.GetColor(5));
        _rgbLabel7.Text = GetRGBString(layer.GetColor(6));
        _rgbLabel8.Text = GetRGBString(layer.GetColor(7));
        _stateLabel.Text = layer.State.ToString();
    }

    private static string GetRGBString(TrueColor color)
    {
        if (color == null)
            return "";
        
        // Unpacks 24-bit RGB: 0x12AB34 gives R 18, G 171, B 52, each mask keeping the low 8 bits
        // after the shift.
        int rgb = color.GetRGBInt();
        int R = (rgb >> 16) & 0x00FF;
        int G = (rgb >> 8) & 0x0000FF;
        int B = rgb & 0x000000FF;
        
        return $"{R}, {G}, {B}";
    }
}
