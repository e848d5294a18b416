/*
 * Plain holder that pairs an agent name with its URL.
 */
namespace Selmerel.Core
{
    public class AgentConnectionInfo
    {
        public string AgentName;
        public string Url;

        public AgentConnectionInfo()
        {
        }
    }
}
