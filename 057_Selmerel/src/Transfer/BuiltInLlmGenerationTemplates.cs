/*
 * Names the built-in LLM generation templates as string properties, each returning text identical
 * to its own property name.
 */
namespace Selmerel.Transfer
{
	public static class BuiltInLlmGenerationTemplates
	{
		public static string GenerateSql => "GenerateSql";
		public static string SemanticMatching => "SemanticMatching";
		public static string GenerateTableDescription => "GenerateTableDescription";
		public static string GetForeignKeys => "GetForeignKeys";
		public static string GetPrimaryKeys => "GetPrimaryKeys";
	}

}
