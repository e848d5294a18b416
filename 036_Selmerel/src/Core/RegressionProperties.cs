/*
 * Works out where regression-test files for a document live and reads or writes the monitoring
 * data kept there. Every path starts from a root directory (baseline or current, chosen by
 * RegressionType), adds the document's directory relative to the project path, then a folder named
 * after the document without its extension. The file-path methods add fixed suffixes such as
 * ".diff", ".err", ".trace" and ".status" inside that folder. WriteMonitoringInfo saves to the
 * trace path that GetTrace and GetErrorInfo later read back, so writers and readers must pass the
 * same document path and RegressionType. ProjectPath must be set before any path is built.
 */
using System;

using System.Xml.Serialization;


namespace Selmerel.Core
{
	[Serializable]
	public class RegressionProperties
	{
		/// <summary>
		/// Defaults to true until set otherwise.
		/// </summary>
		private bool _isRegressionBasic = true;

		/// <summary>
		/// The three directories start as empty FilePath objects rather than null.
		/// </summary>
		private FilePath _regressionBaselineDirectory = new FilePath();
		private FilePath _regressionCurrentDirectory = new FilePath();
		private FilePath _flowDestinationsDirectory = new FilePath();

		private string _projectPath;

		/// <summary>
		/// Defaults to 50 records.
		/// </summary>
		private long _dataValidationRecordsLimit = 50L;

		private bool _separateDestinationDirectories;

		public long DataValidationRecordsLimit
		{
			get => _dataValidationRecordsLimit;
			set => _dataValidationRecordsLimit = value;
		}

		public FilePath BaselineDirectory
		{
			get => _regressionBaselineDirectory;
			set => _regressionBaselineDirectory = value;
		}

		public FilePath CurrentDirectory
		{
			get => _regressionCurrentDirectory;
			set => _regressionCurrentDirectory = value;
		}

		public FilePath FlowDestinationsDirectory
		{
			get => _flowDestinationsDirectory;
			set => _flowDestinationsDirectory = value;
		}

		public bool SeparateDestinationDirectories
		{
			get => _separateDestinationDirectories;
			set => _separateDestinationDirectories = value;
		}

		public string ProjectPath
		{
			get => _projectPath;
			set => _projectPath = value;
		}

		public bool IsBasic
		{
			get => _isRegressionBasic;
			set => _isRegressionBasic = value;
		}

		/// <summary>
		/// If the relative path comes out as "sub\a.wf", the result is "&lt;baseline
		/// UNC&gt;\sub\a".
		/// </summary>
		public string GetBaselineDirectory(string documentFilePath)
		{
			var fileName = FilePath.GetFileNameWithoutExtension(documentFilePath);
			var projectRelativePath = FilePath.GetDirectoryName(
				FilePath.GetRelativePath(documentFilePath, _projectPath));
			var baselineDirectory = FilePath.Combine(BaselineDirectory?.UncPath, 
				FilePath.Combine(projectRelativePath, fileName));

			return baselineDirectory;
		}

		/// <summary>
		/// Same as GetBaselineDirectory, but rooted at CurrentDirectory.
		/// </summary>
		public string GetCurrentDirectory(string documentFilePath)
		{
			var fileName = FilePath.GetFileNameWithoutExtension(documentFilePath);
			var projectRelativePath = FilePath.GetDirectoryName(
				FilePath.GetRelativePath(documentFilePath, _projectPath));
			var currentDirectory = FilePath.Combine(CurrentDirectory?.UncPath,
				FilePath.Combine(projectRelativePath, fileName));
			return currentDirectory;
		}

		/// <summary>
		/// Only RegressionType.Current selects the current tree; every other value selects the
		/// baseline tree.
		/// </summary>
		public string GetDirectory(string documentFilePath, RegressionType regressionType)
		{
			return regressionType == RegressionType.Current ?
				GetCurrentDirectory(documentFilePath) :
				GetBaselineDirectory(documentFilePath);
		}

