/*
 * Describes a document by its name and type, on top of a full description.
 */
using System.Xml.Serialization;


namespace Selmerel.Core
{
	public interface IDocumentDescriptor : IDescriptor
	{
		string GetDocumentName();
		string GetDocumentType();
    }
}
