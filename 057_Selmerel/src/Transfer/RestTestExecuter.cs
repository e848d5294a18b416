/*
 * Runs one REST test case as either a baseline capture or a regression check, and records the
 * outcome as a regression record in the host database. The constructor deserializes the test
 * document from the job XML and picks a flow builder for the job's regression type. For a
 * regression run with random input data, it reuses the input text stored with the baseline record.
 * Init must then build the flow and save it to disk before StartJob is called. StartJob writes a
 * record at once, returns its id, and runs the flow preview on a background task, which saves the
 * record again with the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using System.Data;
using Selmerel.Oql;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Dataflow;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Holds the generated flow, the latest output and the builder between Init, StartJob and the
    /// background run, so an instance serves one job.
    /// </summary>
    public class RestTestExecuter
    {
        private readonly TestCaseDocumentRestApi _SourceDocument;
        private readonly IJob _SourceJob;
        private readonly RestTestFlowBuilderBase _FlowBuilder;
        private DataflowDocument _Flow;
        private Job FlowJob { get; set; }

        public AObject OutputData { get; private set; }

        public TransferServer Server { get; set; }

        public RestTestExecuter(IJob job, TransferServer server)
        {
            Server = server;
            // The job carries the test document as XML; a document of another type fails this cast
            // with an exception.
            _SourceDocument = (TestCaseDocumentRestApi)XmlConverter.XmlToClassObject(job.TransferObjectXml, typeof(TestCaseDocumentRestApi));
            _FlowBuilder = RestTestFlowBuilderBase.CreateBuilder(_SourceDocument, job.RegressionType);
            // Runs before Init builds the flow, so the baseline's input text becomes the default
            // of the RestInput parameter that feeds the request body.
            if (job.RegressionType == RegressionType.Current && _SourceDocument.ItemData.UseRandomInputData)
            {
                SetInputText();
            }
            _SourceJob = job;
        }

        private void SetInputText()
        {
            RegressionInfoQueryFilter filter = new()
            {
                RegressionType = RegressionType.Baseline,
                SourceName = _SourceDocument.Name
            };
            // Blocks on the asynchronous query and takes the first baseline record whose source
            // name matches this test document.
            var baslineInfo = Server.GetRegressionInfo(filter, _SourceJob?.UserInfo).Result.FirstOrDefault();
            if (baslineInfo == null)
            {
                throw new Exception(Strings.NoBaslineData);
            }
            _FlowBuilder.InputText = baslineInfo.InputText;
        }

        public void Init()
        {
            BuildAndSave();
        }

        public Response<long> StartJob(UserInfo userInfo)
        {
            var result = new Response<long>();

            // Any regression type other than Current or Baseline returns an empty response with no
            // result set.
            if (_SourceJob.RegressionType == RegressionType.Current)
            {
                result = PerformRegression();
            }
            else if (_SourceJob.RegressionType == RegressionType.Baseline)
            {
                // Only a baseline run also starts the saved flow as a regular job; both run types
                // then preview the flow themselves.
                Server.JobManager.StartJob(FlowJob, userInfo);
                result = PerformBaseline();
            }

            return result;
        }

        private Response<long> PerformRegression()
        {
            var saveResult = PerformSave();
            // The preview runs on the thread pool, so the caller gets the id of the record saved
            // just above before any output exists; the same record is updated when the run ends.
            Task.Factory.StartNew(() =>
            {
                RunRegressionAndSave();
            });
            return saveResult;
        }

        private Response<long> PerformBaseline()
        {
            var saveResult = PerformSave();
            Task.Factory.StartNew(() =>
            {
                RunBaselineAndSave();
            });
            return saveResult;
        }

        private void RunBaselineAndSave()
        {
            // Previews only the REST action's output, limited to fifty rows, and keeps it as the
            // baseline result.
            var engine = new DataflowPreviewEngine(_Flow, "RestApiCall", DataPreviewType.Fiftyrows, false);
            OutputData = engine.GetViewData();
            PerformSave();
        }

        private void RunRegressionAndSave()
        {
            // Previews the reconcile action, so each row carries a $ReconcileResult that
            // HasChanged inspects when the record is saved.
            var engine = new DataflowPreviewEngine(_Flow, "ReconcileWithBaseline", DataPreviewType.Fiftyrows, false);
            OutputData = engine.GetViewData();
            PerformSave();
        }

        /// <summary>
        /// Upserts the record keyed by source name and regression type, then queries it back to
        /// return its database id.
        /// </summary>
        private Response<long> PerformSave()
        {
            Response<long> results = new();
            var regressionPersister = new RegressionInfoPersister();
            using (IDbConnection connection = _SourceJob.Host.CreateAndOpenConnection(HostConnectionUsage.ImportExport))
            {
                // Built only to supply the source name and regression type for the lookup; the
                // saved record is built again below with the existing id.
                var regressionTocheck = CreateRegressionInfo();

                var regressionData = regressionPersister.Query(new RegressionInfoQueryFilter
                {
                    SourceName = regressionTocheck.SourceName,
                    RegressionType = regressionTocheck.RegressionType
                }, connection).FirstOrDefault();

                var regressionToSave = CreateRegressionInfo(regressionData);

                if (regressionData == null)
                {
                    regressionPersister.Save(regressionToSave, connection);
                    results.Result = regressionPersister.Query(
                       new RegressionInfoQueryFilter
                       {
                           SourceName = regressionToSave.SourceName,
                           RegressionType = regressionToSave.RegressionType
                       },
                       connection).FirstOrDefault().Id;
                }
                else
                {
                    regressionPersister.Update(regressionToSave, connection);
                    results.Result = regressionPersister.Query(
                       new RegressionInfoQueryFilter
                       {
                           SourceName = regressionToSave.SourceName,
                           RegressionType = regressionToSave.RegressionType
                       },
                       connection).FirstOrDefault().Id;
                }

                return results;
            }
        }

        /// <summary>
        /// Snapshots the current state into a record; DataChanged is set only once output exists,
        /// so the first save, made before the run, leaves it unset.
        /// </summary>
        private RegressionInfo CreateRegressionInfo(RegressionInfo exisitng = null)
        {
            RegressionInfo regressionInfo = new()
            {
                OutputData = OutputData,
                InputText = _FlowBuilder.InputText,
                FlowName = FilePath.GetFileName(_Flow.Name),
                SourceName = _SourceDocument.Name,
                RegressionType = _SourceJob.RegressionType,
                ServerName = Server.Name
            };
            if (OutputData != null)
            {
                regressionInfo.DataChanged = HasChanged(OutputData);
            }

            if (exisitng != null)
            {
                // Carrying over the existing id makes the Update in PerformSave replace that
                // record instead of adding a second one.
                regressionInfo.Id = exisitng.Id;
            }
            return regressionInfo;
        }

        public IEnumerable<RegressionInfo> GetRegressionInfo(RegressionInfoQueryFilter filter)
        {
            var regressionPersister = new RegressionInfoPersister();
            using (IDbConnection connection = _SourceJob.Host.CreateAndOpenConnection(HostConnectionUsage.ImportExport))
            {
                var regressionResults = regressionPersister.Query(filter, connection);

                return regressionResults;
            }
        }

        /// <summary>
        /// True as soon as any top-level row, or any nested member row, reports a reconcile result
        /// other than Unchanged.
        /// </summary>
        private bool HasChanged(AObject data)
        {
            foreach (ADataRow r in data.rows)
            {
                if (HasChanged(r))
                {
                    return true;
                }
            }
            return false;
        }

        private bool HasChanged(ADataRow row)
        {
            // Compares by string form, so a row is changed when its $ReconcileResult is anything
            // other than "Unchanged"; rows without that value are checked only through their
            // members.
            if (row.HasValues && row.values.Contains("$ReconcileResult"))
            {
                if ((row.values["$ReconcileResult"].value).ToString() != ReconcileResultType.Unchanged.ToString())
                {
                    return true;
                }
            }
            foreach (ADataRow r in row.members)
            {
                if (HasChanged(r))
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
        /// The flow document's name is the full path chosen by the builder, so the flow is saved in
        /// the test's regression folder.
        /// </summary>
        private void SaveFlow()
        {
            FlowJob = new Job(_Flow, _Flow.Name);
            _Flow.Save(_Flow.Name);
        }

        private void BuildFlow()
        {
            _Flow = _FlowBuilder.Build();
        }
    }
}
