/*
 * Plain data holder for an archive job: project path, archive path, selected files, a dependency
 * list that both constructors start empty, and an API-deployment flag.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer.Server
{
	public class ArchiveInfo
	{
		public ArchiveInfo()
		{
			DependedFiles = new List<string>();
		}

		public ArchiveInfo(string projPath, string archivePath, string[] selectedFiles)
		{
			ProjectFile = projPath;
			ArchiveFile = archivePath;
			SelectedFiles = selectedFiles;
			DependedFiles = new List<string>();
		}

		public string ProjectFile { get; set; }

		public string ArchiveFile { get; set; }

		public string[] SelectedFiles { get; set; }

		public List<string> DependedFiles { get; set; }

		public bool IsApiDeployment { get; set; }
	}
}
