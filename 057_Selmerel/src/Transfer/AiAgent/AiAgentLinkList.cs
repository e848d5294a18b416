/*
 * A plain list type for a node's incoming or outgoing links.
 */
namespace Selmerel.Transfer.AiAgent;

using System.Collections.Generic;

public class AiAgentLinkList : List<AiAgentLink>;
