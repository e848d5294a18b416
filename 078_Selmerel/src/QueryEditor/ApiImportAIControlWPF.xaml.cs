/*
 * A WPF control that takes an API provider name and asks an AI-backed handler to build REST API
 * sets for it. Typing updates ApiProvider and shows an error tooltip when the text exceeds 100
 * characters; ValidateInput repeats that check and also rejects blank input. ProcessApiSourceAsync
 * subscribes to the handler's progress events, which push states into ProgressForm. It always
 * finishes by raising UnsubscribeApiSetHandler and writing the Finished state.
 */
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.QueryEditor.Api_Browser;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.UserInterface;

namespace Selmerel.QueryEditor
{
	public partial class ApiImportAIControlWPF: BaseUserControlWPF
	{
		private ApiBrowserAiCapiHandler _capiHandler = new ApiBrowserAiCapiHandler();
		/// <summary>
		/// Starts with an empty handler so it can be invoked without any subscribers.
		/// FinalizeProcess raises it after every run.
		/// </summary>
		public static event Action UnsubscribeApiSetHandler = () => { };
		private delegate void ShowProgressDelegate(CancellationTokenSource cancellationToken);
		public ApiProgressManager ProgressForm { get; set; } = new ApiProgressManager();
		public string ApiProvider { get; set; } = string.Empty;

		public ApiImportAIControlWPF()
		{
			InitializeComponent();
			textBoxApiProvider.TextChanged += TextBoxApiProvider_TextChanged1;
		}

		private void TextBoxApiProvider_TextChanged1(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			// Stored even when too long, so ValidateInput must still run before processing.
			ApiProvider = textBoxApiProvider.Text;

			if (IsInvalidLength(textBoxApiProvider.Text))
			{
				errorProvider.SetToolTipErrorText(Messages.ApiImport_ApiProvider_Limit.Text);
				return;
			}

			errorProvider.SetToolTipErrorText(string.Empty );
		}

		private bool IsInvalidLength(string text)
		{
			return text.Length > 100;
		}

		private void DisplayControlsForCapiUsingAi()
		{
		}

		/// <summary>
		/// Cancellation is rethrown to the caller. Any other error is shown in a dialog and makes
		/// the result null.
		/// </summary>
		public async Task<List<RestApiSet>> ProcessApiSourceAsync(
			CancellationTokenSource cancellationToken)
		{
			return await ProcessSourceAsync();
		}

		private async Task<List<RestApiSet>?> ProcessSourceAsync()
		{
			try
			{
				// Because of ConfigureAwait(false), the code after the await, including
				// FinalizeProcess in the finally block, may run off the UI thread.
				return await HandleCapiUsingAIAsync().ConfigureAwait(false);
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception e)
			{
				InfoBoxWPF.ShowError(e);
				return null;
			}
			finally
			{
				FinalizeProcess();
			}
		}

		private void FinalizeProcess()
		{
			UnsubscribeApiSetHandler?.Invoke();
			ProgressForm.Write(CapiBuilderState.Finished);
		}

		private async Task<List<RestApiSet>?> HandleCapiUsingAIAsync()
		{
			Initialize();

			return await _capiHandler.BuildCapi(ApiProvider).ConfigureAwait(false);
		}

		private void Initialize()
		{
			// Handlers are added on every run and are not removed in this class.
			InitializeEvents();
			InitializeProgressForm();
		}

		private void InitializeEvents()
		{
			_capiHandler.ProgressUpdateRequested  += CapiHandler_ProgressUpdateRequestedAsync;
			_capiHandler.EndpointSelectionRequested += CapiHandler_EndpointSelectionRequested;
		}

		private void InitializeProgressForm()
		{
			// The progress range runs from 0 to the numeric value of the Finished state, the state
			// that FinalizeProcess writes last.
			ProgressForm.SetProgressParameters(0, 0, (int)CapiBuilderState.Finished);
			ProgressForm.Write(CapiBuilderState.Initialization);
		}

		private void CapiHandler_EndpointSelectionRequested(CapiBuilderState state)
		{
			ProgressForm.Write(state);
		}

		/// <summary>
		/// This is an async void event handler, so exceptions are handled here. A ServiceException
		/// finalizes the handler and tells the user that the service is unavailable. An
		/// AggregateException is swallowed.
		/// </summary>
		private async void CapiHandler_ProgressUpdateRequestedAsync()
		{
			try
			{
				await HandleState();
			}
			catch (ServiceException)
			{
				_capiHandler.FinalizeProcess();
				InfoBoxWPF.ShowMessage(Messages.TheOpenAIApiIsCurrentlyUnavailable.Text);
			}
			catch (AggregateException)
			{
				// ignore
			}
		}

		private async Task HandleState()
		{
			// The state is fetched from CapiRequestHandler, not taken from the event.
			var state = await CapiRequestHandler.CapiBuilderProgress();
			ProgressForm.Write(state);
		}

		public bool ValidateInput()
		{
			// Rejects null, empty or whitespace-only names and names longer than 100 characters;
			// for example, 101 characters fails and 100 passes.
			if (string.IsNullOrWhiteSpace(ApiProvider) || IsInvalidLength(ApiProvider))
			{
				InfoBoxWPF.ShowValidation(null, Messages.ApiImport_ApiProvider_Warning.Text);
				return false;
			}

			return true;
		}
	}
}
