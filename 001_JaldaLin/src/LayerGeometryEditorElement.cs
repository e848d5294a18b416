/*
 * Builds the geometry rows of a layer editor and writes each edit back to the layer. Initialize
 * places the controls at the row indexes of LayerGeometryEditorElementIndex. Every control calls
 * OnStartLayerChange before changing, and a refusal cancels the edit. Speed is edited on an 8-bit
 * slider but stored as a 16-bit value split across the Speed and PreDelay parameters. The
 * direction byte is shared between LayerDirectionView (bits 0 and 2) and the pixels group (bits 1
 * and 3), and a stop is expressed as zero speed, so the direction view and speed slider are kept
 * in step.
 */
namespace JaldaLin;

public class LayerGeometryEditorElement : LayerEditorElement {

	private LayerDirectionView _direction;
	private DoubleLabel _edgeLabel;
	private LayerEdgeImageRadioGroup _edge;
	private LayerControlPair<CustomSlider> _startControl;
	private LayerControlPair<CustomSlider> _lengthControl;

	private DoubleLabel _speedLabel;
	private CustomSlider _speedSlider;
	private double _defaultSpeedValue;

	public LayerGeometryEditorElement(int elementIndex, IEditor editor, LayerElement layerElement, double width) : base(elementIndex, editor, layerElement, LayerEditorType.Geometry, width) { }

	private static class LayerGeometryEditorElementIndex {
		public const int Header   = 0;
		public const int Warning  = 1;
		public const int Start    = 2;
		public const int Length   = 3;
		public const int Speed    = 4;
		public const int Direction = 5;
		public const int Pixels   = 6;
		public const int Loop     = 7;
		public const int Repeat   = 8;
		public const int Edge     = 9;
		public const int EdgeFade = 10;
		public const int PostDelay = 11;
	}

	protected override void Initialize() {
		AddHeader(LayerGeometryEditorElementIndex.Header);

		_startControl = AddSliderControl(LayerGeometryEditorElementIndex.Start, Localization.Current.layers_start, LayerParam.Start, new PercentSliderValueConverter(0));
		_lengthControl = AddSliderControl(LayerGeometryEditorElementIndex.Length, Localization.Current.layers_length, LayerParam.Length, new PercentSliderValueConverter(2.55));

		_startControl.Control.ValueChanged += StartChangedHandler;
		_lengthControl.Control.ValueChanged += LengthChangedHandler;

		_speedLabel = new DoubleLabel {Title = Localization.Current.editor_speed};
		_speedSlider = new CustomSlider {Minimum = 1, Maximum = 254};
		_speedSlider.ValueChanging += SpeedValueChanging;
		_speedSlider.DoubleTapped += SliderDoubleTappedHandler;
		_speedSlider.ValueChanged += SliderValueChangedHandler;
		ElementGrid.AddElementControls(LayerGeometryEditorElementIndex.Speed, _speedLabel, _speedSlider);

		LayerDoubleLabel directionLabel = new(""); 
		// A stored 16-bit speed of 0 is read as stopped.
		_direction = new LayerDirectionView(true) {IsStopped = LayerElement.Layer.Speed16Bit == 0, Value = LayerElement.Layer.Direction};
		_direction.ValueChanging += DirectionValueChangingHandler;
		_direction.ValueChanged += DirectionChangedHandler;
		ElementGrid.AddElementControls(LayerGeometryEditorElementIndex.Direction, directionLabel, _direction);
		// The slider is disabled while stopped, since a stopped layer sends zero speed regardless
		// of its position.
		_speedSlider.IsEnabled = !_direction.IsStopped;
			
		LayerControlPair<TextRadioGroup<byte>> pixels = AddPixelsControl(LayerGeometryEditorElementIndex.Pixels, Localization.Current.dmx_settings_pixels_title);
		// Masking with 0x0A keeps only bits 1 and 3, the pixel bits.
		byte pixelBits = (byte)(_direction.Value & 0x0A);
		pixels.Control.Value = pixelBits;
		pixels.Control.ValueChanging += (_, e) => { e.Cancel = !OnStartLayerChange(); };
		pixels.Control.ValueChanged += (_, e) => {
			byte dirValue = _direction.Value;
			// Masking with 0xF5 clears bits 1 and 3 before the choice is OR-ed in, which keeps the
			// direction bits; 0x05 with choice 0x08 gives 0x0D. Assigning Value refreshes the
			// buttons without raising the view's ValueChanged.
			dirValue=(byte)((dirValue & 0xF5)|e.NewValue);
			_direction.Value = dirValue; 
			LayerElement.Layer.Direction =_direction.Value;
			OnLayerChanged(LayerParam.Direction);
		};
			
		AddNumericControl(LayerGeometryEditorElementIndex.Loop, Localization.Current.layers_loop, LayerParam.Loop, 0,255);
		AddNumericControl(LayerGeometryEditorElementIndex.Repeat, Localization.Current.layers_repeat, LayerParam.Repeat, 1, 32);
		
		
		_edgeLabel = new LayerDoubleLabel(Localization.Current.layers_edge);
		_edge = new LayerEdgeImageRadioGroup {Value = LayerElement.Layer.Edge};
		_edge.ValueChanging += EdgeValueChangingHandler;
		_edge.ValueChanged += EdgeValueChangedHandler;
		ElementGrid.AddElementControls(LayerGeometryEditorElementIndex.Edge, _edgeLabel, _edge);

		AddSliderControl(LayerGeometryEditorElementIndex.EdgeFade, Localization.Current.layers_edge_fade, LayerParam.EdgeFade, new PercentSliderValueConverter(0));
		AddSliderControl(LayerGeometryEditorElementIndex.PostDelay, Localization.Current.layers_post_delay, LayerParam.PostDelay, new PercentSliderValueConverter(0) {PercentMax = 400});
		// Runs last, after _direction exists, because the speed label depends on its stopped
		// state.
		UpdateSpeedFromLayer();
	}


