/*
 * Keeps a keyed set of radio-style buttons in step with one selected key. Assigning Buttons hooks
 * each button's click and marks the button whose key equals Value; a click finds that button's key
 * and sets Value. Setting Value first lets ValueChanging handlers cancel, then stores the key,
 * refreshes every button and raises ValueChanged with the old and new keys. TextRadioGroup makes
 * text buttons for a base layout, and ValueChangedEventArgsT carries the two keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin
{
	public partial class RadioGroup<TKey, TView>
		where TView: IRadioButton
	{
		private Dictionary<TKey, TView> _buttons;
		public Dictionary<TKey, TView> Buttons 
		{
			get =>_buttons;
			set
			{
				_buttons = value;
				LoadButtons();
				RefreshButtons();
			}
		}
		
		private TKey _value;
		public TKey Value
		{
			get => _value;
			set
			{
				if(ValueChanging != null)
				{
					var valueCanging = new ValueChangingEventArgs();
					// If any handler sets Cancel, the change stops before _value or the buttons
					// are touched.
					ValueChanging.Invoke(this, valueCanging);
					
					if(valueCanging.Cancel)
					{
						return;
					}
				}
				var oldValue = _value;
				_value = value;
				RefreshButtons();
				// This is raised even when the new key equals the old one.
				ValueChanged?.Invoke(this, new ValueChangedEventArgsT<TKey>(oldValue, Value));
			}
		}
		public event EventHandler<ValueChangingEventArgs> ValueChanging;
		public event EventHandler<ValueChangedEventArgsT<TKey>> ValueChanged;
		
		private void LoadButtons()
		{
			foreach (var keyValue in _buttons)
			{
				var button = keyValue.Value;
				
				// TextButton
				if (button is TextRadioButton textButton)
				{
					// Removing the handler before adding it keeps a text button from getting it
					// twice when the same buttons are loaded again.
					textButton.Clicked -= ButtonClickedHandler;
					textButton.Clicked += ButtonClickedHandler;
				}
				
				// ImageButton
				if (button is SelmerelImageButton imageRadioButton)
				{
					imageRadioButton.Clicked += () => ButtonClickedHandler(imageRadioButton, EventArgs.Empty);
				}
				
				// LayerEffectButton
				if (button is LayerEffectRadioButton effectRadioButton)
				{
					effectRadioButton.Clicked += () => ButtonClickedHandler(effectRadioButton, EventArgs.Empty);
				}
				
				// ColorButton
				if (button is ColorRadioButton colorRadioButton)
				{
					colorRadioButton.Clicked += (s, e) => ButtonClickedHandler(colorRadioButton, EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// Marks the button of the current value as selected and every other button as not.
		/// </summary>
		private void RefreshButtons()
		{
			if (_buttons == null)
			{
				return;
			}

			foreach (var keyValue in _buttons)
			{
				// Uses the default comparer, so a null key matches a null Value.
				keyValue.Value.IsSelected = EqualityComparer<TKey>.Default.Equals(keyValue.Key, _value);
			}
		}

		private void ButtonClickedHandler(object sender, EventArgs e)
		{
			// The button is matched by Equals. First throws if the sender is not in the
			// dictionary.
			var pair = _buttons.First(p => p.Value.Equals(sender));
			OnButtonClicked(pair.Key);
		}

		/// <summary>
		/// Subclasses can override this to react to clicks in their own way instead of only setting
		/// Value.
		/// </summary>
		protected virtual void OnButtonClicked(TKey value)
		{
			Value = value;
		}
	}

	
	public class TextRadioGroup<TKey> : BaseRadioGroupLayout<TKey, string, TextRadioButton>
	{
		protected override TextRadioButton GetButton(TKey key, string value)
		{
			return new TextRadioButton() { Text = value, HorizontalOptions = LayoutOptions.Fill };
		}
	}
	
	
	/* Event Args */
	public class ValueChangedEventArgsT<T>: EventArgs
	{
		public readonly T OldValue;
		public readonly T NewValue;
		
		public ValueChangedEventArgsT(T oldValue, T newValue)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}
	}
}
