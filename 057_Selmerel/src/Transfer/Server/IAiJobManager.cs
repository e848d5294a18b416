/*
 * Job manager with an AiServerContext that the init accessor lets be set only during object
 * initialisation.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public interface IAiJobManager : IJobManager
    {        
        AiServerContext ServerContext { get; init; }
    }
}
