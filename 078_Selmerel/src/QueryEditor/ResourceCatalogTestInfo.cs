/*
 * Prepares a test area beside a given project: a timestamp-named folder next to the project file,
 * a newly saved project file inside it, and the path that an archive of the project would have
 * there. InitializeArchiveAndProject sets every path property in one pass and also lists the
 * project's files that have the record description extension. These properties stay null until it
 * is called.
 */
using System;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Versioning;
using Google.Protobuf.WellKnownTypes;

namespace Selmerel.QueryEditor
{
	public class ResourceCatalogTestInfo
	{
		public readonly string ProjectPath;

		public ResourceCatalogTestInfo(string projectPath)
		{
			ProjectPath = projectPath;
		}

		public string ProjectDirectory { get; private set; }

		public string TestProjectPath { get; private set; }

		public string TestDirectory { get; private set; }

		public string ArchivePath { get; private set; }

		public string[] IncludedFilePaths { get; private set; }

		/// <summary>
		/// The order of steps matters: the test folder is placed under ProjectDirectory, and the
		/// test project and archive paths are placed under TestDirectory, so each step needs the
		/// one before it.
		/// </summary>
		public void InitializeArchiveAndProject(TestArchiveBuildingOptions options)
		{
			ProjectDirectory = BuildProjectDirectory();
			TestDirectory = BuildAndCreateTestDirectory();
			TestProjectPath = BuildTestProjectAndPath();
			ArchivePath = BuildArchivePath();

			var project = Project.Load(ProjectPath);

			// Extensions are compared after conversion to upper case, so the match ignores letter
			// case.
			IncludedFilePaths = project.GetFilePaths()
									   .Where(p => FilePath.GetExtensionWithoutDot(p).ToUpper() == FileType.RecordDescription.GetDescription().ToUpper())
									   .ToArray();
		}

		string BuildTestProjectAndPath()
		{
			var projectName = FilePath.GetFileNameWithoutExtension(ProjectPath);
			var path = FilePath.Combine(TestDirectory, projectName + FileType.LorlaviaProject.GetExtention());

			var project = new Project();
			project.ProjectFile = new ProjectItemFile(FilePath.GetFileName(project.Name)) { ProjectType = ProjectType.FileSystem };
			project.Name = path;

			var persister = new ProjectPersister();
			persister.SaveXmlToFile(project, path);

			return path;
		}

		string BuildArchivePath()
		{
			var projectName = FilePath.GetFileNameWithoutExtension(ProjectPath);
			return FilePath.Combine(TestDirectory, projectName + FileType.Car.GetExtention());
		}

		string BuildProjectDirectory()
		{
			return FilePath.GetDirectoryName(ProjectPath, true);
		}

		string BuildAndCreateTestDirectory()
		{
			var testDirName = CreateTestFolderName();
			var testDirectory = FilePath.Combine(ProjectDirectory, testDirName);

			Directory.CreateDirectory(testDirectory);
			return testDirectory;
		}

		/// <summary>
		/// Uses the current time as whole Unix seconds, so two calls within the same second give
		/// the same folder name; Directory.CreateDirectory does nothing when that folder already
		/// exists.
		/// </summary>
		static string CreateTestFolderName()
		{
			return DateTime.Now.ToUniversalTimeWithMinMaxCheck().ToTimestamp().Seconds.ToString();
		}
	}
	/// <summary>
	/// Filetypes starts as an empty array rather than null.
	/// </summary>
	public class TestArchiveBuildingOptions
	{
		public FileType[] Filetypes { get; set; } = Array.Empty<FileType>();
	}
}
