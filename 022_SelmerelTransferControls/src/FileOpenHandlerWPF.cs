using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class FileOpenHandlerWPF
{
    private readonly System.Windows.Controls.Control control;

    public FileOpenHandlerWPF(Control control)
    {
        this.control = control;
    }

    public string ExtractFilePath(string fulltext)
    {
        var index = fulltext.IndexOf("file://", StringComparison.InvariantCulture);
        var path  = fulltext[index..];

        var endIndex = path.IndexOf(' ');
        if (endIndex != -1)
        {
            path = path[..endIndex];
        }

        path = path["file://".Length..]
               .Replace(@"%20", " ")
               .Replace("\r\n", "");
        return path;
    }

    public void OpenFile(string path)
    {
        if (CloudPath.IsDeployedCloudPath(path))
        {
            InfoBoxWPF.ShowError(Localizable.Messages.DeployedCatalogFilesNotAccessedThroughJobProgress.Text);
            return;
        }

        if (IsErrorFile(path))
        {
            OpenErrorFile(path);
            return;
        }

        if (IsProfExtension(path))
        {
            OpenLogFile(path);
            return;
        }

        OpenOtherFile(path);
    }

    /// <summary>
    /// The check ignores case, and the length test requires at least one character before .err.
    /// </summary>
    private bool IsErrorFile(string linkText) =>
        !string.IsNullOrEmpty(linkText) && linkText.Length > 4
            && linkText.Substring(linkText.Length - 4, 4).ToLower() == ".err";

    private void OpenErrorFile(string linkText)
    {
        try
        {
            var errInfo = (ErrorInfo)XmlConverter.XmlToClassObject(FilePath.ReadAllText(linkText), typeof(ErrorInfo));
            InfoBoxWPF.ShowError(Window.GetWindow(control), errInfo);
        }

        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(Window.GetWindow(control), ex);
        }
    }

    /// <summary>
    /// Unlike the .err check, this comparison is case-sensitive.
    /// </summary>
    private bool IsProfExtension(string path) => path.Length > 5 && path.Substring(path.Length - 5) == ".Prof";

    private void OpenLogFile(string linkText)
    {
        if (!string.IsNullOrEmpty(linkText) && FilePath.FileExists(linkText))
        {
            Window.GetWindow(control);
        }
        else
        {
            // A missing file produces an error naming the path that was tried.
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.FileP0DoesNotExist.Text, linkText));
        }
    }

    private void OpenOtherFile(string path)
    {
        try
        {
            if (JaldaLinContext.DataViewer == null)
            {
                // With UseShellExecute, the operating system opens the file in its associated
                // application.
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            }
            else
            {
                JaldaLinContext.DataViewer.OpenFile(path);
            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.CannotOpenFile_P0.Text, ex.Message));
        }
    }
}
