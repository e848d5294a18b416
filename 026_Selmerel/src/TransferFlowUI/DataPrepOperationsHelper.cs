/*
 * Static helpers that find the DataPrep objects a caller needs and drive script compile and
 * preview. The objects are the active document window, its ATL command editor controller and
 * editor manager, the project's shared-items manager and a connection's database info. Each lookup
 * throws CPException when its object is missing, so a caller gets a usable object or a readable
 * error, never null. The editor lookups take an optional window and otherwise fall back to the
 * IDE's selected document, which first checks that a project is open. Script text is rewritten,
 * put into the editor and compiled, errors are read back from the editor manager, and the preview
 * runs off the UI thread while the dispatcher keeps pumping.
 */
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI;

public class DataPrepOperationsHelper
{
    /// <summary>
    /// Checks that a project is open before reading the selected document; the `as` cast yields
    /// null for any document that is not a DataPrep window, and that null becomes a CPException.
    /// </summary>
    public static DocumentWindowDataprepWPF GetCurrentDataPrepDocumentWindow()
    {
        ValidatePreConditions();

        var dataPrep = Selmerel.IDE.IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;

        if (dataPrep == null)
        {
            throw new CPException("No active DataPrep document window found. Please open a DataPrep document before retrying.");
        }

        return dataPrep;
    }

    public static AtlCommandEditorController GetAtlEditorControllerForCurrentDocument(DocumentWindowDataprepWPF? docWindow = null)
    {
        // A caller that passes its own window skips the selected-document lookup and, with it, the
        // ValidatePreConditions check.
        docWindow ??= GetCurrentDataPrepDocumentWindow();

        var atlEditorController = docWindow.AtlCommandEditorController;
        if (atlEditorController == null)
        {
            throw new CPException("Failed to locate the Editor Control required to execute the ATL script.");
        }

        return atlEditorController;
    }

    public static AtlEditorManagerWPF GetAtlEditorManagerForCurrentDocument(DocumentWindowDataprepWPF? docWindow = null)
    {
        docWindow ??= GetCurrentDataPrepDocumentWindow();

        // The manager is cast, so a manager of another type is reported the same way as a missing
        // one.
        var atlEditorManager = docWindow.Editor.EditorManager as AtlEditorManagerWPF;
        if (atlEditorManager == null)
        {
            throw new CPException("Failed to locate the Editor Manager required to execute the ATL script.");
        }

        return atlEditorManager;
    }

    /// <summary>
    /// Guard used by the entry points that need a project; it throws rather than returning a flag.
    /// </summary>
    public static void ValidatePreConditions()
    {
        if (JaldaLinContext.ProjectController == null)
        {
            throw new CPException("Please open a project before using DataPrep");
        }
    }

    /// <summary>
    /// Updates the script and compiles it using the AtlEditorManagerWPF.
    /// </summary>
    /// <param name="editorManager">The AtlEditorManagerWPF instance used to update and compile the script.</param>
    /// <param name="script">The script text to be updated and compiled.</param>
    public static void UpdateScriptAndCompile(AtlEditorManagerWPF editorManager, string script)
    {
        // Bracket-style SQL/AQL calls are turned into string literals before the text reaches the
        // editor, so the compiler never sees them; the whole editor text is replaced and then
        // highlighted and compiled.
        var updatedScript = TransformBracketSqlToStringLiteral(script);
        editorManager.Editor.Text = updatedScript;
        editorManager.ApplySyntaxHighlightingAndCompileScript();
    }

