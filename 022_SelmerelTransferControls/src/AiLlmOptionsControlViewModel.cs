/*
 * Pairs a header with the option view models shown beneath it.
 */
using System.Collections.ObjectModel;
using Selmerel.BaseControls;

namespace Selmerel.TransferControls;

public class AiLlmOptionsControlViewModel : ViewModelBase
{
	private string header;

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
	/// Starts empty. As an ObservableCollection, it tells bound views about each item added or
	/// removed.
	/// </summary>
	public ObservableCollection<AiLlmOptionViewModel> LlmOptions { get; set; } = [];
}
