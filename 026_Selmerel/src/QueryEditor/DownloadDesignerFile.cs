/*
 * Downloads the file behind the selected file document from cloud storage into the temp directory
 * and opens the local copy as a new document. PerformAsync shows a progress window, prepares an
 * output-window category and awaits the download. It then either reports success, or closes the
 * progress window, shows the error and logs it to that category. The progress form and
 * output-window fields are shared between these steps, so InitOutput has to run before
 * LogErrorToOutput can use them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Progress;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

public class DownloadDesignerFile: WizardCommandBase
{
    /// <summary>
    /// Starts as a form created with no token, so HideProgress always has an instance to check;
    /// ShowProgress replaces it.
    /// </summary>
    private FormShowProgressTextWPF _progressForm = new(null);
    private IOutputWindow _outputWindow;
    private string _errorCategory;

    public DownloadDesignerFile()
    {
        Category = "Download";
        Name = "Download File";
        Descriptor = Localizable.Commands.ToolbarCommandDownload;
        var imageSource = GetImage(Localizable.Images.DownloadFromCloud);
        MenuImage = imageSource;
        ToolbarImage = imageSource;
        IsAsync = true;
    }

    public override bool Enabled
    {
        get
        {
            // Enabled only while a file document with a file name is selected and not still
            // loading; PerformAsync casts the selection on that assumption.
            var doc = IdeManager.Instance.SelectedDocument as DocumentWindowFileWPF;
            return doc != null && doc.FileName != null && !doc.IsLoading;
        }
    }

    protected override async Task PerformAsync()
    {
        var designerFile = ((DocumentWindowFileWPF)IdeManager.Instance.SelectedDocument).FileName;
        var cloudPath = designerFile;
        // The local copy keeps the file name taken from the cloud path and is placed under the
        // temp directory.
        var localPath = FilePath.Combine(TempFileManager.TempDirectory, FilePath.GetFileName(cloudPath));
        
        var cancellationTokenSource = new CancellationTokenSource();
        ShowProgress(cancellationTokenSource);

        InitOutput(Localizable.Strings.Download);
        var manager = new CloudFileManager();
        
        try
        {
            await manager.DownloadFile(cloudPath, localPath);

            IdeManager.Instance.CreateFileDocumentAndOpen(localPath);
            
            // The progress window is closed on both the success and the error path before any
            // message box appears.
            HideProgress();
            
            InfoBoxWPF.ShowMessage(Localizable.Messages.OperationCompleted.Text);
        }
        catch (Exception e)
        {
            HideProgress();
            InfoBoxWPF.ShowError(e.Message);
            
            LogErrorToOutput(e);
        }
    }

    private void InitOutput(string category)
    {
        _outputWindow = IdeManager.Instance.OutputWindow;

        _errorCategory = category;

        _outputWindow?.ChangeOutputType(category);
        _outputWindow?.Clear(category);
    }

    private void LogErrorToOutput(Exception ex)
    {
        _outputWindow?.MakeActive(_errorCategory);
        
        var traceItem = new TraceItem()
        {
            Message = ex.GetDetailsDeep(),
            Severity = TraceSeverity.Error,
            ErrorInfo = new ErrorInfo(ex)
        };
                               
        _outputWindow.Add(_errorCategory, ex.GetDetailsDeep(), traceItem, TraceSeverity.Error);
    }

    void ShowProgress(CancellationTokenSource tokenSource)
    {
        // Closing any earlier form first keeps only one progress window open at a time.
        HideProgress();
        _progressForm = new FormShowProgressTextWPF(tokenSource);
        _progressForm.Show();
    }
    
    void HideProgress()
    {
        if (_progressForm != null && !_progressForm.IsClosed)
        {
            _progressForm.Close();
        }
    }
}
