/*
 * Rewrites the directory paths stored in a project's flow and schema files so that they sit under
 * a new root chosen by the user. Perform clears the Project output pane and starts a separate
 * thread. That thread loads every shared file, gathers the UNC paths those files reference and
 * works out their most common root as a list of tokens. It then asks for a replacement root in a
 * dialog run on the UI dispatcher. If one is given, each shared file is loaded again, every
 * matching path has its root swapped, and the document is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Controls;
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using Binding = System.Windows.Data.Binding;
using Button = System.Windows.Controls.Button;
using FileAccess = System.IO.FileAccess;
using FileMode = System.IO.FileMode;
using FileStream = System.IO.FileStream;
using GridLength = System.Windows.GridLength;
using GridUnitType = System.Windows.GridUnitType;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using IBindingList = System.ComponentModel.IBindingList;
using IList = System.Collections.IList;
using ListSortDirection = System.ComponentModel.ListSortDirection;
using Orientation = System.Windows.Controls.Orientation;
namespace Selmerel.TransferControls;

internal class ProjectCommandFixFilePaths : ProjectCommandBase
{
    public ProjectCommandFixFilePaths()
    {
        Descriptor = Localizable.Commands.ProjectCommandFixFilePaths;
        MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.ProjectExplorerReplaceParameterValue);
    }

    /// <summary>
    /// Enabled only while a project is open.
    /// </summary>
    public override bool Enabled => (Controller.Project != null) ? true : false;

    protected override void Perform()
    {
        try
        {
            // The field must be set here, before the thread starts, because WriteToOutput on the
            // worker thread reads it.
            _OutputWindow = IdeManager.Instance.OutputWindow;
            _OutputWindow.MakeActive("Project");
            _OutputWindow.Clear("Project");

            // The work runs off the UI thread, so its exceptions are caught inside PerformFixPath,
            // not by the catch below.
            var thread = new Thread(PerformFixPath);
            thread.Start();
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }

    private void PerformFixPath()
    {
        try
        {
            WriteToOutput("Collecting Data File Paths...");

            List<string> rootPath = GetCommonRootTokens();

            if (rootPath.Count == 0)
            {
                WriteToOutput("Could not determine Common Root.");
                return;
            }

            var updatedPath = string.Empty;

            // The dialog has to be built on the UI thread. Invoke blocks the worker until the
            // dialog closes, so updatedPath is settled before the check below.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var pathForm = new FormGetAlternateDataPath(rootPath)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };

                if (pathForm.ShowDialog() != true || string.IsNullOrWhiteSpace(pathForm.UpdatedFilePath))
                {
                    WriteToOutput("Alternate Path not Provided.");
                    return;
                }

                updatedPath = pathForm.UpdatedFilePath;
            });

            // An empty value here means the dialog was cancelled or left blank, and nothing is
            // rewritten.
            if (string.IsNullOrEmpty(updatedPath))
                return;

            WriteToOutput("Updating Files with Alternate Paths...");
            UpdateFilePaths(updatedPath, rootPath);
            WriteToOutput("FilePath Processing Completed...");
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }

    private void UpdateFilePaths(string newPath, List<string> oldPath)
    {
        // ToList takes a snapshot of the project's file list before any file is loaded and saved.
        foreach (string file in
                 Controller.Project.GetFilePaths().Where(IsSharedItem).ToList())
        {
            IHasFilePaths actions;

            if (IsFlowFile(file))
                actions = FlowDocument.Load(file);
            else
                actions = UdDocument.Load(file, null);

            WriteToOutput("Processing file: " + file);

            // Paths that themselves point at a flow or schema file are left alone; only the other
            // referenced paths are rewritten.
            actions
                .FilePaths
                .Where(path => !IsSharedItem(path.UncPath))
                .ForEach(
                    filePath => { ReplacePath(newPath, oldPath, filePath); });

            (actions as ObservedDocument)?.Save(file);
        }
    }

    /// <summary>
    /// Swaps the leading tokens of currPath that equal oldPathToken for newPath. Example: path
    /// D:\Data\In\a.csv with root [D:, Data] and new root E:\Share\ splits to [D:, Data, In,
    /// a.csv]. The first two tokens match, ignoring case, which leaves [In, a.csv]. The result is
    /// E:\Share followed by In and a.csv, each joined with FilePath.DirectorySeparatorChar. A path
    /// shorter than the root, or one that differs in any root token, is left unchanged. So is a
    /// path equal to the root, since no tokens remain.
    /// </summary>
    private void ReplacePath(string newPath, List<string> oldPathToken, FilePath currPath)
    {
        // Backslashes become slashes and a trailing slash is dropped, so both separator styles
        // split into the same tokens.
        string[] tokens = currPath.Path.Replace('\\', '/').TrimEnd('/').Split('/');

        if ((tokens.Length < oldPathToken.Count))
            return;

        for (var i = 0; i < oldPathToken.Count; i++)
        {
            if (!string.Equals(tokens[i], oldPathToken[i], StringComparison.OrdinalIgnoreCase))
                return;
        }

        var leadingTokens = tokens.Skip(oldPathToken.Count);
        // Trailing separators on the new root are trimmed so exactly one separator is added before
        // the remaining tokens.
        string updatedPath = newPath.TrimEnd('/', '\\');

        if (leadingTokens.Any())
        {
            updatedPath += $"{FilePath.DirectorySeparatorChar}{string.Join(FilePath.DirectorySeparatorChar, leadingTokens)}";
            currPath.SetPath(updatedPath, true);
        }
    }

    /// <summary>
    /// Loads every shared file and returns the longest token prefix common to the referenced UNC
    /// paths that start with the most frequent first token. Example: //h/s/a/x, //h/s/a/y and C:/t
    /// have the first tokens "", "" and "C:". The two-member "" group wins, and the prefix common
    /// to ["", "", h, s, a, x] and ["", "", h, s, a, y] is ["", "", h, s, a].
    /// </summary>
    private List<string> GetCommonRootTokens()
    {
        // Step 1: Collect all UNC paths
        List<string> uncPaths = Controller.Project.GetFilePaths()
            .Where(IsSharedItem)
            .Select(file => IsFlowFile(file) ? (IHasFilePaths)FlowDocument.Load(file) : UdDocument.Load(file, null))
            .SelectMany(action => action.FilePaths)
            .Where(path => !string.IsNullOrEmpty(path.UncPath))
            .Where(path => !IsSharedItem(path.UncPath))
            .Select(path => path.UncPath.Replace('\\', '/').TrimEnd('/')) 
            .ToList();

        // The empty list makes PerformFixPath report that no common root could be found.
        if (uncPaths.Count == 0)
        {
            return new List<string>();
        }

        // Step 3: Group by first token (drive or host/share)
        var topLevelGroup = uncPaths
            .GroupBy(p => p.Split('/')[0])
            .OrderByDescending(g => g.Count())
            .First();

        // Step 4: Calculate common prefix inside the top-level group
        List<string> GetCommonPrefixTokens(List<string> list)
        {
            List<string[]> splitList = list.Select(p => p.Split('/')).ToList();
            // The loop stops at the shortest path so that s[i] stays in range. Tokens are compared
            // case-sensitively here.
            int minLength = splitList.Min(s => s.Length);
            List<string> prefixTokens = new();

            for (int i = 0; i < minLength; i++)
            {
                string part = splitList[0][i];
                if (splitList.All(s => s[i] == part))
                    prefixTokens.Add(part);
                else
                    break;
            }

            return prefixTokens;
        }
        
        return GetCommonPrefixTokens(topLevelGroup.ToList());
    }


    /// <summary>
    /// True when the type taken from the path is one of the eight flow-related file types listed.
    /// </summary>
    private bool IsFlowFile(string filePath)
    {
        FileType fileType = filePath.GetFileType();

        return fileType is
            FileType.Flo or
            FileType.Fldm or
            FileType.Fblw or
            FileType.Fsts or
            FileType.Flw or
            FileType.Fbwf or
            FileType.Sf or
            FileType.SubWorkflow;
    }

    /// <summary>
    /// Shared items are flow files plus schema files; these are the files that get loaded and
    /// rewritten.
    /// </summary>
    private bool IsSharedItem(string filePath)
    {
        FileType fileType = filePath.GetFileType();

        return IsFlowFile(filePath) || fileType == FileType.Schema;
    }

    /// <summary>
    /// Every message goes to the "Project" pane of the output window.
    /// </summary>
    private void WriteToOutput(string msg) => _OutputWindow.Add("Project", msg);

    #region fields

    private IOutputWindow _OutputWindow;

    #endregion
}
