/*
 * Internal contract for objects carrying a settable ApiRuntimeContext.
 */
namespace Selmerel.Transfer.Server
{
    internal interface IHasApiPipelineContext
    {
        ApiRuntimeContext ApiContext { get; set; }
    }
}
