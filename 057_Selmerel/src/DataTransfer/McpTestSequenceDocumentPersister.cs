/*
 * Reads and writes McpTestSequenceDocument instances through the shared object persister. A save
 * fills an empty sequence name and an empty document description from the file name. A load
 * reconnects test cases that came back without a function definition to one of the document's
 * available functions. CreateAndSaveInstance writes a new default document to a path.
 */
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.DataTransfer;

public class McpTestSequenceDocumentPersister : ObjectPersister<McpTestSequenceDocument>
{
	public McpTestSequenceDocumentPersister(IProjectContext? repository = null, bool isRuntime = false) 
		: base("Catalog Document", "CatalogDocument")
	{
		IsRuntime = isRuntime;
		Archive = repository;
	}

	public McpTestSequenceDocument LoadFromXml(string xml)
	{
		var clone = (McpTestSequenceDocument)XmlConverter.XmlToClassObject(xml, typeof(McpTestSequenceDocument));
		return clone;
	}

	public void CreateAndSaveInstance(string filePath)
	{
		var document = new McpTestSequenceDocument();
		// The default sequence name is not empty, so the file-name fallback in PerformPreSave does
		// not rename this sequence.
		SaveXmlToFile(document, filePath, null);
	}

	protected override void PerformPreSave(McpTestSequenceDocument obj, string filePath)
	{
		// The null test keeps a missing sequence from being dereferenced; only a present sequence
		// with a null or empty name takes the file name.
		if (string.IsNullOrEmpty(obj.TestSequence?.Name) && obj.TestSequence is not null)
		{
			obj.TestSequence.Name = FilePath.GetFileNameWithoutExtension(filePath);
		}
		
		if (string.IsNullOrEmpty(obj.Description))
		{
			obj.Description = FilePath.GetFileNameWithoutExtension(filePath);
		}
		
		base.PerformPreSave(obj, filePath);
	}
	
	protected override void PerformPostLoad(McpTestSequenceDocument obj, string filePath)
	{
		if (obj.TestSequence?.TestCases != null)
		{
			foreach (var testCase in obj.TestSequence.TestCases)
			{
				// Links are restored only for cases that lack a definition; the function is the
				// longest name that the case name equals or starts with before an underscore, so
				// "search_documents_Test_1" looks up "search_documents".
				if (testCase.FunctionDefinition == null && !string.IsNullOrEmpty(testCase.Name))
				{
					// Matching is ordinal and case-sensitive; with no match the definition stays
					// null, and Verify later reports that as an error.
					testCase.FunctionDefinition = obj.AvailableFunctions.OrderByDescending(f => f.Name.Length).FirstOrDefault(f =>
						testCase.Name == f.Name || testCase.Name.StartsWith(f.Name + "_", StringComparison.Ordinal));
				}
			}
		}
		
		base.PerformPostLoad(obj, filePath);
	}
}
