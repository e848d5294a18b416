using System.Windows;
using System.Windows.Controls;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Find panel: the text and options to search for, Find Next and Close. Each match found by
	/// FindInControl is passed to OnSelectObject as the sender.
	/// </summary>
	public class ControlSearchWPF : UserControl
	{
		private readonly TextBox _findText = new TextBox { Margin = new Thickness(0, 2, 0, 4) };
		private readonly CheckBox _matchCase = new CheckBox { Content = Localizable.Controls.ControlSearch_checkBoxMatchCase_Text };
		private readonly CheckBox _matchWholeWord = new CheckBox { Content = Localizable.Controls.ControlSearch_checkBoxMatchWholeWord_Text };
		private readonly CheckBox _searchUp = new CheckBox { Content = Localizable.Controls.ControlSearch_checkBoxSearchUp_Text };
		private readonly CheckBox _useRegex = new CheckBox { Content = Localizable.Controls.ControlSearch_checkBoxUse_Text };

		public ControlSearchWPF()
		{
			var findNext = new Button { Content = Localizable.Controls.ControlSearch_bitmapButtonFindNext_Text, IsDefault = true, Margin = new Thickness(0, 0, 4, 0) };
			var close = new Button { Content = Localizable.Controls.ControlSearch_bitmapButtonClose_Text, IsCancel = true };
			findNext.Click += (s, e) => FindNext();
			close.Click += (s, e) => RequestClose?.Invoke(this, EventArgs.Empty);

			var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 6, 0, 0) };
			buttons.Children.Add(findNext);
			buttons.Children.Add(close);

			var panel = new StackPanel { Margin = new Thickness(8) };
			panel.Children.Add(new Label { Content = Localizable.Controls.ControlSearch_labelFind_Text });
			panel.Children.Add(_findText);
			panel.Children.Add(_matchCase);
			panel.Children.Add(_matchWholeWord);
			panel.Children.Add(_searchUp);
			panel.Children.Add(_useRegex);
			panel.Children.Add(buttons);
			Content = panel;
		}

		public FindOptionsWPF FindOptions { get; } = new FindOptionsWPF();

		public FindInControlWPF FindInControl { get; set; }

		/// <summary>
		/// Raised with the match as sender.
		/// </summary>
		public event EventHandler OnSelectObject;

		public event EventHandler RequestClose;

		private void FindNext()
		{
			FindOptions.FindText = _findText.Text.Trim();
			FindOptions.MatchCase = _matchCase.IsChecked == true;
			FindOptions.MatchWholeWord = _matchWholeWord.IsChecked == true;
			FindOptions.SearchUp = _searchUp.IsChecked == true;
			FindOptions.SearchType = _useRegex.IsChecked == true ? FindReplaceSearchType.RegularExpression : FindReplaceSearchType.Normal;

			if (string.IsNullOrEmpty(FindOptions.FindText) || FindInControl == null)
				return;

			try
			{
				var nextObject = FindInControl.FindNext();
				if (nextObject == null)
				{
					InfoBoxWPF.ShowMessage(this, Localizable.Messages.NoMatchesFoundForThisSearchItem.Text);
					return;
				}
				OnSelectObject?.Invoke(nextObject, EventArgs.Empty);
			}
			catch (Exception exception)
			{
				InfoBoxWPF.ShowError(exception);
			}
		}
	}
}
