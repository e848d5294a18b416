/*
 * Name, template name and file path held as public fields, with no behaviour.
 */
namespace Selmerel.DataContracts
{
	public class SourceMetaData
	{
		public string Name;
		public string TemplateName;
		public string FilePath;
	}
}
