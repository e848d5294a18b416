/*
 * Generates CRUD dataflow documents for database endpoints and reports progress in a trace
 * session. SetSession creates the session and opens it in the job monitoring window. Run then
 * generates flows for all endpoints in parallel into a shared concurrent bag, saves each collected
 * document one by one and refreshes the project. Every start, completion and failure is written as
 * a trace item tagged with the session id, so SetSession has to run before Run for the items to
 * land in the new session.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Selmerel.IDE;
using static System.String;

namespace Selmerel.ServerManager
{
    public class CrudFlowGenerator : DisposableBase
    {
        /// <summary>
        /// Stays at its default of 0 until SetSession assigns the id returned by the server.
        /// </summary>
        private long SessionId;

        public void SetSession()
        {
            var session = new TraceSession
            {
                Document = string.Empty,
                SessionName = Localizable.Strings.CrudSessionName,
                Description = Localizable.Strings.CrudSessionName,
            };

            SessionId = JaldaLinContext.Client.Servers.Current.CreateNewTraceSession(session);

            MonitorDeployment(SessionId, Localizable.Strings.CrudSessionName);
        }

        public void Run(CrudEndpointsDictionary endpoints)
        {
            // At most three endpoints are processed at once; Generate catches its own exceptions,
            // so one failing endpoint does not stop the rest.
            Parallel.ForEach(endpoints.Values, new ParallelOptions { MaxDegreeOfParallelism = 3 }, Generate);

            // Saving starts only after all generation has finished and runs on the calling thread;
            // a ConcurrentBag has no fixed order, so documents may be saved in any order.
            Documents.ForEach(Save);

            JaldaLinContext.ProjectController?.RefreshProject(true);
        }

        /// <summary>
        /// A concurrent collection because Generate adds to it from several parallel threads.
        /// </summary>
        private readonly ConcurrentBag<CrudGeneratedFlowInfo> Documents = [];

        /// <summary>
        /// Blocks on the async server call through .Result. An empty flow returns without a
        /// completion message, and any exception, deserialization included, becomes an error trace
        /// item.
        /// </summary>
        public void Generate(DbEndpointCrudInfo crudInfo)
        {
            try
            {
                Starting(crudInfo);

                string flow = JaldaLinContext
                    .Client.Servers.CurrentAsync.GetCrudGenerationFlow(crudInfo).Result;

                if (IsNullOrEmpty(flow)) return;

                var dataflow = (RDataflowDocument)XmlConverter.XmlToClassObject(flow, typeof(RDataflowDocument));

                var range = new CrudGeneratedFlowInfo
                {
                    Document = dataflow,
                    TableInfo = crudInfo.TableInfo,
                    ServerName = crudInfo.DbInfo.Server
                };
                
                Documents.Add(range);
                
                Completed(crudInfo, dataflow.Name);
            }
            catch (Exception exc)
            {
                var item = new TraceItem(exc.Message, TraceSeverity.Error)
                {
                    TraceSessionId = SessionId,
                    ServerName = JaldaLinContext.Client.Servers.Current.Name,
                    ErrorInfo = new ErrorInfo(exc),
                    CreateDtTm = DateTime.Now
                };

                WriteTrace(item);
            }
        }

        private void Completed(DbEndpointCrudInfo crudInfo, string name)
        {
            string message = string.Format(Localizable.Strings.GeneratedCrud,
                                           name,
                                           crudInfo.Method.GetDescription().ToUpper(),
                                           crudInfo.Resource,
                                           crudInfo.TableInfo.Name);
            Write(message);
        }

        private void Write(string msg)
        {
            var item = new TraceItem(msg, TraceSeverity.Info)
            {
                TraceSessionId = SessionId,
                ServerName = JaldaLinContext.Client.Servers.Current.Name,
                CreateDtTm = DateTime.Now
            };

            WriteTrace(item);
        }

        private void Starting(DbEndpointCrudInfo crudInfo)
        {
            string message = string
                .Format(Localizable.Strings.GeneratingCrud,
                        crudInfo.Method.GetDescription().ToUpper(),
                        crudInfo.Resource,
                        crudInfo.TableInfo.Name);

            Write(message);
        }

        public void Save(CrudGeneratedFlowInfo info)
        {
            JaldaLinContext.Client.ProjectController.SaveCrudFlow(info);
        }

        private void WriteTrace(TraceItem item)
        {
            JaldaLinContext.Client.Servers.Current.WriteTrace(item);
        }

        public void MonitorDeployment(long traceSessionId, string title)
        {
            // The session id is appended to the title, so session 42 shows as the session name
            // followed by " 42"; the same text is used for both labels.
            title = $"{title} {traceSessionId}";
            ((JobMonitoringTabControl)IdeManager.Instance.GetDockableWindowInnerControl("TransferProgressAndLog")).AddTraceProcess(traceSessionId, $"{title}", $"{title}");
            IdeManager.Instance.ActivateDockableWindow("TransferProgressAndLog", true);
        }
    }
}
