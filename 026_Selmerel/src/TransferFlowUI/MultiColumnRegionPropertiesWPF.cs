/*
 * Dialog that edits the column start positions of a multi-column region, either typed as a
 * comma-separated list or calculated evenly from a margin and a column count. The caller assigns
 * RegionColumnStarts, which is cloned, and ReportLayout, then calls RefreshView to fill the
 * controls. Calculate replaces both the list and its text. OK reparses the text and keeps the
 * dialog open on bad input.
 */
using System;
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

public partial class MultiColumnRegionPropertiesWPF : OKCancelDialogFormWPF
{
    public MultiColumnRegionPropertiesWPF()
    {
        InitializeComponent();
        base.Icon = IconManager.GetIcon(Images.Format16);
    }

    public override bool ShowRestoreButton => false;

    public override bool ShowMaximizeButton => false;

    public override bool ShowMinimiseButton => false;

    private List<int> _RegionColumnStarts = new List<int>();

    public List<int> RegionColumnStarts
    {
        get
        {
            return _RegionColumnStarts;
        }
        set
        {
            // Make a clone of the region column starts, so that changes are only made effective
            // when the user hits the OK button.
            _RegionColumnStarts = value.CloneWithXmlSerialization();
        }
    }

    public ReportLayout ReportLayout { get; set; }

    public int PageMargin { get; private set; }

    /// <summary>
    /// Total width that the evenly spaced columns divide; the margin must stay below it.
    /// </summary>
    public int DataWidth = 10;

    protected override void bitmapButtonOK_Click(object sender, EventArgs e)
    {
        try
        {
            if (PopulateSpecifiedRegionMarkers())
            {
                base.bitmapButtonOK_Click(sender, e); // OK
            }
            else
            {
                InfoBoxWPF.ShowError(Localizable.Messages.ErrorParsingStartingPoints.Text);
                // Setting DialogResult to null keeps the dialog open so the user can correct the
                // list.
                DialogResult = null;
            }
        }
        catch (CPException ex)
        {
            InfoBoxWPF.ShowError(ex);
            DialogResult = null;
        }
    }

    /// <summary>
    /// Parses the text into the list and stops at the first non-number, which yields false. The
    /// count and order checks still run before returning. For example, "5,x" leaves one value and
    /// throws the too-few error instead of returning false, and "5,3" throws the increasing-order
    /// error.
    /// </summary>
    private bool PopulateSpecifiedRegionMarkers()
    {
        bool valid = true;
        RegionColumnStarts.Clear();
        var points = textBoxStartPoints.Text.Split(',');
        foreach (var point in points)
        {
            if (int.TryParse(point, out int col))
            {
                RegionColumnStarts.Add(col);
            }
            else
            {
                valid = false;
                break;
            }
        }

        if (RegionColumnStarts.Count < 2)
        {
            throw new DataTransferUIException(Localizable.Messages.
                ThereIsAnErrorInRegionColumnStartPoints_ThereMustBeAtLeastTwoColumnStartPoints.Text);
        }

        // Walks backwards and compares each value with the one before it; equal neighbours count
        // as not increasing.
        for (int i = RegionColumnStarts.Count - 1; i > 0; i--)
        {
            if (RegionColumnStarts[i] <= RegionColumnStarts[i - 1])
                throw new DataTransferUIException(Localizable.Messages.
                    ThereIsAnErrorInRegionColumnStartPoints_ValuesMustBeIncreasingOrder.Text);
        }

        return valid;
    }

    private void PopulateAutoRegionMarkers()
    {
        int numCols = (int)selmerelNumericUpDownNumberOfCols.Value.Value;
        if (numCols < 2)
        {
            InfoBoxWPF.ShowValidation(Localizable.Messages.ThereMustBeAtLeastTwoColumnStartPoints.Text);
            return;
        }

        // Integer division drops the remainder: with DataWidth 10, margin 2 and 3 columns, the
        // width is 2 and the starts are 2, 4, 6.
        int colWidth = (DataWidth - PageMargin) / numCols;
        RegionColumnStarts.Clear();

        for (int i = 0; i < numCols; i++)
        {
            RegionColumnStarts.Add(PageMargin + (i * colWidth));
        }
    }

    public void RefreshView()
    {
        textBoxStartPoints.Text = RegionColumnStarts.ToDelimitedString(",");

        if (RegionColumnStarts.Count > 0)
        {
            textBoxMargin.Text = RegionColumnStarts[0].ToString();
            PageMargin = RegionColumnStarts[0];
        }
        else
        {
            textBoxMargin.Text = "0";
            PageMargin = 0;
        }
        // The column count comes from ReportLayout rather than the working list, so ReportLayout
        // must be set before this call.
        selmerelNumericUpDownNumberOfCols.Value = ReportLayout.RegionColumnStarts.Count;
    }

    private void buttonCalculateColumns_Click(object sender, EventArgs e)
    {
        if (!int.TryParse(textBoxMargin.Text, out int margin))
        {
            margin = 0;
        }

        // Rejects margins at or past the width, which would make the column width zero or
        // negative.
        if (margin >= DataWidth)
        {
            InfoBoxWPF.ShowValidation(String.Format(Localizable.Messages.
                MarginCannotBeMoreThanTheTotalWidthP0.Text, DataWidth));
            return;
        }

        PageMargin = margin;

        PopulateAutoRegionMarkers();

        // Only the start-points text is refreshed; the margin and column count controls keep what
        // the user entered.
        textBoxStartPoints.Text = RegionColumnStarts.ToDelimitedString(",");
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        labelNumberOfColumns.Content = Localizable.Controls.labelNumOfColumn;
        label1.Content = Localizable.Strings.AsACommaSeparatedList;
        groupBox.Header = Localizable.Strings.AutomaticallyCalculateColumns;
        label2.Content = Localizable.Controls.labelPageMargin;
        Title = Localizable.Strings.MultiColumnRegionProperties;
        buttonCalculateColumns.Content = Localizable.Controls.buttonCalculate;
    }
}