		/// <summary>
		/// Example: action "Sort" gives "&lt;regression folder&gt;\Sort.prof".
		/// </summary>
		public string GetActionFilePath(string documentFilePath, RegressionType regressionType, string actionName)
		{
			var fileName = $"{actionName}.prof";
			return FilePath.Combine(GetDirectory(documentFilePath, regressionType), fileName);
		}

		public string GetResultFilePath(string documentFilePath)
		{
			string strResultFile = FilePath.GetFileNameWithoutExtension(documentFilePath);
			strResultFile = strResultFile + ".diff";
			return FilePath.Combine(GetDirectory(documentFilePath, RegressionType.Current), strResultFile);
		}

		public string GetTextTableResultFilePath(string documentFilePath)
		{
			string strResultFile = FilePath.GetFileNameWithoutExtension(documentFilePath);
			strResultFile = strResultFile + "_TextTable.txt";
			return FilePath.Combine(GetDirectory(documentFilePath, RegressionType.Current), strResultFile);
		}

		/// <summary>
		/// Unlike the action-path methods, this one and the next two take the RegressionType first
		/// and the document path second.
		/// </summary>
		public string GetErrorFilePath(RegressionType regressionType, string documentFilePath)
		{
			string strErrorFile = FilePath.GetFileNameWithoutExtension(documentFilePath);
			strErrorFile = strErrorFile + ".err";
			return FilePath.Combine(GetDirectory(documentFilePath, regressionType), strErrorFile);
		}

		/// <summary>
		/// Gives the file that WriteMonitoringInfo saves to and GetTrace loads from.
		/// </summary>
		public string GetTraceFilePath(RegressionType regressionType, string documentFilePath)
		{
			string strTraceFile = FilePath.GetFileNameWithoutExtension(documentFilePath);
			strTraceFile = strTraceFile + ".trace";
			return FilePath.Combine(GetDirectory(documentFilePath, regressionType), strTraceFile);
		}

		/// <summary>
		/// Gives the file that GetMonitoringInfo loads.
		/// </summary>
		public string GetStatusFilePath(RegressionType regressionType, string documentFilePath)
		{
			string strStatusFile = FilePath.GetFileNameWithoutExtension(documentFilePath);
			strStatusFile = strStatusFile + ".status";
			return FilePath.Combine(GetDirectory(documentFilePath, regressionType), strStatusFile);
		}

		/// <summary>
		/// uncPath is used as the document path, so a later GetTrace call must pass the same path
		/// and RegressionType to find the file.
		/// </summary>
		public void WriteMonitoringInfo(IJobMonitoringInfo monitoringInfo, 
			RegressionType regressionType, string uncPath)
		{
			string traceFilePath = GetTraceFilePath(regressionType, uncPath);
			monitoringInfo.Save(traceFilePath);
		}

		/// <summary>
		/// Checks in order: a ".err" file wins; failing that, the error from a loaded trace;
		/// otherwise null.
		/// </summary>
		public ErrorInfo GetErrorInfo(RegressionType regressionType, string filePath)
		{
			var errorFile = GetErrorFilePath(regressionType, filePath);
			if (FilePath.FileExists(errorFile)) return ErrorInfo.Read(errorFile);

			if (FilePath.FileExists(GetTraceFilePath(regressionType, filePath)))
			{
				try
				{
					
					// Any exception while loading or reading the trace is swallowed, so a corrupt
					// trace yields null rather than an error.
					return GetTrace(regressionType, filePath)?.ErrorInfo;
				}
				catch 
				{
					// suppress it
				}
				
			}

			return null;
		}

		/// <summary>
		/// Reads the ".status" file, using the workflow loader for Wf and Wfs documents and the
		/// dataflow loader for every other type.
		/// </summary>
		public FlowMonitoringInfoBase GetMonitoringInfo(RegressionType regressionType, string filePath)
		{
			var statusFile = GetStatusFilePath(regressionType, filePath);

			var isWorkflow = IsWorkflow(filePath);

			return isWorkflow ? JobMonitoringInfo.Load(statusFile) : DataflowMonitoringInfo.Load(statusFile);
		}

