/*
 * Runs a REST API test case either as a baseline capture or as a regression check against that
 * baseline. The constructor reads the test case from the job's XML and picks a flow builder by
 * regression type. Init builds and saves the dataflow, and it must run before StartJob, which uses
 * that flow and its job. StartJob stores a RegressionInfo record right away and returns its id. A
 * background task then runs the flow's preview engine and saves the record again with the output
 * data, one record per source name and regression type, updated in place on later runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.DataTransfer
{
    public class RestTestExecuter
    {
        RestTestFlowBuilderBase _FlowBuilder { get; set; }
        private IJob _SourceJob { get; set; }
        private Job FlowJob { get; set; }
        private TestCaseDocumentRestApi _SourceDocument { get; set; }
        private DataflowDocument _Flow { get; set; }
        public AObject OutputData { get; private set; }
        public TransferServer Server { get; set; }

        public RestTestExecuter(IJob job, TransferServer server)
        {
            Server = server;
            _SourceDocument = (TestCaseDocumentRestApi)XmlConverter.XmlToClassObject(job.TransferObjectXml, typeof(TestCaseDocumentRestApi));
            _FlowBuilder = RestTestFlowBuilderBase.CreateBuilder(_SourceDocument, job.RegressionType);
            // A current run with random input replays the baseline's stored input text, so both
            // runs send the same data.
            if (job.RegressionType == RegressionType.Current && _SourceDocument.ItemData.UseRandomInputData)
            {
                SetInputText();
            }
            _SourceJob = job;
        }

        /// <summary>
        /// Looks up the stored baseline for this test case and copies its input text into the
        /// builder. With no baseline there is nothing to replay, so an exception with a localized
        /// message is thrown.
        /// </summary>
        private void SetInputText()
        {
            var filter = new RegressionInfoQueryFilter()
            {
                RegressionType = RegressionType.Baseline,
                SourceName = _SourceDocument.Name
            };
            // .Result blocks until the server query completes; only the first matching record is
            // used.
            var result = Server.GetRegressionInfo(filter, _SourceJob?.UserInfo).Result.FirstOrDefault();
            if (result == null)
            {
                throw new Exception(Localizable.Strings.NoBaslineData);
            }

            _FlowBuilder.InputText = result.InputText;
        }

        public void Init()
        {
            BuildAndSave();
        }

        /// <summary>
        /// Regression types other than Current and Baseline return an empty response without
        /// running anything.
        /// </summary>
        public Response<long> StartJob(UserInfo userInfo)
        {
            Response<long> response = new Response<long>();
            if (_SourceJob.RegressionType == RegressionType.Current)
            {
                response = PerformRegression();
            }
            else if (_SourceJob.RegressionType == RegressionType.Baseline)
            {
                // For a baseline the flow job is also started through the job manager, before the
                // preview run.
                Server.JobManager.StartJob(FlowJob, userInfo);
                response = PerformBaseline();
            }

            return response;
        }

        /// <summary>
        /// The returned id comes from the first save, made before the run produces output. The
        /// background task later overwrites that record with output and the changed flag, and
        /// exceptions inside it do not reach the caller.
        /// </summary>
        private Response<long> PerformRegression()
        {
            var response = PerformSave();
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                RunRegressionAndSave();
            });
            return response;
        }

        private Response<long> PerformBaseline()
        {
            var response = PerformSave();
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                RunBaselineAndSave();
            });
            return response;
        }

        private void RunBaselineAndSave()
        {
            // Previews the action named RestApiCall with fifty rows and captures the API response
            // as output data.
            var engine = new DataflowPreviewEngine(_Flow, "RestApiCall", DataPreviewType.Fiftyrows, false);
            OutputData = engine.GetViewData();
            PerformSave();
        }

        private void RunRegressionAndSave()
        {
            // Previews the reconcile action, whose rows carry the $ReconcileResult values that
            // HasChanged inspects.
            var engine = new DataflowPreviewEngine(_Flow, "ReconcileWithBaseline", DataPreviewType.Fiftyrows, false);
            OutputData = engine.GetViewData();
            PerformSave();
        }

        /// <summary>
        /// Works as an upsert: it finds a record with the same source name and regression type and
        /// reuses its Id so Update targets it; otherwise it inserts. The record is queried again
        /// afterwards to return its database Id.
        /// </summary>
        private Response<long> PerformSave()
        {
            Response<long> response = new Response<long>();
            var persister = new RegressionInfoPersister();
            using var connection = _SourceJob.Host.CreateAndOpenConnection(HostConnectionUsage.Metadata);
            var info = CreateRegressionInfo();
            var existing = persister.Query(
                new RegressionInfoQueryFilter()
                    { SourceName = info.SourceName, RegressionType = info.RegressionType }, connection).FirstOrDefault();
            info = CreateRegressionInfo(existing);
            if (existing == null)
            {
                persister.Save(info, connection);
                response.Result = persister.Query(
                    new RegressionInfoQueryFilter()
                        { SourceName = info.SourceName, RegressionType = info.RegressionType }, connection).FirstOrDefault().Id;
            }
            else
            {
                persister.Update(info, connection);
                response.Result = persister.Query(
                    new RegressionInfoQueryFilter()
                        { SourceName = info.SourceName, RegressionType = info.RegressionType }, connection).FirstOrDefault().Id;
            }

            return response;
        }

        /// <summary>
        /// Snapshots the current state into a record. DataChanged is set only when output data
        /// exists, and Id only when an existing record is passed.
        /// </summary>
        private RegressionInfo CreateRegressionInfo(RegressionInfo exisitng = null)
        {
            var returnValue = new RegressionInfo()
            {
                OutputData = OutputData,
                InputText = _FlowBuilder.InputText,
                FlowName = FilePath.GetFileName(_Flow.Name),
                SourceName = _SourceDocument.Name,
                RegressionType = _SourceJob.RegressionType,
                ServerName = Server.Name,
            };

            if (OutputData != null)
            {
                returnValue.DataChanged = HasChanged(OutputData);
            }

            if (exisitng != null)
            {
                returnValue.Id = exisitng.Id;
            }

            return returnValue;
        }

        public IEnumerable<RegressionInfo> GetRegressionInfo(RegressionInfoQueryFilter filter)
        {
            var persister = new RegressionInfoPersister();
            using var connection = _SourceJob.Host.CreateAndOpenConnection(HostConnectionUsage.Metadata);
            return persister.Query(filter, connection);
        }

        /// <summary>
        /// True as soon as any row at any depth has a $ReconcileResult other than Unchanged. Rows
        /// without that value are only searched through their members.
        /// </summary>
        private bool HasChanged(AObject data)
        {
            foreach (var row in data.rows)
            {
                if (HasChanged(row))
                {
                    return true;
                }
            }

            return false;
        }

        private bool HasChanged(ADataRow row)
        {
            if (row.HasValues && row.values.Contains("$ReconcileResult"))
            {
                if (row.values["$ReconcileResult"].value.ToString() !=
                    ReconcileResultType.Unchanged.ToString())
                {
                    return true;
                }
            }

            foreach (var childRow in row.members)
            {
                if (HasChanged(childRow))
                {
                    return true;
                }
            }

            return false;
        }

        private void BuildAndSave()
        {
            BuildFlow();
            SaveFlow();
        }

        /// <summary>
        /// Wraps the built flow in the Job that StartJob starts for baselines, then saves the flow
        /// under its own name.
        /// </summary>
        private void SaveFlow()
        {
            FlowJob = new Job(_Flow, _Flow.Name, null, true);
            _Flow.Save(_Flow.Name);
        }

        private void BuildFlow()
        {
            _Flow = _FlowBuilder.Build();
        }
    }
}
