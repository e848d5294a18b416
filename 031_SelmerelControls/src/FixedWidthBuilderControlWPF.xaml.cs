/*
 * A WPF control for editing the field boundaries of fixed-width records. It wraps a field-marker
 * control and keeps its record length, skipped leading bytes and marker positions in step with two
 * numeric inputs and the options object. Markers come from local auto-detection, from the
 * alternate-layout button that flips the header flag first, or from a cancellable AI analysis
 * shown behind a modal progress dialog. Marker changes in the inner control are re-raised through
 * this control's own MarkerChanged event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Selmerel.BaseControls.Progress;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

public partial class FixedWidthBuilderControlWPF
{
    /// <summary>
    /// Shared with the inner marker control; the header flag and record delimiter read here decide
    /// auto-marking and which inputs are enabled.
    /// </summary>
    private FixedReaderOptions _Options;
    private IFileContext _FileContext;
    /// <summary>
    /// Raised while a property setter writes to a numeric input, so that input's ValueChanged
    /// handler does not feed the value back into the same setter.
    /// </summary>
    private bool _Refreshing;
    private List<int> _Positions = [];
    /// <summary>
    /// Created in ShowProgress and marked done in the finally block of the AI analysis.
    /// </summary>
    private FormShowProgressTextWPF ChatGptProgress;

    public FixedWidthBuilderControlWPF()
    {
        InitializeComponent();

        // In design mode the handlers are not attached, so the inputs and buttons stay inert.
        if (DesignMode) return;

        AddDelegates();
    }

    public event MarkerChanged MarkerChanged;

    private void buttonAutoMark_Click(object sender, EventArgs e)
    {
        Positions = cpFieldMarkerFixed.GetAutoMarkers(Options.TreatAsIfFirstRowContainsHeaders);
    }
    
    private void numericUpDownRecordLength_ValueChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
        {
            return;
        }

        // The input's Value is nullable, hence the second .Value.
        RecordLength = (int)numericUpDownRecordLength.Value.Value;
    }

    private void numericUpDownIgnoreFirst_ValueChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
        {
            return;
        }
        
        SkipFirstNBytes = (int)numericUpDownIgnoreFirst.Value.Value;
    }

    /// <summary>
    /// Required method to Localize UI controls
    /// </summary>
    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        label2.Content = Localizable.Controls.FixedWidthBuilderControl_label2_Text;
        label1.Content = Localizable.Controls.FixedWidthBuilderControl_label1_Text;
        labelRecordLength.Content = Localizable.Controls.FixedWidthBuilderControl_labelRecordLength_Text;
    }

    /// <summary>
    /// Gets or sets the Options object
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.DesignerSerializationVisibility(
        System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public FixedReaderOptions Options
    {
        get => _Options;
        set
        {
            _Options = value;
            // A null value still reaches the marker control so both stay in step; only
            // SetControlState is skipped, as it reads Options.RecordDelimiter.
            cpFieldMarkerFixed.Options = value;
            if (value == null)
            {
                return;
            }

            SetControlState();
        }
    }

    /// <summary>
    /// Gets or sets the File Context
    /// </summary>
    public IFileContext FileContext
    {
        get => _FileContext;
        set
        {
            _FileContext = value;
            cpFieldMarkerFixed.FileContext = value;
        }
    }

    /// <summary>
    /// Controls read only status of the control
    /// </summary>
    public bool ReadOnly
    {
        get { return !cpFieldMarkerFixed.IsEnabled; }
        set
        {
            cpFieldMarkerFixed.IsEnabled = !value;

        }
    }

    /// <summary>
    /// Gets length of each record in the file, in bytes
    /// </summary>
    public long RecordLength
    {
        get { return cpFieldMarkerFixed.RecordLength; }
        set
        {
            // Zero and negative lengths are ignored, leaving the marker control and the input
            // unchanged.
            if (value <= 0)
            {
                return;
            }

            _Refreshing = true;
            cpFieldMarkerFixed.RecordLength = value;

            if (value != 0)
            {
                numericUpDownRecordLength.Value = value; 
            }

            _Refreshing = false;
        }
    }

    /// <summary>
    /// Gets the number of bytes to skip from the start of every record
    /// </summary>
    public int SkipFirstNBytes
    {
        get { return cpFieldMarkerFixed.SkipFirstNBytes; }
        set
        {
            _Refreshing = true;
            cpFieldMarkerFixed.SkipFirstNBytes = value;
            numericUpDownIgnoreFirst.Value = value;
            _Refreshing = false;
        }
    }

    /// <summary>
    /// Gets/sets the positions of field markers
    /// </summary>
    public List<int> Positions
    {
        get
        {
            // Each read takes the current list from the marker control, so markers moved by the
            // user are returned rather than the last list assigned here.
            _Positions = cpFieldMarkerFixed.Positions;
            return _Positions;
        }
        set
        {
            cpFieldMarkerFixed.Positions = value;
            _Positions = value;
        }
    }

    /// <summary>
    /// Manages the state of the UI controls
    /// </summary>
    private void SetControlState()
    {
        var state = string.IsNullOrEmpty(Options.RecordDelimiter);

        // Record length and skip count are editable only when no record delimiter is set; with a
        // delimiter such as a newline both inputs are disabled.
        numericUpDownIgnoreFirst.IsEnabled = numericUpDownRecordLength.IsEnabled = state; 
    }

    /// <summary>
    /// Clears up the control
    /// </summary>
    public void Clear()
    {
        cpFieldMarkerFixed.Clear();
    }

    /// <summary>
    /// Adds delegates
    /// </summary>
    private void AddDelegates()
    {
        cpFieldMarkerFixed.MarkerChanged += cpFieldMarkerFixed_MarkerChanged;

        numericUpDownIgnoreFirst.ValueChanged += numericUpDownIgnoreFirst_ValueChanged;
        numericUpDownRecordLength.ValueChanged += numericUpDownRecordLength_ValueChanged;
        buttonAnalyzeWithAI.Click += buttonAnalyzeWithAI_Click;
        buttonAlternateLayout.Click += buttonAlternateLayout_Click;
    }

    private void buttonAlternateLayout_Click(object sender, EventArgs e) 
    {
        // Flips the header flag on the shared Options object before recomputing, so the new
        // markers and later reads of the flag both see the flipped value.
        Options.TreatAsIfFirstRowContainsHeaders = !Options.TreatAsIfFirstRowContainsHeaders;
        Positions = cpFieldMarkerFixed.GetAutoMarkers(Options.TreatAsIfFirstRowContainsHeaders);
    }

    private void buttonAnalyzeWithAI_Click(object sender, EventArgs e) 
    {
        if (!JaldaLinContext.IsUserLoggedIn)
        {
            InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseLoginToPerformAiTask.Text);
            return;
        }

        // The source lives until this handler returns, which happens after the modal dialog in
        // ShowProgress closes.
        using var tokenSource = new CancellationTokenSource();
        // The async method runs until its first await and returns, then ShowProgress blocks on the
        // dialog while the analysis continues.
        AutoMarkPositionsThroughGpt(tokenSource);
        ShowProgress(tokenSource);
    }

    private void cpFieldMarkerFixed_MarkerChanged(object sender, FieldPositionsEventsArg e)
    {
        MarkerChanged?.Invoke(sender, e);
    }

    public void AutoMarkPositions()
    {
        Positions = cpFieldMarkerFixed.GetAutoMarkers(Options.TreatAsIfFirstRowContainsHeaders);
    }

    private async void AutoMarkPositionsThroughGpt(CancellationTokenSource tokenSource)
    {
        try
        {
            var result = await cpFieldMarkerFixed.GetAutoMarkersThroughGpt(Options.TreatAsIfFirstRowContainsHeaders, tokenSource.Token);
            
            // A cancelled run discards its result instead of overwriting the current markers.
            if (tokenSource.IsCancellationRequested) return;
            
            if (cpFieldMarkerFixed.CheckAccess())
            {
                var positions = Dispatcher.Invoke(() =>
                {
                    return Positions = result.ToList();
                });
            }
            else
            {
                Positions = result.ToList();
            }
        }
        catch (Exception e)
        {
            // Exceptions after cancellation are dropped silently; others are shown to the user.
            if (tokenSource.IsCancellationRequested) return;
            InfoBoxWPF.ShowError(e);
        }
        finally
        {
            ChatGptProgress.SetDone();
        }
    }

    private void ShowProgress(CancellationTokenSource tokenSource)
    {
        ChatGptProgress = new(null);
        var dr = ChatGptProgress.ShowDialog();
        
        // A false dialog result cancels the token, which the pending analysis checks before
        // applying its result or reporting an error.
        if (dr is false)
        {
            tokenSource.Cancel();
        }
    }
}
