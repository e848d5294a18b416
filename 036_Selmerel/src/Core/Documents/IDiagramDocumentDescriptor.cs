
/*
 * Extends a document descriptor so the current selection can be read as a string.
 */
namespace Selmerel.Core
{
	public interface IDiagramDocumentDescriptor : IDocumentDescriptor
	{
		string GetCurrentSelection();
	}
}