		/// <summary>
		/// Same loader choice as GetMonitoringInfo, but reads the ".trace" file.
		/// </summary>
		public FlowMonitoringInfoBase GetTrace(RegressionType regressionType, string filePath)
		{
			var path = GetTraceFilePath(regressionType, filePath);

			var isWorkflow = IsWorkflow(filePath);

			return isWorkflow ? JobMonitoringInfo.Load(path) : DataflowMonitoringInfo.Load(path);
		}

		/// <summary>
		/// Only the Wfs and Wf file types count as workflows.
		/// </summary>
		private bool IsWorkflow(string filePath)
		{
			return filePath.GetFileType() == FileType.Wfs || filePath.GetFileType() == FileType.Wf;
		}

		/// <summary>
		/// Always under the current tree, as "&lt;action&gt;_diff.prof".
		/// </summary>
		public string GetActionDiffProfileFilePath(string documentFilePath, string actionName)
		{
			string fileName = $"{actionName}_diff.prof";
			return GetFullPath(documentFilePath, fileName);
		}

		/// <summary>
		/// Shared by the diff-file methods, which always resolve against the current tree.
		/// </summary>
		private string GetFullPath(string documentFilePath, string fileName)
		{
			return FilePath.Combine(GetDirectory(documentFilePath, RegressionType.Current), fileName);
		}

		/// <summary>
		/// Example: "Doc__Regression_Sort.prof" gives "Sort"; a name without the marker is returned
		/// whole without its extension, and a null name gives an empty string.
		/// </summary>
		public string GetActionNameFromFilePath(string filePath)
		{
			var actionName = FilePath.GetFileNameWithoutExtension(filePath) ?? string.Empty;

			// Finds the first occurrence of the marker, using the comparison named
			// CaseSensitiveStringComparison.
			var index = actionName.IndexOf("__Regression_", JaldaLinContext.Comparers.CaseSensitiveStringComparison);

			if (index >= 0)
			{
				actionName = actionName.Substring(index + "__Regression_".Length);
			}

			return actionName;
		}

		/// <summary>
		/// Gives "&lt;action&gt;_Preview.prof" in the tree chosen by regressionType.
		/// </summary>
		public string GetActionPreviewProfileFilePath(string documentFilePath, string actionName,
		                                              RegressionType regressionType)
		{
			string fileName = $"{actionName}_Preview.prof";
			return FilePath.Combine(GetDirectory(documentFilePath, regressionType), fileName);
		}

		/// <summary>
		/// Gives "&lt;action&gt;_Preview.err" in the tree chosen by regressionType.
		/// </summary>
		public string GetActionPreviewErrorFilePath(string documentFilePath, string actionName,
													RegressionType regressionType)
		{
			string fileName = $"{actionName}_Preview.err";
			return FilePath.Combine(GetDirectory(documentFilePath, regressionType), fileName);
		}

		/// <summary>
		/// Always under the current tree, as "&lt;action&gt;_PreviewDiff.prof".
		/// </summary>
		public string GetActionPreviewProfileDiffFilePath(string documentFilePath, string actionName)
		{
			string fileName = $"{actionName}_PreviewDiff.prof";
			return GetFullPath(documentFilePath, fileName);
		}

		/// <summary>
		/// Unlike the other diff paths, this one takes a RegressionType, giving
		/// "&lt;action&gt;_RunToPreviewDiff.prof".
		/// </summary>
		public string GetActionRunToPreviewProfileDiffFilePath(string documentFilePath, string actionName,
		                                                       RegressionType regressionType)
		{
			string fileName = $"{actionName}_RunToPreviewDiff.prof";
			return FilePath.Combine(GetDirectory(documentFilePath, regressionType), fileName);
		}

		/// <summary>
		/// Gives "&lt;action&gt;_Trace.trace", separate from the document-level ".trace" file.
		/// </summary>
		public string GetActionTraceFilePath(string documentFilePath, string actionName,
											 RegressionType regressionType)
		{
			string fileName = $"{actionName}_Trace.trace";
			return FilePath.Combine(GetDirectory(documentFilePath, regressionType), fileName);
		}
	}
}
