/*
 * Navigation contracts: ISelmerelNavigation pushes and pops pages, shows popups and alerts,
 * prompts for text, and shows hints or tabs, with popups reporting a PopupResult. The element
 * interfaces let views receive bridge, data, editor, broadcast-progress and online messages.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace JaldaLin
{
    /// <summary>
    /// Undefined is 0, the default for an unset result. Values 4 and 5 are unused, so Ok2 at 6
    /// stands apart from OK at 3.
    /// </summary>
    public enum PopupResult
    {
        Undefined = 0,
        None = 1,
        Cancel = 2,
        OK = 3,
        Ok2 = 6
    }

    public interface IPopup
    {
        Task<PopupResult> Appearing();
        void Disappearing();
        bool AsPage { get; set; }
    }

    public interface IProgressPopup
    {
        void Cancel();
    }

    public interface ISelmerelNavigation
    {
        /// <summary>
        /// Both search by type and return a sequence of T. The class constraint also admits
        /// interface types.
        /// </summary>
        IEnumerable<T> Find<T>() where T : class;
        IEnumerable<T> FindTop<T>() where T : class;

        Task PushAsync(ISelmerelPage page);
        Task PopAsync();
        Task PopToRootAsync();

        Task<PopupResult> ShowPopup(IPopup popup);
        void ClosePopup(IPopup popup);

        /// <summary>
        /// The caller-info attributes let the compiler fill in the calling file, member and
        /// position when these arguments are left out, so callers pass only the message.
        /// </summary>
        Task DisplayAlert(string message, [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0);
        Task<bool> DisplayConfirmationAlert();
        Task<bool> DisplayConfirmationAlert(string message);
        Task<string> DisplayPromptAsync(string title, string message, string initValue = null);
        void DismissAlert(int result);

        SelmerelAlert CreateAlert([CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0);
        SelmerelAlert CreateActionSheet([CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMemberName = "", [CallerLineNumber] int callerLineNumber = 0);

        void ShowHint(Hint hint, object anchor = null);
        void ShowTab(int index);
    }

    public interface INavigationBridgeElement
    {
        void OnMessage();
    }

    public interface INavigationDataElement
    {
        void OnMessage();
    }

    public interface INavigationEditorElement
    {
        void OnProgramForEditorChanged();
    }

    public interface INavigationLayersBroadcastElement
    {
        void OnMessage(int progress);
    }

    public interface INavigationOnlineElement
    {
        void OnMessage(bool online);
    }
}
