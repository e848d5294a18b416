/*
 * Dispatches the two bridge action types to their handlers after Init has registered for messages;
 * other action types are ignored. The default action may first ask for a radio region. The menu
 * action shows a simple menu, then the full one.
 */
using System;
using System.Threading.Tasks;

namespace JaldaLin;

/// <summary>
/// Reacts to bridge actions posted through SelmerelMessaging: the default action connects, the menu
/// action opens the bridge's popups.
/// </summary>
public class BridgeUserActions
{
    private const string TAG = "Connection/BridgeUserActions";

    public BridgeUserActions()
    {
        Logger.Info(TAG);
    }

    public void Init()
    {
        Logger.Info(TAG);
        SelmerelMessaging.Current.Register<BridgeAction>(this, MessagingCenter_BridgeAction_Handler);
    }

    private void MessagingCenter_BridgeAction_Handler(object s, BridgeAction action)
    {
        Logger.Info(TAG, $"{nameof(action)}:{action}");

        switch (action.Action)
        {
            // Any action type other than these two falls through and does nothing.
            case BridgeActionType.UserDefault:
                OnUserDefaultActionForBridge(action.Bridge);
                break;
            case BridgeActionType.UserActions:
                OnUserActionsForBridge(action.Bridge);
                break;
        }
    }

    private async void OnUserDefaultActionForBridge(Bridge bridge)
    {
        Logger.Info(TAG, $"{nameof(bridge)}:{bridge}");

        if (bridge == null)
        {
            Logger.Error(TAG, $"{nameof(bridge)} == null");
            return;
        }

        // While the region setting is still DEFAULT_255, no connection is made unless the region
        // popup ends with OK.
        if (SelmerelPref.sp_rf_region == RadioFreqRegion.DEFAULT_255)
        {
            var result = await RadioFreqRegionTools.ShowPopup();
            if (result != PopupResult.OK)
            {
                return;
            }
        }

        BridgeConnector.ConnectFromUser(bridge);
    }

    private async void OnUserActionsForBridge(Bridge bridge)
    {
        Logger.Info(TAG, $"{nameof(bridge)}:{bridge}");

        if (bridge == null)
        {
            Logger.Error(TAG, $"{nameof(bridge)} == null");
            return;
        }

        // Следует сначала отобразить простое меню, чтобы те компоненты, которые используют другой контекст
        // (TempPlot / RadioFreqProfile) успели инициализироваться.
        var popup = new BridgeContextPopup2(bridge)
        {
            AsPage = true,
        };
        // The full menu appears only if this first popup ends with OK; the one-second pause before
        // it is meant to let the simple menu's components finish initialising.
        var result = await SelmerelNavigation.Current.ShowPopup(popup);
        if (result != PopupResult.OK)
        {
            return;
        }

        await Task.Delay(1000);

        // Здесь требуется меню с полным функционалом.
        var fullPopup = new BridgeContextPopup(bridge);
        await SelmerelNavigation.Current.ShowPopup(fullPopup);
    }
}
