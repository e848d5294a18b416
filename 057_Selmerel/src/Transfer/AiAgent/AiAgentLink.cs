/*
 * A directed edge between two nodes, carrying the document link's condition and incoming-link
 * strings as given.
 */
namespace Selmerel.Transfer.AiAgent;

public class AiAgentLink
{
    public AiAgentNode Start { get; set; }

    public AiAgentNode End { get; set; }

    public string Condition { get; set; }

    public string IncomingLink { get; set; }
}
