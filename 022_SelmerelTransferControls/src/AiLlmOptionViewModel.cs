/*
 * Holds the bindable fields of one numeric LLM option: header, description, current value, change
 * value and minimum and maximum bounds. Each setter stores its value and raises a change
 * notification under the property's name.
 */
using System.Windows.Controls;
using Selmerel.BaseControls;

namespace Selmerel.TransferControls;

public class AiLlmOptionViewModel : ViewModelBase
{
	private string header;
	private double optionValue;
	private double changeValue;
	private double maxValue;
	private double minValue;
	private string description;

	public string Header
	{
		get { return header; }
		set
		{
			string prevOption = header;
			header = value;
			OnPropertyChanged(prevOption, Header, nameof(Header));
		}
	}

	/// <summary>
	/// No setter clamps OptionValue into the MinValue to MaxValue range. The bounds are only stored
	/// for the view, so an out-of-range value is kept as given.
	/// </summary>
	public double OptionValue
	{
		get { return optionValue; }
		set
		{
			double prevOption = value;

			optionValue = value;
			OnPropertyChanged(prevOption, OptionValue, nameof(OptionValue));
		}
	}

	public double ChangeValue
	{
		get { return changeValue; }
		set
		{
			double prevOption = value;

			changeValue = value;
			OnPropertyChanged(prevOption, ChangeValue, nameof(ChangeValue));
		}
	}

	public double MaxValue
	{
		get { return maxValue; }
		set
		{
			double prevOption = value;

			maxValue = value;
			OnPropertyChanged(prevOption, MaxValue, nameof(MaxValue));
		}
	}

	public double MinValue
	{
		get { return minValue; }
		set
		{
			double prevOption = value;

			minValue = value;
			OnPropertyChanged(prevOption, MinValue, nameof(MinValue));
		}
	}

	public string Description
	{
		get { return description; }
		set
		{
			string prevOption = description;
			description = value;
			OnPropertyChanged(prevOption, Description, nameof(Description));
		}
	}
}
