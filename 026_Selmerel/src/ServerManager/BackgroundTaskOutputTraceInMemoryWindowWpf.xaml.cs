/*
 * Shows the log lines of one output category in gridLogControl. Lines are written singly through
 * AddLine or in batches through WriteToGrid. Clicked links either open a file or activate the
 * Verify dock window.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.UserInterface;
using Selmerel.BaseControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager;

/// <summary>
/// Interaction logic for BackgroundTaskOutputTraceInMemoryWindowWpf.xaml
/// </summary>
public partial class BackgroundTaskOutputTraceInMemoryWindowWpf : BaseUserControlWPF
{
    public BackgroundTaskOutputTraceInMemoryWindowWpf()
    {
        InitializeComponent();
        // The subscription is made in the parameterless constructor, which the category
        // constructor chains to, so both constructors get it.
        gridLogControl.LinkClicked += textBox_LinkClicked;
    }

    public string Category { get; set; }

    public BackgroundTaskOutputTraceInMemoryWindowWpf(string category) : this()
    {
        Category = category;
    }

    void textBox_LinkClicked(object sender, LinkClickedEventArgs e)
    {
        // The two checks are independent: a link whose text contains both markers opens the file
        // and also activates the Verify tab.
        if (e.LinkText.Contains("file://"))
        {
            OpenFile(e.LinkText);
        }

        if (e.LinkText.Contains("Open Verify Tab"))
        {
            OpenVerificationTab();
        }
    }

    private static void OpenVerificationTab()
    {
        IdeManager.Instance.ActivateDockableWindow(DockWindows.Verify, true);
    }

    private void OpenFile(string linkText)
    {
        try
        {
            FileOpenHandlerWPF fileHandler = new FileOpenHandlerWPF(this);
            // The whole link text is passed in; ExtractFilePath is left to pull the path out of
            // it.
            string fileName = fileHandler.ExtractFilePath(linkText);
            fileHandler.OpenFile(fileName);
        }
        catch
        {
        }
    }

    public void Clear()
    {
        gridLogControl.Clear();
    }

    public void WriteToGrid(List<TraceWritingInfo> traceWritingInfos)
    {
        try
        {
            gridLogControl.WriteToGrid(traceWritingInfos);
        }
        catch (Exception ex)
        {
            // A failing batch is reported to the IDE output window under the LogsGrid category at
            // Info severity instead of being thrown. AddLine has no such guard.
            IdeManager.Instance.OutputWindow.Add(Strings.LogsGrid, ex.Message, TraceSeverity.Info);
        }
    }

    public void AddLine(string message, TraceSeverity severity = TraceSeverity.Info, bool atBottom = true, TraceItem item = null, bool liveFeed = false)
    {
        // A single line is wrapped as a one-element batch, so both write paths go through the same
        // grid call.
        var updateInfo = new TraceWritingInfo { Message = message, Severity = severity, AtBottom = atBottom, Item = item, LiveFeed = liveFeed };
        gridLogControl.WriteToGrid(new List<TraceWritingInfo> {updateInfo});
    }
}
