/*
 * Reopens a recently used file. The caller sets FilePath, ProjectPath and DbInfo. The command then
 * opens the project if one is given, opens the file and, for a query editor window, connects it
 * with DbInfo.
 */
using Selmerel.Core;
using Selmerel.IDE;
using System.Threading.Tasks;

namespace Selmerel.QueryEditor
{
	public class QueryEditorCommandFileOpenMru : QueryEditorCommandFileOpen, IDontAddToList, IFileOpenMruCommand
	{
		public QueryEditorCommandFileOpenMru()
		{
			this.Name = "FileOpenMru";
			// Removes the Ctrl+O shortcut inherited from the open command.
			this.ShortcutKeys.Clear();
			this.IsAsync = true;
		}
        public DatabaseInfo DbInfo { get; set; }

        protected override async Task PerformAsync()
		{
            // Unlike the base command, this always uses the resource catalog context, even when a
            // project is open.
            var fileContext = JaldaLinContext.Client.ResourceCatalogContext;
			if (string.IsNullOrEmpty(FilePath))
				return;

			if (!IsSupportedType(FilePath))
				return;

			if (!string.IsNullOrWhiteSpace(ProjectPath))
			{
				// When the project controller is null, the project is not opened.
				var projectController = JaldaLinContext.Client.ProjectController;
				if (projectController != null)
					await projectController.OpenProjectAsync(ProjectPath,fileContext);
			}

			if (await PerformOpenAsync(FilePath, fileContext) is IQueryEditorWindow doc && DbInfo != null)
			{
				doc.DbInfo = DbInfo;
				// A failed connection leaves Connection null while DbInfo is still set.
				doc.Connection = OpenConnection(DbInfo);
			}
		}

		public override bool Enabled => true;
        public string FilePath { get; set; }
		public string ProjectPath { get; set; }
	}
}
