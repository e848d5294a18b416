/*
 * Sends an AVD provisioning request for an organization to a fixed storage queue, creating the
 * queue when it is missing.
 */
using Selmerel.Core.Multitenancy;
using Azure.Storage.Queues;

namespace MultitenantLandlordService.Services
{
    public class ResourceQueueService
    {
        private readonly string _queueName;
        private readonly string _connectionString;

        public ResourceQueueService(AppConfig appConfig)
        {
            _queueName = "avd-provisioning-queue";
            _connectionString = appConfig?.AzureAvdQueueConnectionString;
        }

        public async Task EnqueueAVDProvisioningAsync(string organizationName)
        {
            // A new QueueClient is built on each call from the connection string read at
            // construction.
            QueueClient queueClient = new QueueClient(_connectionString, _queueName);
            await queueClient.CreateIfNotExistsAsync();

            if (queueClient.Exists())
            {
                // Resource names are the organization name with fixed prefixes; "org1" gives
                // hostpool-org1, appgroup-org1 and workspace-org1.
                var messageData = new
                {
                    HostPool = "hostpool-" + organizationName,
                    AppGroup = "appgroup-" + organizationName,
                    OrganizationName = organizationName,
                    Workspace = "workspace-" + organizationName
                };
                string messageJson = Newtonsoft.Json.JsonConvert.SerializeObject(messageData);

                // The body is the UTF-8 JSON encoded as Base64, so a reader must decode it before
                // parsing.
                await queueClient.SendMessageAsync(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(messageJson)));
            }
        }
    }
}
