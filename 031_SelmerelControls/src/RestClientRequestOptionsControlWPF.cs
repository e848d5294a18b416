/*
 * Binds a panel of REST request-option controls to the OpenApi dataflow item that `Action` holds,
 * exposed as `CurrentInstance`. `RefreshView` copies the stored values into the controls while
 * `_Refreshing` is set, so the change handlers subscribed in the constructor skip writing back
 * during that load. After that, each handler writes its control's value to `CurrentInstance` and
 * updates dependent controls: the redirect controls follow the follow-redirects box, the degree
 * box follows the parallelism box, and the retrieving and updating boxes follow the ETag box. The
 * retrieving and updating handlers also keep those two boxes from both being checked, and re-check
 * retrieving when both are cleared.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.DataTransfer.REST;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Controls;

public partial class RestClientRequestOptionsControlWPF
{
    /// <summary>
    /// True only while `RefreshView` loads the controls. Every handler returns early while it is
    /// set, so loading neither writes values back nor sets off the retrieving/updating
    /// cross-checks.
    /// </summary>
    private bool _Refreshing;
    #region Constructors

    public RestClientRequestOptionsControlWPF()
    {
        // Must run first, because the following calls use the named controls that it creates.
        InitializeComponent();
        SetInfoTipText();
        // Subscribing after `InitializeComponent` means values set while the controls are built do
        // not reach these handlers.
        SubscribeRequestEvents();
    }

    #endregion

    #region Overrides

    protected override void RefreshView()
    {
        _Refreshing = true;
        AssignRequestOptions();
        _Refreshing = false;
    }
    #endregion

    #region Properties
    /// <summary>
    /// The `as` cast gives null when `Action` is some other type. Every member that reads
    /// `CurrentInstance` then throws `NullReferenceException`, so `Action` must be a
    /// `DataflowItemDataRestOpenApi` before the view is refreshed or edited.
    /// </summary>
    private DataflowItemDataRestOpenApi CurrentInstance =>
            Action as DataflowItemDataRestOpenApi;
    #endregion

    #region Constants
    private const int _DefaultDegreeOfParallelism = 1;
    private const int _MaxDegreeOfParallelism = 10;
    private const int _DefaultNumOfRetires = 0;
    #endregion

    #region Methods

    /// <summary>
    /// Out-of-range stored values fall back to the default, for example 0 or 11 becomes 1 while 5
    /// stays 5. The stored value itself is not changed here.
    /// </summary>
    private double GetDegreeOfParallelism()
    {
        var currentDegreeOfParallelism = CurrentInstance.DegreeOfParallelism;
        return currentDegreeOfParallelism < 1 || currentDegreeOfParallelism > _MaxDegreeOfParallelism
            ? _DefaultDegreeOfParallelism
            : CurrentInstance.DegreeOfParallelism;
    }

    private void AssignRequestOptions()
    {
        numericUpDownRequestDelay.Value = CurrentInstance.DelayBetweenCalls;
        checkBoxContinueOnRetryFailure.IsChecked = CurrentInstance.ContinueOnRetryFailure;
        numericUpDownRetryDelay.Value = CurrentInstance.DelayBetweenRetries;
        numericUpDownRetryCount.Value = CurrentInstance.NumberOfRetries;
        checkBoxUseParallelism.IsChecked = CurrentInstance.UseParallelism;
        numericUpDownDegree.Value = GetDegreeOfParallelism();
        // Comes after the parallelism box is set, because `HideShowTooltip` reads that box's new
        // `IsChecked`.
        RefreshDegreeOfParallelismDepdents(CurrentInstance.UseParallelism);
        checkboxFollowRedirects.IsChecked = CurrentInstance.FollowRedirects;
        checkBoxAddAuthOnRedirect.IsChecked = CurrentInstance.CanRedirectWithAuthInfo;
        numericUpDownRedirectLimit.Value = CurrentInstance.RedirectLimit;
        RefreshRedirectDepdents(CurrentInstance.FollowRedirects);
        checkBoxKeepConnectionAlive.IsChecked = CurrentInstance.KeepConnectionAlive;
        enableEtags.IsChecked = CurrentInstance.EnableEtags;
        checkboxRetrieving.IsChecked = CurrentInstance.IsRetrieving;
        checkBoxUpdating.IsChecked = CurrentInstance.IsUpdating;
        RefreshEtagDependent();
        checkBoxNull.IsChecked = CurrentInstance.ExcludeNullValueAttributes;
        enableLogging.IsChecked = CurrentInstance.EnableLogging;
    }
    /// <summary>
    /// WPF raises `Checked` and `Unchecked` as separate events, so each checkbox routes both to one
    /// handler that reads `IsChecked`. The handlers take `EventArgs`, which `RoutedEventHandler`
    /// accepts through delegate contravariance.
    /// </summary>
    private void SubscribeRequestEvents()
    {
        numericUpDownRequestDelay.ValueChanged += numericUpDownRequestDelay_ValueChanged;
        checkBoxContinueOnRetryFailure.Checked += checkBoxContinueOnRetryFailure_CheckedChanged;
        checkBoxContinueOnRetryFailure.Unchecked += checkBoxContinueOnRetryFailure_CheckedChanged;
        numericUpDownRetryCount.ValueChanged += numericUpDownRetryCount_ValueChanged;
        numericUpDownRetryDelay.ValueChanged += numericUpDownRetryDelay_ValueChanged;
        checkBoxUseParallelism.Checked += checkBoxUseParallelism_CheckedChanged;
        checkBoxUseParallelism.Unchecked += checkBoxUseParallelism_CheckedChanged;
        numericUpDownDegree.ValueChanged += numericUpDownDegree_ValueChanged;
        checkboxFollowRedirects.Checked += CheckboxFollowRedirects_CheckedChanged;
        checkboxFollowRedirects.Unchecked += CheckboxFollowRedirects_CheckedChanged;
        checkBoxAddAuthOnRedirect.Checked += CheckBoxAddAuthOnRedirect_CheckedChanged;
        checkBoxAddAuthOnRedirect.Unchecked += CheckBoxAddAuthOnRedirect_CheckedChanged;
        numericUpDownRedirectLimit.ValueChanged += NumericUpDownRedirectLimit_ValueChanged;
        checkBoxKeepConnectionAlive.Checked += CheckBoxKeepConnectionAlive_CheckedChanged;
        checkBoxKeepConnectionAlive.Unchecked += CheckBoxKeepConnectionAlive_CheckedChanged;
        enableEtags.Checked += EnableEtags_CheckedChanged;
        enableEtags.Unchecked += EnableEtags_CheckedChanged;
        checkboxRetrieving.Checked += CheckboxRetrieving_CheckedChanged;
        checkboxRetrieving.Unchecked += CheckboxRetrieving_CheckedChanged;
        checkBoxUpdating.Checked += CheckBoxUpdating_CheckedChanged;
        checkBoxUpdating.Unchecked += CheckBoxUpdating_CheckedChanged;
        checkBoxNull.Checked += CheckBoxNull_CheckedChanged;
        checkBoxNull.Unchecked += CheckBoxNull_CheckedChanged;
        enableLogging.Checked += EnableLogging_CheckedChanged;
        enableLogging.Unchecked += EnableLogging_CheckedChanged;
    }

    private void EnableLogging_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        // `IsChecked` is `bool?`, and a null (indeterminate) state is stored as false.
        CurrentInstance.EnableLogging = enableLogging.IsChecked ?? false;
    }

    private void CheckBoxNull_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        CurrentInstance.ExcludeNullValueAttributes = checkBoxNull.IsChecked ?? false;
    }

    private void CheckBoxUpdating_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        CurrentInstance.IsUpdating = checkBoxUpdating.IsChecked ?? false;
        if (CurrentInstance.IsUpdating)
        {
            // Clearing the box raises its `Unchecked` event. Its handler then stores
            // `IsRetrieving` as false.
            checkboxRetrieving.IsChecked = false;
        }
        // Example: retrieving is already off and the user unchecks updating. `IsUpdating` becomes
        // false, both flags are false, and `HandleDependents` re-checks retrieving.
        HandleDependents();
    }

    private void CheckboxRetrieving_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        CurrentInstance.IsRetrieving = checkboxRetrieving.IsChecked ?? false;
        if (CurrentInstance.IsRetrieving)
        {
            checkBoxUpdating.IsChecked = false;
        }
        HandleDependents();
    }

    private void HandleDependents()
    {
        // Checking retrieving raises its `Checked` handler, which stores `IsRetrieving` as true
        // and clears updating. `IsChecked` raises `Checked` only when the value actually changes.
        if (!CurrentInstance.IsRetrieving && !CurrentInstance.IsUpdating)
        {
            checkboxRetrieving.IsChecked = true;
        }
    }

    private void EnableEtags_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        CurrentInstance.EnableEtags = enableEtags.IsChecked ?? false;
        // Enables or disables the retrieving and updating boxes to match the new ETag state.
        RefreshEtagDependent();
    }

    private void CheckBoxKeepConnectionAlive_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        CurrentInstance.KeepConnectionAlive = checkBoxKeepConnectionAlive.IsChecked ?? false;
    }

    private void numericUpDownRetryCount_ValueChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        // Value is nullable; a box cleared to no value keeps the stored value. The double-to-int
        // cast drops any fraction, for example 2.9 becomes 2.
        CurrentInstance.NumberOfRetries = (int)(numericUpDownRetryCount.Value ?? CurrentInstance.NumberOfRetries);
    }

    private void numericUpDownRetryDelay_ValueChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        CurrentInstance.DelayBetweenRetries = (int)(numericUpDownRetryDelay.Value ?? CurrentInstance.DelayBetweenRetries);
    }

    private void NumericUpDownRedirectLimit_ValueChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        CurrentInstance.RedirectLimit = (int)(numericUpDownRedirectLimit.Value ?? CurrentInstance.RedirectLimit);
    }

    private void CheckBoxAddAuthOnRedirect_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        CurrentInstance.CanRedirectWithAuthInfo = checkBoxAddAuthOnRedirect.IsChecked ?? false;
    }

    private void CheckboxFollowRedirects_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        CurrentInstance.FollowRedirects = checkboxFollowRedirects.IsChecked ?? false;
        RefreshRedirectDepdents(CurrentInstance.FollowRedirects);
        // Re-reads the auth box after the refresh above. Turning redirects off clears that box, so
        // the stored flag becomes false. Turning them on keeps whatever state the box had.
        CurrentInstance.CanRedirectWithAuthInfo = checkBoxAddAuthOnRedirect.IsChecked ?? false;
    }

    private void RefreshRedirectDepdents(bool enable)
    {
        // A chained assignment, so the label, the limit box and the auth box all take the same
        // enabled state.
        labelRedirectLimit.IsEnabled = numericUpDownRedirectLimit.IsEnabled = checkBoxAddAuthOnRedirect.IsEnabled = enable;
        if (!enable)
        {
            // Auth info is never kept while redirects are off. The follow-redirects handler writes
            // the cleared box to CanRedirectWithAuthInfo.
            checkBoxAddAuthOnRedirect.IsChecked = false;
        }
    }

    private void numericUpDownRequestDelay_ValueChanged(object sender, EventArgs e)
    {
        if (_Refreshing) 
            return;

        CurrentInstance.DelayBetweenCalls = (int)(numericUpDownRequestDelay.Value ?? CurrentInstance.DelayBetweenCalls);
    }

    private void checkBoxContinueOnRetryFailure_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing) 
            return;

        CurrentInstance.ContinueOnRetryFailure = checkBoxContinueOnRetryFailure.IsChecked ?? false;
        // Changes only the stored retry count, not the value shown in the box.
        RefreshRetryCount(CurrentInstance.ContinueOnRetryFailure);
    }

    /// <summary>
    /// Example: the box shows 3. Unchecking stores 0 retries, and checking again stores 3 from the
    /// box. If the box has no value, the stored count is kept.
    /// </summary>
    private void RefreshRetryCount(bool continueOnRetryFailure)
    {
        if (continueOnRetryFailure)
        {
            CurrentInstance.NumberOfRetries = (int)(numericUpDownRetryCount.Value ?? CurrentInstance.NumberOfRetries);
        }
        else
        {
            CurrentInstance.NumberOfRetries = _DefaultNumOfRetires;
        }
    }

    private void checkBoxUseParallelism_CheckedChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        CurrentInstance.UseParallelism = checkBoxUseParallelism.IsChecked ?? false;
        RefreshDegreeOfParallelismDepdents(CurrentInstance.UseParallelism);
    }

    private void numericUpDownDegree_ValueChanged(object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        CurrentInstance.DegreeOfParallelism = (int)(numericUpDownDegree.Value ?? CurrentInstance.DegreeOfParallelism);
        // Keeps the tooltip in step after each edit of the degree.
        HideShowTooltip();
    }

    private void RefreshDegreeOfParallelismDepdents(bool enabled)
    {
        // A chained assignment that enables or disables the label and the degree box together.
        labelDegree.IsEnabled = numericUpDownDegree.IsEnabled = enabled;
        HideShowTooltip();
    }

    private void HideShowTooltip()
    {
        // Returns without clearing, so a tooltip that was set earlier stays after parallelism is
        // unchecked.
        if (!checkBoxUseParallelism.IsChecked.GetValueOrDefault())
        {
            return;
        }

        numericUpDownDegree.ToolTip = Strings.tootltipParallelism;
    }

    private void RefreshEtagDependent()
    {
        // Only the enabled state follows the ETag box. The checked states, and the stored
        // `IsRetrieving` and `IsUpdating`, stay as they are.
        checkboxRetrieving.IsEnabled = checkBoxUpdating.IsEnabled = enableEtags.IsChecked ?? false;
    }

    /// <summary>
    /// Gives each info icon its text from the `Strings` resource class. The constructor calls it
    /// once.
    /// </summary>
    private void SetInfoTipText()
    {
        requestDelayInfoBox.SetToolTipText(Strings.tooltipRequestDelay);
        continueOnRetryFailInfoBox.SetToolTipText(Strings.tooltipContinueOnRetryFailure);
        retryCountInfoBox.SetToolTipText(Strings.tooltipRetryCount);
        retryDelayInfoBox.SetToolTipText(Strings.tooltipRetryDelay);
        userParallelismInfoBox.SetToolTipText(Strings.tooltipUseParallelism);
        numericUpDownDegreeInfoBox.SetToolTipText(Strings.tooltipDegreeofParallelism);
        followRedirectsInfoBox.SetToolTipText(Strings.tooltipFollowRedirectCalls);
        addAuthOnRedirectInfoBox.SetToolTipText(Strings.tooltipAuthInfo);
        redirectLimitInfoBox.SetToolTipText(Strings.tooltipRedirectLimit);
        keepConnectionAliveInfoBox.SetToolTipText(Strings.tooltipKeepConnectionAlive);
        enableApiLoggingInfoBox.SetToolTipText(Strings.tooltipEnableLogging);
    }
    #endregion
}
