/*
 * A dialog that hosts the parameter replacement control and remembers its window size between
 * openings. The constructor turns off action-based meta building on the hosted control. On load
 * the stored width and height are applied, and only then is the size handler attached; it writes
 * each new actual size back until unload detaches it. OK just closes the window.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Localization;

namespace Selmerel.SchedulerUI;

/// <summary>
/// Interaction logic for FormParameterInfoReplacementInfoDistinctWPF.xaml
/// </summary>
public partial class FormParameterInfoReplacementInfoDistinctWPF 
    : OKCancelDialogFormWPF
{
    /// <summary>
    /// Keys for the size stored through DefaultManager. FormParameterReplacementInfoDistinctWPF
    /// uses the same strings, so both dialogs share one saved size.
    /// </summary>
    private const string ParameterFormSizeWidth = "ParameterFormSizeWidth";
    private const string ParameterFormSizeHeight = "ParameterFormSizeHeight";

    public FormParameterInfoReplacementInfoDistinctWPF()
    {
        InitializeComponent();

        parameterInfoReplacementControl.ShouldBuildActionBasedMeta = false;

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
        // Attaching after SetSize means the stored values are read before any resize writes over
        // them.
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

        // A dimension is applied only if its stored text is non-empty, parses as a double and is
        // not NaN. For example, "640" sets Width to 640, while "abc" or "NaN" leave the XAML width
        // unchanged.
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
        // Closes without setting DialogResult, so a ShowDialog caller gets no true result from OK.
        Close();
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        Title = Localizable.Controls.FormParameterInfoReplacement_Text;
    }
}
