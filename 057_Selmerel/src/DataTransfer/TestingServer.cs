/*
 * Runs REST test jobs for the server component host and answers regression queries from the most
 * recent run.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer
{
    internal class TestingServer : ServerComponentJobManager
    {
        private Dictionary<Guid, RestTestExecuter> _Resources { get; set; } = new Dictionary<Guid, RestTestExecuter>();
        /// <summary>
        /// Only the last started executer is kept, and GetRegressionInfo reads from it.
        /// </summary>
        private RestTestExecuter _Executer;
        private readonly TransferServer Server;

        public TestingServer(IServerComponentHost host, TransferServer server) : base(host)
        {
            Server = server;
        }

        public Response<long> CreateAndStart(Job job, UserInfo userInfo)
        {
            // Licensing is checked outside the try, so its failure reaches the caller rather than
            // being converted by ProcessException.
            Host.CheckLicensing(userInfo);

            var response = new Response<long>();
            try
            {
                _Executer = new RestTestExecuter(job, Server);
                _Executer.Init();

                response = _Executer.StartJob(userInfo);
            }
            catch (Exception ex)
            {
                // Failures while creating, initialising or starting the job are turned into the
                // returned response.
                response = ProcessException(ex, job, response);
            }

            return response;
        }

        public Response<IEnumerable<RegressionInfo>> GetRegressionInfo(RegressionInfoQueryFilter filter)
        {
            // Throws until CreateAndStart has assigned an executer.
            if (_Executer == null) throw new ServerException("The Job has not been run yet");
            var infoList = _Executer.GetRegressionInfo(filter);

            return new Response<IEnumerable<RegressionInfo>>()
            {
                Result = infoList
            };
        }
    }
}
