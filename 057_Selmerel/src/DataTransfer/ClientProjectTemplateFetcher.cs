/*
 * Fetches AI templates for the session's client from the tenant's communication manager and merges
 * them with the base class's default templates, with client templates winning on name.
 */
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer
{
    public class ClientProjectTemplateFetcher : TemplateFetcher
    {
        public ClientProjectTemplateFetcher(AiAgentSessionBase session) : base(session)
        {
        }

        public override async Task<AiTemplate[]> Fetch()
        {
            var host = JaldaLinContext.GetInstance(TenantContext.TenantName);

            var clientRequest = new AiClientProjectTemplateRequest(Session.ClientId, System.Guid.NewGuid());

            IAiCommunicationManager manager = host?.AiCommunicationManager;
            if (manager == null)
            {
                // With no manager the result is empty, without falling back to the defaults.
                return System.Array.Empty<AiTemplate>();
            }

            var response = await ((AiCommunicationManager)manager).SendClientProjectTemplateRequest(clientRequest);

            // Only a failure that carries an error message throws; a failure without one goes on
            // to read response.Templates.
            if (!response.Success && !string.IsNullOrEmpty(response.ErrorMessage))
            {
                throw new System.Exception(response.ErrorMessage);
            }

            var clientTemplates = response.Templates.Select(XmlConverter.XmlToClassObject<AiTemplate>).ToArray();

            var defaultTemplates = await base.Fetch();

            // Client templates come first and GroupBy keeps first occurrences in order, so client
            // [A, B] and defaults [B, C] give [A, B, C] with the client's B.
            return clientTemplates.Concat(defaultTemplates).GroupBy(t => t.Name).Select(g => g.First())
                .ToArray();
        }
    }
}
