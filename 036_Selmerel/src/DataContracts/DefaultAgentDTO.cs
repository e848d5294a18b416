/*
 * Data holders for a default agent (name, resource path, type) and for an agent path paired with a
 * project path.
 */
namespace Selmerel.DataContracts
{
    public class DefaultAgentDTO
    {
        public string AgentName { get; set; }

        public string AgentResourcePath { get; set; }

        public DefaultAgentType AgentType { get; set; }
    }

    public class DefaultAgentAddDTO
    {
        public string AgentPath { get; set; }
        public string ProjectPath { get; set; }
    }
}
