/*
 * Lets the user choose playback direction and speed with four buttons (repeat toggle, backward,
 * stop, forward) and reports every user change through Changed(direction, speed). The direction
 * value encodes both choices: 0 is forward with repeat, 1 backward with repeat, 2 forward without
 * repeat and 3 backward without repeat. So values below 2 mean repeat and odd values mean
 * backward. Stop stores the running speed and reports 0, and backward or forward restores it.
 * SetSpeedDirection loads a state without raising Changed.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
	public class SpeedDirectionView : Grid
	{
		private SelmerelImageButton _selectedButton;
		private readonly SelmerelImageButton _repeatButton;
		private readonly SelmerelImageButton _backwardButton;
		private readonly SelmerelImageButton _stopButton;
		private readonly SelmerelImageButton _forwardButton;

		public Action<int, int> Changed;

		private int _direction;
		private int _speed;
		private int _previousSpeed;

		public SpeedDirectionView()
		{
			HeightRequest = SelmerelSizes.EditorButtonHeight;
			ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			_repeatButton = new SelmerelImageButton("ic_action_repeat.png", false, false);
			_repeatButton.Clicked += RepeatButtonClickHandler;
			ViewExtensions.Children_Add(this, _repeatButton, 0, 0);

			// Uses the same play icon with Scale -1 so it points the other way.
			_backwardButton = new SelmerelImageButton("ic_action_play.png", false, false) { Scale = -1 };
			_backwardButton.Clicked += BackwardButtonClickHandler;
			ViewExtensions.Children_Add(this, _backwardButton, 1, 0);

			_stopButton = new SelmerelImageButton("ic_action_stop.png", false, false);
			_stopButton.Clicked += StopButtonClickHandler;
			ViewExtensions.Children_Add(this, _stopButton, 2, 0);

			_forwardButton = new SelmerelImageButton("ic_action_play.png", false, false);
			_forwardButton.Clicked += ForwardButtonClickHandler;
			ViewExtensions.Children_Add(this, _forwardButton, 3, 0);
		}

		private void BackwardButtonClickHandler()
		{
			// Clicking the active button again does nothing, so no duplicate Changed is raised.
			if (_backwardButton.IsSelected)
				return;

			UpdateSelectedButton(_backwardButton);
			_speed = _previousSpeed;
			_direction = _repeatButton.IsSelected ? 1 : 3;
			Changed?.Invoke(_direction, _speed);
		}

		private void ForwardButtonClickHandler()
		{
			if (_forwardButton.IsSelected)
				return;

			UpdateSelectedButton(_forwardButton);
			_speed = _previousSpeed;
			_direction = _repeatButton.IsSelected ? 0 : 2;
			Changed?.Invoke(_direction, _speed);
		}

		private void StopButtonClickHandler()
		{
			// Ignoring a second stop keeps _previousSpeed from being overwritten with 0.
			if (_stopButton.IsSelected)
				return;

			UpdateSelectedButton(_stopButton);
			_previousSpeed = _speed;
			_speed = 0;
			Changed?.Invoke(_direction, _speed);
		}

		private void RepeatButtonClickHandler()
		{
			_repeatButton.IsSelected = !_repeatButton.IsSelected;
			// Keeps the current forward or backward sense; when stop or backward is selected, the
			// odd values are used.
			if (_selectedButton == _forwardButton)
			{
				_direction = _repeatButton.IsSelected ? 0 : 2;
			}
			else
			{
				_direction = _repeatButton.IsSelected ? 1 : 3;
			}
			Changed?.Invoke(_direction, _speed);
		}

		private void UpdateSelectedButton(SelmerelImageButton button)
		{
			// Only one of backward, stop and forward is selected at a time; repeat is a separate
			// toggle.
			if (_selectedButton != null)
				_selectedButton.IsSelected = false;
			_selectedButton = button;
			_selectedButton.IsSelected = true;
		}

		public void SetSpeedDirection(int speed, int direction)
		{
			_speed = speed;
			// A stored speed of 0 would make play resume at 0, so 1000 is stored instead. For
			// example, SetSpeedDirection(0, 2) selects stop, and pressing forward then sends (2,
			// 1000).
			_previousSpeed = speed == 0 ? 1000 : speed;
			_direction = direction;

			var newSelectedButton = _stopButton;
			if (_selectedButton != null)
			{
				_selectedButton.IsSelected = false;
			}
			_repeatButton.IsSelected = direction < 2;
			// Speed 0 leaves stop selected whatever the direction; otherwise the parity of
			// direction picks forward or backward.
			if (speed > 0)
			{
				newSelectedButton = (direction % 2) == 0
					? _forwardButton
					: _backwardButton;
			}
			_selectedButton = newSelectedButton;
			_selectedButton.IsSelected = true;
		}
	}
}
