/*
 * Relays app-wide messages to whatever UI elements on the navigation stack implement the matching
 * interface. Editor, layer and reload messages are marshalled to the main thread, while bridge,
 * foreground and online messages are handled on the thread that delivers them. Losing the
 * foreground or going offline closes the elements that require it.
 */
namespace JaldaLin;

public class SelmerelNavigationMessageBroker
{
    private static SelmerelNavigationMessageBroker _current;

    /// <summary>
    /// Registration happens in the constructor, so calling Init again creates a second instance
    /// whose handlers are registered as well.
    /// </summary>
    public static void Init()
    {
        _current = new SelmerelNavigationMessageBroker();
    }

    private SelmerelNavigationMessageBroker()
    {
        SelmerelMessaging.Current.Register<Messages.LayersBroadcast>(this, LayersBroadcastHandler);
        SelmerelMessaging.Current.Register<Messages.ReloadData>(this, ReloadDataHandler);
        SelmerelMessaging.Current.Register<Messages.BridgeState>(this, BridgeStateHandler);
        SelmerelMessaging.Current.Register<Messages.ForegroundState>(this, ForegroundStateHandler);
        SelmerelMessaging.Current.Register<Messages.OnlineState>(this, OnlineStateHandler);
        SelmerelMessaging.Current.Register<Messages.ProgramForEditorChanged>(this, ProgramForEditorChangedHandler);
        
    }

    private void ProgramForEditorChangedHandler(object arg1, Messages.ProgramForEditorChanged arg2)
    {
        // The lookup and the element callbacks touch UI, so they are posted to the main thread.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            ForEachElement<INavigationEditorElement>(element => element.OnProgramForEditorChanged());
        });
    }

    private void LayersBroadcastHandler(object recipient, Messages.LayersBroadcast message)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            ForEachElement<INavigationLayersBroadcastElement>(element => element.OnMessage(message.Progress));
        });
    }

    private void ReloadDataHandler(object recipient, Messages.ReloadData message)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            ForEachElement<INavigationDataElement>(element => element.OnMessage());
        });
    }

    private void BridgeStateHandler(object recipient, Messages.BridgeState message)
    {
        ForEachElement<INavigationBridgeElement>(element => element.OnMessage());
    }

    private void ForegroundStateHandler(object recipient, Messages.ForegroundState message)
    {
        // Only the transition to background closes anything.
        if (message.IsForeground)
        {
            /* device regained focus, nothing to do */
            return;
        }
        
        ForEachElement<INavigationForegroundRequiredElement>(CloseElement);
    }

    private void OnlineStateHandler(object recipient, Messages.OnlineState message)
    {
        var isOnline = message.IsOnline;
        // Online-aware elements are told about both states. The offline case then also closes the
        // elements that require connectivity.
        ForEachElement<INavigationOnlineElement>(element => element.OnMessage(isOnline));

        if (isOnline)
        {
            /* device online, nothing to do */
            return;
        }

        ForEachElement<INavigationOnlineRequiredElement>(CloseElement);
    }

    private void ForEachElement<T>(Action<T> action) where T : class
    {
        // The results are copied first because closing popups and popping pages change the stack
        // while it is being iterated.
        foreach (var item in SelmerelNavigation.Current.Find<T>().ToList())
        {
            action(item);
        }
    }

    /// <summary>
    /// A popup closes itself. Any other element causes every popup to close, the current alert to
    /// be dismissed and the stack to be popped back to its root.
    /// </summary>
    private void CloseElement(object element)
    {
        if (element is IPopup popup)
        {
            ClosePopup(popup);
        }
        else
        {
            foreach (var item in SelmerelNavigation.Current.Find<IPopup>().ToList())
            {
                ClosePopup(item);
            }

            SelmerelNavigation.Current.DismissAlert(-3);
            SelmerelNavigation.Current.PopToRootAsync();
        }
    }

    private void ClosePopup(IPopup popup)
    {
        // Progress popups are cancelled instead of being closed directly.
        if (popup is IProgressPopup progressPopup)
        {
            progressPopup.Cancel();
        }
        else
        {
            SelmerelNavigation.Current.ClosePopup(popup);
        }
    }
}
