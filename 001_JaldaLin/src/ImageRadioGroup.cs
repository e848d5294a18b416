/*
 * Lays out one row of radio buttons built from a key-to-value dictionary and leaves selection to a
 * shared RadioGroup. Assigning Data clears the grid, creates one column and one button per entry
 * through the subclass's GetButton, then hands the key-to-button map to the RadioGroup. Value and
 * both change events pass straight through to that RadioGroup.
 */
using System.Collections.Generic;
using Microsoft.Maui.Layouts;

namespace JaldaLin;

public abstract class BaseRadioGroupLayout<TKey, TValue, TView> : Grid where TView : View, IRadioButton, new() {

	private readonly RadioGroup<TKey, TView> _radioGroup;
	/// <summary>
	/// Read while Data rebuilds the layout, so a subclass must set it before assigning Data; zero
	/// or less gives star columns that share the width.
	/// </summary>
	protected double ItemWidth { get; set; }
	private Dictionary<TKey, TValue> _data;

	public Dictionary<TKey, TValue> Data {
		set {
			_data = value;
			BuildLayout();
		}
		get => _data;
	}

	public event EventHandler<ValueChangingEventArgs>        ValueChanging {
		add    => _radioGroup.ValueChanging += value;
		remove => _radioGroup.ValueChanging -= value;
	}

	public event EventHandler<ValueChangedEventArgsT<TKey>> ValueChanged {
		add    => _radioGroup.ValueChanged += value;
		remove => _radioGroup.ValueChanged -= value;
	}

	protected BaseRadioGroupLayout() {
		HeightRequest       = SelmerelSizes.StandardHeight;
		HorizontalOptions = LayoutOptions.Fill;
		_radioGroup         = new RadioGroup<TKey, TView>();
	}

	private void BuildLayout() {
		ColumnDefinitions.Clear();
		Children.Clear();
		int column = 0;
		Dictionary<TKey, TView> buttons = new();
		// Columns follow the dictionary's enumeration order, and a null Data throws here.
		foreach (KeyValuePair<TKey, TValue> item in _data) {
			GridLength width = GridLength.Star;
			if (ItemWidth > 0) { width = ItemWidth; }
			ColumnDefinitions.Add(new ColumnDefinition { Width = width });
			TView button = GetButton(item.Key, item.Value);
			buttons.Add(item.Key, button);
			this.Children_Add(button, column++, 0);
		}
		_radioGroup.Buttons = buttons;
	}

	public TKey Value {
		set   => _radioGroup.Value = value;
		get => _radioGroup.Value;
	}

	protected abstract TView GetButton(TKey key, TValue value);
}

public class ImageRadioGroup<TKey> : BaseRadioGroupLayout<TKey, string, SelmerelImageButton> {
	protected override SelmerelImageButton GetButton(TKey key, string value) => new() {
		Source            = ResourceHelper.GetImageSource(value),
		HorizontalOptions = LayoutOptions.Fill
	};
}
