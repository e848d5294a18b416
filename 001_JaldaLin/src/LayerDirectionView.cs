/*
 * A row of stop, backward, forward and optional knight-rider buttons that edits a direction byte
 * and a stopped flag. Bit 0 set means backward and bit 2 means knight rider. Each click computes a
 * new byte and asks ValueChanging listeners, and any Cancel aborts the change. Otherwise the view
 * stores the byte and raises ValueChanged with whether it had been stopped. Setting Value or
 * IsStopped directly only refreshes the highlighted button and raises no event.
 */
namespace JaldaLin;

public class LayerDirectionView : Grid {

	public event EventHandler<ValueChangingEventArgs> ValueChanging;
	public event Action<bool> ValueChanged;

	private readonly SelmerelImageButton        _knightriderButton;
	private readonly SelmerelImageButton        _backwardButton;
	private readonly SelmerelImageButton        _forwardButton;
	private readonly SelmerelImageButton        _stopButton;

	private byte _value;
	public byte Value {
		get => _value;
		set {
			_value = value;
			RefreshButtons();
		}
	}

	private bool _isStopped;
	public bool IsStopped {
		get => _isStopped;
		set {
			_isStopped = value;
			RefreshButtons();
		}
	}

	public LayerDirectionView(bool withKnightRider) {
		HeightRequest = SelmerelSizes.EditorButtonHeight;
		ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		if (withKnightRider) {
			_knightriderButton = new SelmerelImageButton("ic_action_knightrider.png") { };
			_knightriderButton.Clicked += KnightRiderButtonClickedHandler;
			this.Children_Add(_knightriderButton, 0, 0);
		}
		// Scale -1 mirrors the play icon so it points backward.
		_backwardButton = new SelmerelImageButton("ic_action_play.png") { Scale = -1 };
		_backwardButton.Clicked += BackwardButtonClickHandler;
		this.Children_Add(_backwardButton, 1, 0);

		_stopButton = new SelmerelImageButton("ic_action_stop.png");
		_stopButton.Clicked += StopButtonClickedHandler;
		this.Children_Add(_stopButton, 2, 0);

		_forwardButton = new SelmerelImageButton("ic_action_play.png");
		_forwardButton.Clicked += ForwardButtonClickHandler;
		this.Children_Add(_forwardButton, 3, 0);
	}

	private void StopButtonClickedHandler() {
		if (IsStopped) { return; }
		SetStopped();
	}

	private void KnightRiderButtonClickedHandler() {
		// While stopped the bit is always set, so pressing knight rider restarts it rather than
		// switching it off.
		byte value = IsStopped ? BitUtils.SetBit(Value, 2) : BitUtils.ToggleBit(Value, 2);
		SetValue(value);
	}

	private void BackwardButtonClickHandler() {
		byte value = BitUtils.SetBit(Value, 0);
		value = BitUtils.ResetBit(value, 2);
		SetValue(value);
	}

	private void ForwardButtonClickHandler() {
		byte value = BitUtils.ResetBit(Value, 0);
		value = BitUtils.ResetBit(value, 2);
		SetValue(value);
	}

	private void SetStopped() {
		if (OnValueChanging()) { return; }
		IsStopped = true;
		OnValueChanged(false);
	}

	private void SetValue(byte value) {
		// Pressing the running direction again does nothing, but while stopped the same byte still
		// restarts playback.
		if (Value == value && !IsStopped) { return; }
		if (OnValueChanging()) { return; }
		Value = value;
		// Captured before IsStopped is cleared, so ValueChanged can report a resume from stop.
		bool wasStopped = IsStopped;
		IsStopped = false;
		OnValueChanged(wasStopped);
	}

	private bool OnValueChanging() {
		ValueChangingEventArgs args = new();
		ValueChanging?.Invoke(this, args);
		return args.Cancel;
	}

	private void OnValueChanged(bool wasStopped) { ValueChanged?.Invoke(wasStopped); }

	private void RefreshButtons() {
		var forward = BitUtils.GetBit(_value, 0);
		byte knightRider = 0;
		_stopButton.IsSelected = IsStopped;
		if (_knightriderButton != null) {
			knightRider = BitUtils.GetBit(_value, 2);
			_knightriderButton.IsSelected = !IsStopped && knightRider != 0;
		}
		// Without the knight-rider button knightRider stays 0, so bit 0 alone picks forward or
		// backward; with the button, value 0x05 highlights knight rider only.
		_forwardButton.IsSelected = !IsStopped && forward == 0 && knightRider == 0;
		_backwardButton.IsSelected = !IsStopped && forward != 0 && knightRider == 0;
	}
}
