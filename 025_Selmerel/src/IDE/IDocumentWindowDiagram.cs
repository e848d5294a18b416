/*
 * File-based document window whose diagram can be redrawn and recoloured.
 */
namespace Selmerel.IDE
{
    public interface IDocumentWindowDiagram : IDocumentWindowFile
    {
        void RefreshDiagram();
        void SetDiagramColor();
    }
}
