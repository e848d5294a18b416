/*
 * Loads SQL code snippets from resources embedded in this assembly and keeps one array of them per
 * data provider type. The first read of Instance creates the object and fills the table through
 * LoadSnippets. LoadSnippetsFromResource reads Instance again, and this works because _Instance is
 * assigned before LoadSnippets runs. Most provider arrays start with the base snippet set and then
 * add provider-specific ones. Callers read an array through the indexer, which throws
 * KeyNotFoundException for a provider with no entry; ContainsKey can be checked first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using Selmerel.Core;

namespace Selmerel.QueryEditor.Controls.SqlEditor
{
	public class SnippetManager
	{
		static SnippetManager _Instance;
		readonly Dictionary<DataProviderType, ICodeSnippet[]> _ProviderSpecificSnippets =
			new Dictionary<DataProviderType, ICodeSnippet[]>();

		public static SnippetManager Instance
		{
			get
			{
				if (_Instance == null)
				{
					_Instance = new SnippetManager();
					LoadSnippets();
				}
				return _Instance;
			}
		}

		public ICodeSnippet[] this[DataProviderType providerType] => _ProviderSpecificSnippets[providerType];

		static void LoadSnippets()
		{
			var common = LoadSnippetsFromResource("BaseSqlSnippets.snippet");
			var sybase = LoadSnippetsFromResource("SybaseAndSqlServerSnippets.snippet");
			var sqlServer = LoadSnippetsFromResource("SqlServerSnippets.snippet");
			var orace = LoadSnippetsFromResource("OracleSnippets.snippet");
			var tables = LoadSnippetsFromResource("DB2Snippets.snippet");
			var access = LoadSnippetsFromResource("AccessSnippets.snippet");

			var snippets = new List<ICodeSnippet>();

			//SybaseAdoNet
			snippets.AddRange(common);
			snippets.AddRange(sybase);
			snippets.AddRange(sqlServer);
			Instance._ProviderSpecificSnippets[DataProviderType.Sybase] = snippets.ToArray();

			//Sybase
			snippets = new List<ICodeSnippet>();
			snippets.AddRange(common);
			snippets.AddRange(sybase);
			snippets.AddRange(sqlServer);
			Instance._ProviderSpecificSnippets[DataProviderType.Sybase] = snippets.ToArray();

			//SQL Server
			snippets = new List<ICodeSnippet>();
			snippets.AddRange(common);
			snippets.AddRange(tables);
			Instance._ProviderSpecificSnippets[DataProviderType.SqlServer] = snippets.ToArray();

			//Oracle
			snippets = new List<ICodeSnippet>();
			snippets.AddRange(common);
			snippets.AddRange(orace);
			Instance._ProviderSpecificSnippets[DataProviderType.Oracle] = snippets.ToArray();

			//Access
			snippets = new List<ICodeSnippet>();
			// Access takes a separately loaded base set in which LoadCommonSnippets has stripped
			// the schema prefixes, instead of the common set used by the other providers.
			snippets.AddRange(LoadCommonSnippets());
			snippets.AddRange(access);
			Instance._ProviderSpecificSnippets[DataProviderType.MSAccess] = snippets.ToArray();

			//ODBC
			snippets = new List<ICodeSnippet>();
			snippets.AddRange(common);
			Instance._ProviderSpecificSnippets[DataProviderType.ODBC] = snippets.ToArray();

			//Vertica
			snippets = new List<ICodeSnippet>();
			// Vertica gets an empty array, so the indexer returns no snippets for it instead of
			// throwing.
			Instance._ProviderSpecificSnippets[DataProviderType.Vertica] = snippets.ToArray();
		}

		static IEnumerable<ICodeSnippet> LoadCommonSnippets()
		{
			var snippets = LoadSnippetsFromResource("BaseSqlSnippets.snippet");
			// Each item is cast to CodeSnippet so its CodeText can be rewritten; for example
			// "SELECT * FROM [$schema$].[$table$]" becomes "SELECT * FROM [$table$]".
			foreach (CodeSnippet snippet in snippets)
			{
				snippet.CodeText = snippet.CodeText.Replace("[$schema$].", string.Empty);
				snippet.CodeText = snippet.CodeText.Replace("[$tableSchema$].", string.Empty);
			}
			return snippets;
		}

		static IEnumerable<ICodeSnippet> LoadSnippetsFromResource(string snippetResourceName)
		{
			// The manifest resource name is the namespace of this class, then
			// ".Sql_Editor.Snippets.", then the file name; GetManifestResourceStream returns null
			// when no resource has that name.
			string assemblyName = Instance.GetType().Namespace + ".Sql_Editor.Snippets." + snippetResourceName;
			Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(assemblyName);
			var serializer  = new CodeSnippetSerializer();
			return serializer.LoadFromStream(stream);
		}

		public bool ContainsKey(DataProviderType providerType)
		{
			return _ProviderSpecificSnippets.ContainsKey(providerType);
		}
	}
}
