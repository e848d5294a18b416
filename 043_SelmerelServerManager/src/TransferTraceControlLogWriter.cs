/*
 * Writes a transfer trace grid's log and exports its monitor's full trace to a text file. The
 * filepath and _ProgressMonitor properties read and write the control's own fields, so writer and
 * control share both values. ExportToTextFile asks for the path on the calling thread, then runs
 * ExportText on a new thread. ExportText pulls trace pages from the monitor until the monitor
 * reports no more.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Windows;
using Selmerel.BaseControls;

namespace Selmerel.ServerManager;

public class TransferTraceControlLogWriter : GridLogTraceWriter
{

    private TransferTraceControlWPF TransferTraceControl { get; }
    protected string filepath 
    {
        get => TransferTraceControl.filepath;
        set => TransferTraceControl.filepath = value;
    }
    protected TransferMonitor _ProgressMonitor 
    { 
        get => TransferTraceControl._ProgressMonitor;
        set => TransferTraceControl._ProgressMonitor = value;
    }

    public TransferTraceControlLogWriter(TransferTraceControlWPF control) : base(control.GridLogControl)
    {
        this.TransferTraceControl = control;
    }

    public override void ExportToTextFile()
    {
        try
        {
            filepath = GetFilePathUIWPF.GetFilePath(Window.GetWindow(TransferTraceControl), FileType.Txt, FileUsage.Write);
            // A null or empty path ends the export with nothing written.
            if (string.IsNullOrEmpty(filepath))
            {
                return;
            }
            // Export runs on a separate thread, so errors from writing the file are caught there
            // and shown on the UI thread.
            var thread = new Thread(() =>
            {
                try
                {
                    ExportText();
                }
                catch (System.Exception ex)
                {
                    InfoBoxWPF.ShowError(ex);
                }
            });
            thread.Start();
        }
        catch (System.Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
            return;
        }
    }

    protected virtual void ExportText()
    {
        int id = 0;
        var stream = Selmerel.Core.CPFileStream.CreateWrite(filepath);

        try
        {
            JobMonitoringInfoBase info = null;

            do
            {

                info = _ProgressMonitor.GetTraceLines(id);

                if (info != null)
                {
                    // Each item's text is formatted with the monitor and converted to bytes, and
                    // the lines are written back to back.
                    var buffs = info.TraceItems.Select(item => item.GetTraceText(_ProgressMonitor).ToByteArray());

                    foreach (var buff in buffs)
                    {
                        stream.Write(buff, 0, buff.Length);
                    }

                    if (info.TraceItems.Count > 0)
                    {
                        // The next page is requested from the Id of the last item written: a page
                        // ending at Id 120 makes the next call GetTraceLines(120). A page with no
                        // items keeps the previous id.
                        id = (int)info.TraceItems[info.TraceItems.Count - 1].Id;
                    }
                }

            } while (info != null && info.MoreTraceItems);
        }
        finally
        {
            stream.Close();
        }
    }
}