	private void UpdateSpeedFromLayer() {
		short speed16Bit = LayerElement.Layer.Speed16Bit;
		var speed = SpeedConvert.To8bit(speed16Bit);
		_speedSlider.Value = speed;
		// A stopped layer has no speed to return to, so a resume falls back to the slider position
		// for a 16-bit speed of 200.
		if (speed16Bit == 0) {
			speed = SpeedConvert.To8bit(200);
		}
		_defaultSpeedValue = speed;
		UpdateSpeedLabel(speed16Bit);
	}

	private void SpeedValueChanging(object sender, ValueChangingEventArgs e) {
		e.Cancel = !OnStartLayerChange();
	}

	private void SliderValueChangedHandler(object sender, double e) {
		UpdateSpeed();
	}

	/// <summary>
	/// The 16-bit speed is split little-endian into Speed (low byte) and PreDelay (high byte);
	/// while the layer is stopped both are sent as 0.
	/// </summary>
	private void UpdateSpeed() {
		int speed16Bit = SpeedConvert.To16bit(_speedSlider.Value);
		var speedBytes = BitConverter.GetBytes(speed16Bit);
		UpdateSpeedLabel(speed16Bit);
		// GetBytes on an int yields four bytes, and only the lowest two are used.
		byte speed = _direction.IsStopped ? (byte)0 : speedBytes[0];
		byte speedfine = _direction.IsStopped ? (byte)0 : speedBytes[1];
		ChangeLayer(LayerParam.Speed, speed);
		ChangeLayer(LayerParam.PreDelay, speedfine);
	}

	private async void SliderDoubleTappedHandler() {
		int speed16Bit = SpeedConvert.To16bit(_speedSlider.Value);

		// The popup edits the current speed in seconds; any result other than OK leaves the slider
		// unchanged.
		var popup = TimeValueEntryPopup.CreateFor16Bit(Localization.Current.editor_speed, speed16Bit, 0.09, 561);
		if (await SelmerelNavigation.Current.ShowPopup(popup) != PopupResult.OK) { return; }
		speed16Bit = SpeedConvert.To16BitFromSeconds(popup.GetSeconds());
		// The chosen seconds are converted to 16 bits and then to the slider's 8-bit scale.
		_speedSlider.ValueFromUser = SpeedConvert.To8bit(speed16Bit);
	}

	private void UpdateSpeedLabel(int speed16bit = 0) {
		_speedLabel.Detail = _direction.IsStopped ?  Localization.Current.general_speed_stop : SpeedConvert.ToStringFrom16Bit(speed16bit);
	}

	protected override void RenderControls() {
		// Height is invalidated before the base rendering so the editor resizes for these rows.
		InvalidateEditorHeight();
		base.RenderControls();
	}
	
	public void OnLayerChangedHandler(LayerParam layerParam) {
		// Only Start and Length are pushed back into their sliders when they change elsewhere;
		// other parameters are ignored here.
		switch (layerParam) {
			case LayerParam.Start:
				_startControl.Control.Value = LayerElement.Layer.Start;
				_startControl.UpdateLabel();
				break;
			case LayerParam.Length:
				_lengthControl.Control.Value = LayerElement.Layer.Length;
				_lengthControl.UpdateLabel();
				break;
		}
	}
	
	private void StartChangedHandler(object sender, double e) { OnLayerChanged(LayerParam.Start); }
	private void LengthChangedHandler(object sender, double e) { OnLayerChanged(LayerParam.Length); }

	private void DirectionValueChangingHandler(object sender, ValueChangingEventArgs e) { e.Cancel = !OnStartLayerChange(); }
	private void DirectionChangedHandler(bool wasStopped) {
		if (_direction.IsStopped) {
			_speedSlider.IsEnabled = false;
			// Remembers the slider position so a later resume can restore it, then sends zero
			// speed.
			_defaultSpeedValue = _speedSlider.Value;
			UpdateSpeed();
		}
		else {
			if (wasStopped) {
				// Restores the remembered speed, enables the slider, writes the direction and then
				// sends the restored speed.
				_speedSlider.Value = _defaultSpeedValue;
				_speedSlider.IsEnabled = true;
				LayerElement.Layer.Direction = _direction.Value;
				OnLayerChanged(LayerParam.Direction);
				UpdateSpeed();
			}
			else {
				// A plain direction change while running leaves the speed untouched.
				LayerElement.Layer.Direction = _direction.Value;
				OnLayerChanged(LayerParam.Direction);
			}
		}
	}

	private void EdgeValueChangingHandler(object sender, ValueChangingEventArgs e) { e.Cancel = !OnStartLayerChange(); }
	private void EdgeValueChangedHandler(object sender, ValueChangedEventArgsT<LayerEdge> e) {
		LayerElement.Layer.Edge = _edge.Value;
		OnLayerChanged(LayerParam.Edge);
	}

	protected override void RemoveControls() {
		// Detaches the rows from the editor and clears ElementGrid before the base cleanup runs.
		Editor.RemoveElementControls(ElementGrid);
		ElementGrid = null;
		base.RemoveControls();
	}

}
