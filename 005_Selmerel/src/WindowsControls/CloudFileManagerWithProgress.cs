/*
 * Runs uploads, downloads and pastes through the base cloud file manager with one cancellation
 * token while a WPF progress form is shown. The constructor selects and clears the output window
 * for the description, then creates and shows the form. Progress text and errors raised by the
 * base are sent to the UI dispatcher, and errors are written to that output window. The static
 * fields let these callbacks reach the most recently constructed instance. Dispose closes the form
 * and cancels the token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Progress;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.IDE;

namespace Selmerel.WindowsControls;

public sealed class CloudFileManagerWithProgress : CloudFileManager, IDisposable
{
private readonly FormShowProgressTextWPF _progress;
private static string _description;
private static FormShowProgressTextWPF progressFormLocal;
private readonly CancellationTokenSource _cts = new CancellationTokenSource();

public CloudFileManagerWithProgress(IFileContext context, string description)
: base(progress => Application.Current.Dispatcher.Invoke(() => progressFormLocal?.SetLoadingText(progress)), ex => Application.Current.Dispatcher.Invoke(() =>
LogError(ex)), context)
{
_description = description;

var outputWindow = IdeManager.Instance.OutputWindow;
outputWindow.ChangeOutputType(_description);
outputWindow.Clear(_description);

progressFormLocal = new FormShowProgressTextWPF(_cts);
_progress = progressFormLocal;
_progress.Show();
}

/// <summary>
/// Gets the token used to cancel the running file operations.
/// </summary>
public CancellationToken Token => _cts.Token;

public Task UploadAsync(IEnumerable<FSItem> items, string uploadDir)
{
return base.UploadAsync(items, uploadDir, Token);
}

public Task DownloadAsync(string localDir, IEnumerable<FSItem> items)
{
return base.DownloadAsync(localDir, items, Token);
}

public Task Paste(string destinationDir)
{
return base.Paste(destinationDir, Token);
}

private static void LogError(Exception ex)
{
IdeManager.Instance.OutputWindow.Add(_description, ex.GetDetailsDeep(), TraceSeverity.Error);
}

public void Dispose()
{
if (!_progress.IsClosed)
{
_progress.Close();
}

// Once this is cleared, later progress callbacks find null and skip the closed form.
progressFormLocal = null;
_cts.Cancel();
}
}