    /// <summary>
    /// Transforms SQL[text] or AQL[text] syntax to use string literals.
    /// Example: AQL[SELECT * FROM Table WHERE Check = '[True]'] becomes AQL"SELECT * FROM Table WHERE Check = '[True]'"
    /// This handles cases where SQL/AQL queries contain bracket characters that would otherwise break the bracket matching.
    /// </summary>
    public static string TransformBracketSqlToStringLiteral(string script)
    {
        // Null or empty input is returned unchanged.
        if (string.IsNullOrEmpty(script))
            return script;

        var result = new System.Text.StringBuilder();
        int i = 0;

        while (i < script.Length)
        {
            // Look for SQL[ or AQL[
            if (i + 4 < script.Length)
            {
                // The match ignores case, but functionName keeps the script's own casing, so
                // sql[x] becomes sql"x".
                if (script.Substring(i, 3).Equals("SQL", StringComparison.OrdinalIgnoreCase) ||
                    script.Substring(i, 3).Equals("AQL", StringComparison.OrdinalIgnoreCase))
                {
                    int functionStart = i;
                    string functionName = script.Substring(i, 3);
                    i += 3;

                    // Skip whitespace
                    int spaceStart = i;
                    // spaceStart marks the first character after the three letters; any whitespace
                    // up to the bracket is copied back unchanged on success.
                    while (i < script.Length && char.IsWhiteSpace(script[i]))
                        i++;

                    // Check if next is '['
                    if (i < script.Length && script[i] == '[')
                    {
                        int bracketStart = i;
                        i++; // Skip opening bracket

                        // Track nested brackets to find the matching closing bracket
                        int bracketDepth = 1;
                        var contentBuilder = new System.Text.StringBuilder();

                        // Depth starts at 1 for the opening bracket. Inner brackets stay in the
                        // content, and the bracket that brings depth to 0 ends the loop and is
                        // dropped. Example: in AQL[a[b]c], the content is a[b]c.
                        while (i < script.Length && bracketDepth > 0)
                        {
                            char c = script[i];

                            if (c == '[')
                            {
                                bracketDepth++;
                                contentBuilder.Append(c);
                            }
                            else if (c == ']')
                            {
                                bracketDepth--;
                                if (bracketDepth > 0)
                                {
                                    // Only add if not the closing bracket
                                    contentBuilder.Append(c);
                                }
                            }
                            else
                            {
                                contentBuilder.Append(c);
                            }

                            i++;
                        }

                        // If we found the matching closing bracket, transform the syntax
                        if (bracketDepth == 0)
                        {
                            // Only double quotes are escaped. Example: AQL [a[b]"c"] yields
                            // content a[b]"c", which becomes AQL "a[b]\"c\"", keeping the space.
                            string content = contentBuilder.ToString();

                            // Escape any double quotes in the content
                            content = content.Replace("\"", "\\\"");

                            // Reconstruct: SQL"escaped_content"
                            result.Append(functionName);
                            // The span between the letters and the bracket is the skipped
                            // whitespace, empty when the bracket follows directly.
                            result.Append(script.Substring(spaceStart, bracketStart - spaceStart)); // preserve whitespace
                            result.Append('"');
                            result.Append(content);
                            result.Append('"');

                            // i already points past the closing bracket, so scanning resumes right
                            // after the rewritten call.
                            continue; // Continue to next position
                        }
                        else
                        {
                            // No matching bracket found, copy as is
                            result.Append(script.Substring(functionStart, i - functionStart));
                            // With no matching bracket the inner loop has run to script.Length, so
                            // the text copied above is the whole remaining script and the outer
                            // loop ends.
                            continue;
                        }
                    }
                    else
                    {
                        // Not SQL[ or AQL[, just append the function name and continue
                        result.Append(functionName);
                        // Rewinds to the whitespace so the ordinary per-character path copies it;
                        // the three letters are not examined again.
                        i = spaceStart;
                        continue;
                    }
                }
            }

            // Ordinary characters, and positions too near the end to hold a call, are copied one
            // at a time.
            result.Append(script[i]);
            i++;
        }

        return result.ToString();
    }

    public static (int Count, string Messages) GetCompilationErrors(AtlEditorManagerWPF editorManager)
    {
        // A null ScriptInfo or an empty error list gives (0, ""). Otherwise the messages are
        // joined with newlines, so two errors give (2, "first\nsecond").
        var errors = editorManager.ScriptInfo?.Messages.Errors;
        if (errors == null || !errors.Any())
        {
            return (0, string.Empty);
        }
        string errorMessages = string.Join("\n", errors.Select(error => error.Message));
        return (errors.Count(), errorMessages);
    }

    public static SharedItemsManager GetSharedItemsProvider()
    {
        ValidatePreConditions();

        // Throws when the archive's provider is not a SharedItemsManager.
        var sharedItemsProvider = JaldaLinContext.ProjectController.GetArchive().GetSharedItemsProvider() as SharedItemsManager;

        if (sharedItemsProvider is null)
        {
            throw new CPException("Unable to get shared items provider.");
        }

        return sharedItemsProvider;
    }

    public static DatabaseInfo GetDbInfoForConnection(string relativeConnectionName, 
        SharedItemsManager sharedItemsProvider)
    {
        // Cloud connections are excluded. The name is matched against RelativeFilePath ignoring
        // case, and the first match wins.
        var connectionInfo = sharedItemsProvider.GetSharedConnectionsExceptCloudConnections()
                                 .FirstOrDefault(c => string.Equals(c.RelativeFilePath,
                                     relativeConnectionName, StringComparison.OrdinalIgnoreCase))
                             ?? throw new CPException($"Connection '{relativeConnectionName}' was not found.");

        // A connection that is found but has no DbInfo is also an error.
        var dbInfo = connectionInfo.DbInfo
                     ?? throw new CPException(
                         $"Connection '{relativeConnectionName}' does not have a valid database connection.");

        return dbInfo;
    }

    public static void RunPreviewSync(DocumentWindowDataprepWPF documentWindow)
    {
        // Navigation is forced on for the preview and set back to its earlier value afterwards.
        var previousNavigationState = documentWindow.AtlEditor.IsNavigationOn;
        documentWindow.AtlEditor.IsNavigationOn = true;

        // The preview runs on a thread-pool thread at Level3; with no PreviewManager the task
        // completes at once.
        var task = Task.Run(() => documentWindow.PreviewManager?.RunPreviewSync(LogLevelType.Level3));

        // Pump the Dispatcher while the background task runs so the UI stays responsive
        var frame = new DispatcherFrame();
        // The continuation is posted to the current synchronization context, so the method must be
        // called on a dispatcher thread. FromCurrentSynchronizationContext throws
        // InvalidOperationException when there is none.
        task.ContinueWith(_ => { frame.Continue = false; }, TaskScheduler.FromCurrentSynchronizationContext());
        // PushFrame runs a nested message loop until the continuation clears Continue, so the task
        // has finished when it returns; GetResult then rethrows the task's own exception rather
        // than an AggregateException.
        Dispatcher.PushFrame(frame);

        // Propagate any exception from the task
        task.GetAwaiter().GetResult();

        documentWindow.AtlEditor.IsNavigationOn = previousNavigationState;
        // The result grid is rebound after navigation is restored; a null result or grid skips
        // this.
        documentWindow.AtlResult?.Grid?.SetDataBinding();
    }
}
