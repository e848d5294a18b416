using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.DataTransfer;

/// <summary>
/// Saves and loads MCP test sequence documents, filling in missing names and relinking function
/// definitions after load.
/// </summary>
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
		SaveXmlToFile(document, filePath, null);
	}

	protected override void PerformPreSave(McpTestSequenceDocument obj, string filePath)
	{
		// The sequence name and the document description are filled in separately, and both come
		// from the file name.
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
				// Links are restored only for cases that lack a definition; the function name is
				// the text before the first underscore, so "search_basic" looks up "search".
				if (testCase.FunctionDefinition == null && !string.IsNullOrEmpty(testCase.Name))
				{
					var functionName = testCase.Name.Split('_')[0]; 
					testCase.FunctionDefinition = obj.GetFunctionDefinition(functionName);
				}
			}
		}
		
		// Linking runs before the base post-load, against the function list the constructor
		// loaded.
		base.PerformPostLoad(obj, filePath);
	}
}
