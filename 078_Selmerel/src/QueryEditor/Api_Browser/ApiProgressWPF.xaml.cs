/*
 * Progress window for API work, shown without a taskbar entry and with an indeterminate green bar
 * until progress arrives. SetLoadingText and SetDone may be called from other threads: the first
 * marshals to the dispatcher only when needed, and the second always invokes through it. Setting
 * DialogResult, to true from SetDone and to false from Cancel, closes a window shown with
 * ShowDialog.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Selmerel.BaseControls;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor.Api_Browser;

/// <summary>
/// Interaction logic for ApiProgressWPF.xaml
/// </summary>
public partial class ApiProgressWPF : BaseWindowWpf
{
    private delegate void SetLoadingTextDelegate(string text, int percentage);

    private delegate void SetDoneDelegate();

    public ApiProgressWPF()
    {
        InitializeComponent();

        SetInitialProperties();

        progressBar.IsIndeterminate = true;

        // IsClosed becomes true after Closed and is reset to false on every activation.
        Closed += FormShowProgressText_FormClosed;
        Activated += FormShowProgressText_Shown;
        ShowInTaskbar = false;

        // Activating on load brings the window forward and, through Activated, clears IsClosed.
        Loaded += SplashScreen_Load;
    }

    public bool IsClosed { get; set; }

    private void SplashScreen_Load(object sender, EventArgs e)
    {
        Activate();
    }

    public void SetLoadingText(string text, int percentage)
    {
        // Invoke blocks the calling thread until the UI update has run.
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(new SetLoadingTextDelegate(PerformSetLoadingText), text, percentage);
        }
        else
        {
            PerformSetLoadingText(text, percentage);
        }
    }

    private void PerformSetLoadingText(string text, int percentage)
    {
        progressBar.Value = percentage;
        // For percentage 40 the label reads "40% Completed"; the value is not clamped here.
        percentageLabel.Text = percentage + "% Completed";

        labelLoading.Text = text;
    }

    public void SetDone()
    {
        Dispatcher.Invoke(new SetDoneDelegate(PerformSetDone));
    }

    private void PerformSetDone()
    {
        DialogResult = true;
    }


    public event Action CancelButtonClick;

    private void buttonCancel_Click(object sender, EventArgs e)
    {
        // Subscribers are notified before DialogResult closes the window.
        CancelButtonClick?.Invoke();
        DialogResult = false;
    }

    private void FormShowProgressText_FormClosed(object sender, EventArgs e)
    {
        IsClosed = true;
    }

    private void FormShowProgressText_Shown(object sender, EventArgs e)
    {
        IsClosed = false;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        buttonCancel.Content = Selmerel.Localization.Localizable.Controls.CancelButton_Text;
        // Resets the loading label to the localized default, replacing any earlier text.
        labelLoading.Text = Selmerel.Localization.Localizable.Controls.LoadingText;
        Title = Selmerel.Localization.Localizable.Controls.Progress;
    }

    private void SetInitialProperties()
    {
        PictureIcon.Source = IconManager.GetImage(Images.ApiSet);
        progressBar.Foreground = new SolidColorBrush(Colors.Green);
    }
}
