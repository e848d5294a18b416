/*
 * Drives an AI-assisted API build. It asks CapiRequestHandler for the provider's endpoint
 * categories, lets the user narrow them, asks again for the API data of the chosen ones, and turns
 * that data into RestApiSet objects through ApiBrowserCurlApiSetHandler. BuildCapi is the entry
 * point and runs retrieval, selection and build in that order; BaseUrl is filled only by the
 * retrieval step and read by the build step. A two-second timer raises ProgressUpdateRequested
 * while the AI calls are pending, and it is stopped on success, on failure and in a finally block.
 * Cancellation reaches the caller as OperationCanceledException; any other failure is shown in an
 * error box and yields an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Timers;
using System.Threading;
using System.Windows;
using Application = System.Windows.Application;
using System;

using Timer = System.Timers.Timer;

namespace Selmerel.QueryEditor.Api_Browser
{
    internal class ApiBrowserAiCapiHandler
    {
        public delegate void EndpointSelectionDelegate(CapiBuilderState state);
        public delegate void ProgressUpdateDelegate();
        public event ProgressUpdateDelegate ProgressUpdateRequested = delegate { };
        public event EndpointSelectionDelegate EndpointSelectionRequested = delegate { };
        /// <summary>
        /// Its token is checked only in ProcessAfterResponseReceived, after the build response has
        /// already arrived.
        /// </summary>
        public CancellationTokenSource CancellationToken { get; }  = new CancellationTokenSource();

        private readonly Timer _timer = new Timer();
        private string BaseUrl { get; set; } = string.Empty;

        /// <summary>
        /// Each call attaches Timer_Elapsed again, so calling it twice makes every tick raise
        /// ProgressUpdateRequested twice.
        /// </summary>
        public void InitializeTimer()
        {
            _timer.Interval = 2000;  // Fire every 2 seconds
            _timer.AutoReset = true; // Auto reset for continuous notifications
            _timer.Elapsed += Timer_Elapsed;
            _timer.Start();
        }

        public void StopTimer()
        {
            _timer.Stop();
        }
        public async Task<List<RestApiSet>> BuildCapi(string apiProvider)
        {
            var apiSets = new List<RestApiSet>();
            try
            {
                apiSets = await BuildApiSets(apiProvider);
            }
            catch (OperationCanceledException)
            {
                // Rethrown so the caller can tell a cancelled build from a failed one; the finally
                // block still stops the timer.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is reported to the user, and the method returns the empty list
                // created above.
                HandleException(ex);
            }
            finally
            {
                FinalizeProcess();
            }

            return apiSets;
        }

        private async Task<List<RestApiSet>> BuildApiSets(string apiProvider)
        {
            InitializeTimer();

            // With ConfigureAwait(false) the rest of this method may resume on a thread-pool
            // thread, which is why the selection dialog is opened through the application
            // Dispatcher.
            var allEndpoints = await RetrieveCapiEndpoints(apiProvider).ConfigureAwait(false);

            var selectedEndpoints = await ShowEndpointControlAsync(allEndpoints);

            // Null means the selection dialog returned no endpoint, so the second AI call is
            // skipped.
            if (selectedEndpoints != null)
            {
                var capi = await BuildCapiUsingAI(apiProvider, selectedEndpoints);
                return capi;
            }

            return new List<RestApiSet>(); // Return an empty list if no endpoints were selected
        }

        private void HandleException(Exception ex)
        {
            _timer.Stop();

            // Known failures map to localized messages; anything else shows the full exception
            // text, stack trace included.
            string message = ex switch
            {
                ServiceException => Localizable.Messages.TheOpenAIApiIsCurrentlyUnavailable.Text,
                NoEndpointsException => Localizable.Messages.NoEndpointsFound.Text,
                EmptyResponseException => Localizable.Messages.CouldNotGetResultFromAI.Text,
                _ => ex.ToString()
            };

            InfoBoxWPF.ShowError(ex, message);
        }

        private void ThrowIfEndpointsNull(List<string> endpoints)
        {
            // Null and empty lists both end the build, and the timer is stopped before the
            // exception unwinds.
            if (endpoints == null || !endpoints.Any())
            {
                _timer.Stop();
                throw new NoEndpointsException();
            }
            // Endpoints are not null or empty, so method will exit without doing anything.
        }

        public async Task<List<string>> RetrieveCapiEndpoints(string apiProvider)
        {
            var capiResponse = await CapiRequestHandler.GetCapiEndpointsUsingAI(apiProvider).ConfigureAwait(false);
            SetBaseInfo(capiResponse);
            return capiResponse.ApiCategories;
        }


        private async Task<List<string>> ShowEndpointControlAsync(List<string> endpoints)
        {
            ThrowIfEndpointsNull(endpoints);

            // A single category leaves nothing to choose, so the dialog is skipped and that
            // category is built directly.
            if (IsSingularEndpoint(endpoints))
            {
                return endpoints;
            }

            List<string> selectedEndpoints = new();

            bool? dialogResult = null;

            // The dialog has to be created and shown on the UI thread; InvokeAsync runs it there,
            // and the await resumes after ShowDialog returns.
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                var form = new FormApiBrowserSelectEndpointsWPF { Endpoints = endpoints };
                form.ShowDialog();
                dialogResult = form.DialogResult;
                selectedEndpoints = form.SelectedEndpoints;
            });

            // An empty selection becomes null so that BuildApiSets returns an empty list without
            // building.
            return selectedEndpoints.Any() ? selectedEndpoints : null;
        }


        private bool IsSingularEndpoint(List<string> endpoints)
        {
            return endpoints.Count == 1;
        }

        private FormApiBrowserSelectEndpointsWPF CreateAndInitializeForm(List<string> endpoints)
        {
            return new FormApiBrowserSelectEndpointsWPF
            {
                Endpoints = endpoints
            };
        }
        public async Task<List<RestApiSet>> BuildCapiUsingAI(string apiProvider, List<string> endpoints)
        {

            var capiData = await CapiRequestHandler.BuildCapiUsingAI(apiProvider, endpoints);

            ProcessAfterResponseReceived();

            var apiSetHandler = new ApiBrowserCurlApiSetHandler(BaseUrl)
            {
                ApiProvider = apiProvider
            };

            return apiSetHandler.HandleRestApiSetCurl(capiData);

        }

        private void ProcessAfterResponseReceived()
        {
            _timer.Stop();
            // Cancellation is checked only once the data has been fetched, so a cancel request
            // made during the call takes effect after the call finishes.
            CancellationToken.Token.ThrowIfCancellationRequested();
            EndpointSelectionRequested?.Invoke(CapiBuilderState.AiCapiBuilding);
        }
        private void SetBaseInfo(Core.CommonAIModels.CapiEndpointsResponse response)
        {
            // A null, blank or relative BaseUrl fails the check and is treated as finding no
            // endpoints. The check trims the value, but the untrimmed original is what gets
            // stored.
            bool isValidUrl = Uri.TryCreate(response.BaseUrl?.Trim(), UriKind.Absolute, out Uri _);

            if (!isValidUrl)
            {
                throw new NoEndpointsException();
            }

            BaseUrl = response.BaseUrl;

        }
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed can still be raised for a tick queued before Stop, and this check drops such
            // late ticks. The handler runs on a thread-pool thread, not the UI thread.
            if (!_timer.Enabled)
            {
                return;
            }

            ProgressUpdateRequested.Invoke();

        }

        public void FinalizeProcess()
        {
            _timer.Stop();
        }
    }
}
