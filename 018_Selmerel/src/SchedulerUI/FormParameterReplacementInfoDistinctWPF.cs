/*
 * A dialog around the parameter replacement control that saves its window size like the other
 * replacement dialog. It also passes the control's document and header text through, and it
 * returns a real dialog result. Assigning DocumentParameterInfo goes straight to the hosted
 * control, which builds its meta, tree and toolbars at that moment. The constructor clears
 * ShouldBuildActionBasedMeta before any caller can assign a document, so the per-action-name meta
 * is the one that gets built.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.SchedulerUI;

/// <summary>
/// Interaction logic for FormParameterReplacementInfoDistinctWPF.xaml
/// </summary>
public partial class FormParameterReplacementInfoDistinctWPF 
    : OKCancelDialogFormWPF
{
    /// <summary>
    /// These are identical to the keys in FormParameterInfoReplacementInfoDistinctWPF, so the two
    /// dialogs read and write one shared saved size.
    /// </summary>
    private const string ParameterFormSizeWidth = "ParameterFormSizeWidth";
    private const string ParameterFormSizeHeight = "ParameterFormSizeHeight";

    public FormParameterReplacementInfoDistinctWPF()
    {
        InitializeComponent();

        UseScrollViewer = false;
        // This must run before any DocumentParameterInfo assignment, because the control's setter
        // reads the flag when it builds.
        parameterInfoReplacementControl.ShouldBuildActionBasedMeta
            = false;

        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
    {
        SizeChanged -= OnSizeChanged;
    }

    private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
        SetSize();
        // The handler is subscribed after SetSize, so the saved size is read before any resize
        // overwrites it. Unload removes it again.
        SizeChanged += OnSizeChanged;
    }

    private void OnSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
    {
        DefaultManager.SetDefault(ParameterFormSizeWidth, ActualWidth.ToString());
        DefaultManager.SetDefault(ParameterFormSizeHeight, ActualHeight.ToString());
    }

    private void SetSize()
    {
        var widthString = DefaultManager.GetDefault(ParameterFormSizeWidth);
        var heightString = DefaultManager.GetDefault(ParameterFormSizeHeight);

        // Stored text that is empty, unparsable or NaN is ignored. For example, "800.5" gives a
        // Width of 800.5, and "" leaves the XAML default in place.
        if(!string.IsNullOrEmpty(widthString))
        {
            if (double.TryParse(widthString, out double width))
            {
                if (!double.IsNaN(width))
                {
                    Width = width;
                }
            }
        }

        if(!string.IsNullOrEmpty(heightString))
        { 
            if (double.TryParse(heightString, out double height))
            {
                if(!double.IsNaN(height))
                {
                    Height = height;
                }
            }
        }
    }

    protected override void bitmapButtonOK_Click(object sender, EventArgs e)
    {
        // In WPF, setting DialogResult on a window opened with ShowDialog closes it and makes
        // ShowDialog return true.
        DialogResult = true;
    }

    protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
    {
        // Cancel sets false before closing, so the caller can tell it apart from OK.
        DialogResult = false;
        Close();
    }

    /// <summary>
    /// This passes straight through to the hosted control. A non-null value triggers its meta, tree
    /// and toolbar rebuild, while null only clears the stored reference.
    /// </summary>
    public FlowDocumentParameterInfo DocumentParameterInfo
    {
        get => parameterInfoReplacementControl.DocumentParameterInfo;
        set => parameterInfoReplacementControl.DocumentParameterInfo = value;
    }

    public string HeaderText
    {
        get => parameterInfoReplacementControl.HeaderText;
        set => parameterInfoReplacementControl.HeaderText = value;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        Title = Localizable.Controls.FormParameterInfoReplacement_Text;
    }
}
