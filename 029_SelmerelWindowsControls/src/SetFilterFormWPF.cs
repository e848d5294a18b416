using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// The custom filter dialog of the grid's filter menu: one comparison on the column. FilterString
	/// is a row-filter template in which {0} stands for the column name; ViewFilterString is its caption.
	/// </summary>
	public class SetFilterFormWPF : Window
	{
		private readonly ADGVFilterMenuDataType _dataType;
		private readonly ComboBox _operators = new ComboBox { Margin = new Thickness(4) };
		private readonly TextBox _value = new TextBox { Margin = new Thickness(4), MinWidth = 200 };

		public string FilterString { get; private set; } = "";

		public string ViewFilterString { get; private set; } = "";

		public SetFilterFormWPF(ADGVFilterMenuDataType dataType)
		{
			_dataType = dataType;
			Title = "Filter";
			SizeToContent = SizeToContent.WidthAndHeight;
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			ResizeMode = ResizeMode.NoResize;

			foreach (var op in new[] { "=", "<>", ">", ">=", "<", "<=" })
				_operators.Items.Add(op);
			if (dataType == ADGVFilterMenuDataType.Text)
				_operators.Items.Add("LIKE");
			_operators.SelectedIndex = 0;

			var ok = new Button { Content = "OK", IsDefault = true, Margin = new Thickness(4), MinWidth = 75 };
			ok.Click += (s, e) => Accept();
			var cancel = new Button { Content = "Cancel", IsCancel = true, Margin = new Thickness(4), MinWidth = 75 };

			var row = new StackPanel { Orientation = Orientation.Horizontal };
			row.Children.Add(_operators);
			row.Children.Add(_value);
			var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
			buttons.Children.Add(ok);
			buttons.Children.Add(cancel);
			var panel = new StackPanel { Margin = new Thickness(8) };
			panel.Children.Add(row);
			panel.Children.Add(buttons);
			Content = panel;
		}

		private void Accept()
		{
			var op = (string)_operators.SelectedItem;
			var text = _value.Text.Trim();
			string value;
			switch (_dataType)
			{
				case ADGVFilterMenuDataType.Int:
				case ADGVFilterMenuDataType.Float:
					if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out var number))
						return;
					value = number.ToString(CultureInfo.InvariantCulture);
					break;
				case ADGVFilterMenuDataType.DateTime:
					if (!DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out var date))
						return;
					value = "#" + date.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
					break;
				case ADGVFilterMenuDataType.Boolean:
					if (!bool.TryParse(text, out var flag))
						return;
					value = flag.ToString();
					break;
				default:
					value = "'" + text.Replace("'", "''") + "'";
					break;
			}

			// The column name is not known here; braces in the value are doubled so the template
			// formats back to the value.
			FilterString = "[{0}] " + op + " " + value.Replace("{", "{{").Replace("}", "}}");
			ViewFilterString = op + " " + text;
			DialogResult = true;
		}
	}
}
