/*
 * Implements the app's navigation service on the MAUI navigation of the current main page, pushing
 * and popping without animation. Lookups walk the navigation stack, yielding each page and the
 * elements UIUtils finds inside it. Popups are shown either as a pushed SelmerelPopupPage or as a
 * PopupContainer overlaid on the top page, and ClosePopup undoes whichever was used. Alerts are
 * built through the resolved INativeService, and -3 serves as the result of a failed or forcibly
 * dismissed alert.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace JaldaLin;

public class SelmerelNavigationImplementation : ISelmerelNavigation
{
    private const bool ANIMATED = false;

    /// <summary>
    /// Re-read on every access, so it follows whatever page is currently the application's main
    /// page.
    /// </summary>
    private INavigation Navigation => Microsoft.Maui.Controls.Application.Current.MainPage.Navigation;

    /// <summary>
    /// Null when the stack is empty, since LastOrDefault is used.
    /// </summary>
    private Page TopPage => Navigation.NavigationStack.LastOrDefault();

    /// <summary>
    /// Lazily iterates the whole stack from bottom to top, so results from lower pages come first.
    /// </summary>
    public IEnumerable<T> Find<T>() where T : class
    {
        var stack = Navigation.NavigationStack;
        foreach (var page in stack)
        {
            // A page of the stack may be what is looked for (the core page for ISelmerelCorePage).
            if (page is T self)
            {
                yield return self;
            }

            var elements = UIUtils.Find<T>(page);
            foreach (var item in elements)
            {
                yield return item;
            }
        }
    }

    /// <summary>
    /// Searches only the top page, unlike Find, which covers the whole stack.
    /// </summary>
    public IEnumerable<T> FindTop<T>() where T : class
    {
        // For SelmerelAlert, the current alert is returned as the only result instead of searching
        // the top page.
        if (typeof(T) == typeof(SelmerelAlert) && SelmerelAlert.CurrentAlert != null)
        {
            yield return SelmerelAlert.CurrentAlert as T;
        }
        else
        {
            var elements = UIUtils.Find<T>(TopPage);
            foreach (var item in elements)
            {
                yield return item;
            }
        }
    }

    public Task PushAsync(ISelmerelPage page)
    {
        return Navigation.PushAsync(page as Page, ANIMATED);
    }

    public Task PopAsync()
    {
        return Navigation.PopAsync(ANIMATED);
    }

    public Task PopToRootAsync()
    {
        return Navigation.PopToRootAsync(ANIMATED);
    }

    /// <summary>
    /// The push is not awaited, so the returned task is the popup's own Appearing task. That task
    /// completes with the popup's result rather than when navigation finishes.
    /// </summary>
    public Task<PopupResult> ShowPopup(IPopup popup)
    {
        var basePopup = popup as BasePopup;

        if (popup.AsPage)
        {
            var popupPage = new SelmerelPopupPage(basePopup);
            PushAsync(popupPage);
        }
        else
        {
            // Inline popups are overlaid on the top page, which must be a SelmerelBasePage or page
            // is null here.
            var page = TopPage as SelmerelBasePage;
            var container = new PopupContainer(basePopup);
            page.AddView(container);
        }
        return popup.Appearing();
    }

    /// <summary>
    /// Must mirror ShowPopup: page popups are popped off the stack, while inline popups are removed
    /// from their PopupContainer.
    /// </summary>
    public void ClosePopup(IPopup popup)
    {
        if (popup == null)
        {
            return;
        }

        if (popup.AsPage)
        {
            PopAsync();
        }
        else
        {
            popup.Disappearing();

            // The container is located by walking up from the popup, so a popup that was never
            // shown inline has none and nothing is removed.
            var container = UIUtils.GetSuperParent<PopupContainer>(popup as BasePopup);
            if (container == null)
            {
                Debugger.Break();
            }

            if (container != null)
            {
                UIUtils.RemoveFromParent(container);
            }
        }
    }

    public Task DisplayAlert(string message, string callerFilePath = null, string callerMemberName = null, int callerLineNumber = -1)
    {
        var caller = Logger.FormatCaller(callerFilePath, callerMemberName, callerLineNumber);
        return DisplayAlertImpl(AppInfo.AppName, message, Localization.Current.general_ok, null, null, caller);
    }

    public Task<bool> DisplayConfirmationAlert()
    {
        return DisplayConfirmationAlert(Localization.Current.general_confirmation);
    }

    public async Task<bool> DisplayConfirmationAlert(string message)
    {
        // Only a result of -1 counts as confirmation. Any other value, including -3 from a failure
        // or a forced dismissal, returns false.
        return (await DisplayAlertImpl(AppInfo.AppName, message, Localization.Current.general_yes, null, Localization.Current.general_no, null)) == -1;
    }

    private async Task<int> DisplayAlertImpl(string title, string message, string accept, string destructive, string cancel, string caller)
    {
        // Stays -3 if creating or displaying the alert throws, so callers see a failure instead of
        // an exception.
        var result = -3;

        try
        {
            // Only one alert is kept current. An alert that is still showing is dismissed with -3
            // before the new one is built.
            if (SelmerelAlert.CurrentAlert != null)
            {
                Debugger.Break();
                DismissAlert(-3);
            }

            if (title == null || message == null || accept == null)
            {
                Debugger.Break();
            }

            var alert = SelmerelContainer.Current.Resolve<INativeService>().CreateAlert(SelmerelAlertStyle.Alert, caller).SetTitle(title).SetMessage(message).AddAccept(accept);

            if (destructive != null)
            {
                alert.AddDestruction(destructive);
            }

            if (cancel != null)
            {
                alert.AddCancel(cancel);
            }

            result = await alert.Display();
        }
        catch (Exception ex)
        {
            Debugger.Break();
        }

        return result;
    }

    public async Task<string> DisplayPromptAsync(string title, string message, string initValue = null)
    {
        // Goes through the top page, so it needs a non-empty navigation stack.
        return await TopPage.DisplayPromptAsync(title, message, initialValue: initValue);
    }

    public void DismissAlert(int result)
    {
        SelmerelAlert.CurrentAlert?.Dismiss(result);
    }

    public SelmerelAlert CreateAlert(string callerFilePath = null, string callerMemberName = null, int callerLineNumber = -1)
    {
        var caller = Logger.FormatCaller(callerFilePath, callerMemberName, callerLineNumber);
        return SelmerelContainer.Current.Resolve<INativeService>().CreateAlert(SelmerelAlertStyle.Alert, caller);
    }

    public SelmerelAlert CreateActionSheet(string callerFilePath = null, string callerMemberName = null, int callerLineNumber = -1)
    {
        var caller = Logger.FormatCaller(callerFilePath, callerMemberName, callerLineNumber);
        return SelmerelContainer.Current.Resolve<INativeService>().CreateAlert(SelmerelAlertStyle.ActionSheet, caller);
    }

    public void ShowHint(Hint hint, object anchor = null)
    {
        // Reaches the core page through this service's own lookup, so it depends on an
        // ISelmerelCorePage being on the stack.
        this.FindFirst<ISelmerelCorePage>().ShowHint(hint, anchor);
    }

    public void ShowTab(int index)
    {
        this.FindFirst<ISelmerelCorePage>().ShowTab(index);
    }
}
