using Selmerel.Core.AI;

namespace Selmerel.Core
{
    /// <summary>
    /// This interface is extension of ASiCA descriptor interface, 
    /// so to make active regions and pages works
    /// </summary>
    public interface IReportMinerDocumentWindowDescriptor : IDocumentDescriptor
    {
        AiReportMinerWindowInfo GetAiReportMinerWindowInfo();
        AiReportRegion GetTopMostRegion();
    }
}
