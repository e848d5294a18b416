/*
 * Starts a REST test job and later answers regression queries from the executer made by the latest
 * start. CreateAndStart checks licensing, builds a RestTestExecuter for the job, initializes and
 * starts it, and turns any exception into the returned response through ProcessException.
 * GetRegressionInfo reads from that same stored executer, so it only works after CreateAndStart
 * has been called at least once.
 */
using System;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using System.Collections.Generic;

namespace Selmerel.Transfer.Server
{
    internal class TestingServer : ServerComponentJobManager
    {
        private readonly TransferServer Server;
        private Dictionary<Guid, RestTestExecuter> _Resources { get; set; } = new();

        private RestTestExecuter _Executer;
        
        public TestingServer(IServerComponentHost host, TransferServer server) : base(host)
        {
            Server = server;
        }

        public Response<long> CreateAndStart(Job job, UserInfo userInfo)
        {
            // The licensing check sits outside the try, so its exceptions reach the caller instead
            // of being folded into a response.
            Host.CheckLicensing(userInfo);

            Response<long> response = new Response<long>();
            try
            {
                // The field is assigned before Init, so an executer whose Init or start throws
                // still replaces the previous one for GetRegressionInfo.
                _Executer = new RestTestExecuter(job, Server);

                _Executer.Init();

                response = _Executer.StartJob(userInfo);
            }
            catch (Exception ex)
            {
                response = ProcessException(ex, job, response);
            }

            return response;
        }


        public Response<IEnumerable<RegressionInfo>> GetRegressionInfo(RegressionInfoQueryFilter filter)
        {
            if (_Executer == null)
            {
                throw new ServerException(Localizable.Messages.TheJobHasNotBeenRunYet.Text);
            }
            var regressionInfos = _Executer.GetRegressionInfo(filter);

            var response = new Response<IEnumerable<RegressionInfo>>()
            {
                Result = regressionInfos
            };

            return response;
        }
    }
}
