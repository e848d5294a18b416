/*
 * Static entry points for CRMX actions, each wrapping CrmxCore calls in popups. SwitchMode and
 * GetMode show a cancellable progress popup, skip the device in simulation, alert on errors other
 * than cancellation, rethrow, and close the progress popup in every case. Main reads the mode with
 * the power override turned on, shows the main popup, and then turns the override off outside
 * simulation. The remaining methods cover linking, unlinking, the DMX tester and editing the
 * coexistence blacklist.
 */
namespace JaldaLin;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

public static class CrmxNavigation
{
    public static async Task SwitchMode(bool tx)
    {
        // This token reaches only the simulation delay, because the device call below is given
        // null.
        var cts = new CancellationTokenSource();
        var progress = new SelmerelProgressPopup(cts, true, null);
        SelmerelNavigation.Current.ShowPopup(progress);
        try
        {
            if (BridgeData.Current.IsSimulation())
            {
                progress.Message = "Simulation";
                await Task.Delay(1000, cts.Token);
            }
            else
            {
                progress.Message = "CRMX_RXTX_MODE_1503...";
                var modeResult = await CrmxCore.RxTxMode_1503(tx, null);
                // The call returns the resulting mode, and a mismatch counts as a failure, which
                // the popup uses to revert its selection.
                if (modeResult != tx)
                    throw new Exception("Wong result");
            }
        }
        catch (TaskCanceledException)
        {
            // Cancellation is rethrown without an alert.
            throw;
        }
        catch (Exception e)
        {
            await SelmerelNavigation.Current.DisplayAlert(e.Message);
            throw;
        }
        finally
        {
            SelmerelNavigation.Current.ClosePopup(progress);
        }
    }

    public static async Task<bool> GetMode()
    {
        var cts = new CancellationTokenSource();
        var progress = new SelmerelProgressPopup(cts, true, null);
        SelmerelNavigation.Current.ShowPopup(progress);
        try
        {
            if (BridgeData.Current.IsSimulation())
            {
                progress.Message = "Simulation";
                await Task.Delay(1000, cts.Token);
                return true;
            }
            else
            {
                progress.Message = "CRMX_OVERRIDE_POWER_1500(on)...";
                // The power override is turned on before the mode is read. If the read fails, it
                // is turned off synchronously before rethrowing; on success it stays on for Main
                // to release.
                await CrmxCore.OverridePower_1500(true, cts);
                progress.Message = "CRMX_RXTX_MODE_1503...";
                try
                {
                    return await CrmxCore.RxTxMode_1503(null, cts);
                }
                catch
                {
                    CrmxCore.OverridePower_1500_Sync(false);
                    throw;
                }
            }
        }
        catch (TaskCanceledException)
        {
            throw;
        }
        catch (Exception e)
        {
            await SelmerelNavigation.Current.DisplayAlert(e.Message);
            throw;
        }
        finally
        {
            SelmerelNavigation.Current.ClosePopup(progress);
        }
    }

    /// <summary>
    /// Being async void, any exception ends the flow silently with no popup shown; the only alerts
    /// come from GetMode.
    /// </summary>
    public static async void Main()
    {
        try
        {
            var tx = await GetMode();
            var popup = new CrmxMainPopup(tx);
            await SelmerelNavigation.Current.ShowPopup(popup);
            if (BridgeData.Current.IsSimulation())
                return;
            // Reached only after the popup closes outside simulation, this releases the override
            // that GetMode turned on.
            CrmxCore.OverridePower_1500_Sync(false);
        }
        catch
        {
        }
    }

    public static async void LinkWithLights()
    {
        var popup = new CrmxLinkWithLightsPopup();
        await SelmerelNavigation.Current.ShowPopup(popup);
    }

    public static async void UnlinkAllLights()
    {
        var yes = await SelmerelNavigation.Current.CreateAlert()
                        .SetTitle(AppInfo.AppName + "!!!")
                        .SetMessage(Localization.Current.todo_crmx_press_to_unlink)
                        .AddAccept(Localization.Current.todo_crmx_unlink)
                        .AddCancel()
                        .DisplayConfirmation();
        if (!yes)
            return;
        CrmxCore.Linking_1504(false);
    }

    public static void DmxTester()
    {
        SelmerelNavigation.Current.ShowPopup(new CrmxDmxTesterPopup());
    }

    /// <summary>
    /// In simulation, this holds the last edited list and replaces what the device call returns.
    /// </summary>
    private static byte[] _blacklist;
    public static async void CoexistenceSettings()
    {
        var cts = new CancellationTokenSource();
        var progress = new SelmerelProgressPopup(cts, true, null);
        SelmerelNavigation.Current.ShowPopup(progress);
        string errorMessage = null;
        try
        {
            // The locally read bytes go to BlackList_1508, and its result becomes the list to edit
            // unless a simulated list was saved earlier.
            var blacklist = CrmxTools.BlacklistGetReadBytes();

            blacklist = await CrmxCore.BlackList_1508(blacklist, cts);

            if (_blacklist != null)
            {
                blacklist = _blacklist;
            }
            var popup = new CrmxCoexistenceSettingsPopup(blacklist);
            var result = await SelmerelNavigation.Current.ShowPopup(popup);
            // A non-OK result changes neither the device nor the saved list, and the finally block
            // still closes the progress popup.
            if (result != PopupResult.OK)
                return;
            blacklist = popup.GetResults();
            if (BridgeData.Current.IsSimulation())
            {
                _blacklist = blacklist;
            }
            else
            {
                // The edited list is written back with the same call that read it.
                await CrmxCore.BlackList_1508(blacklist, cts);
            }
        }
        catch (TaskCanceledException)
        {
        }
        catch (Exception e)
        {
            // The message is kept so the alert appears only after the progress popup closes;
            // cancellation shows nothing.
            errorMessage = e.Message;
        }
        finally
        {
            SelmerelNavigation.Current.ClosePopup(progress);
        }

        if (errorMessage != null)
        {
            await SelmerelNavigation.Current.DisplayAlert(errorMessage);
        }
    }

    /// <summary>
    /// Lights are fetched through the delegate on each click, not when the button is created.
    /// </summary>
    public static View CreateButton_LinkWithKeyCommand141_1510(Func<System.Collections.Generic.IEnumerable<ILight>> lights)
    {
        SelmerelButton button = new SelmerelButton() {
            Text = "Link by LINK KEY"
        };
        button.Clicked += (_, _) =>
        {
            LinkWithKeyCommand141_1510(lights.Invoke());
        };
        return button;
    }

    public static async void LinkWithKeyCommand141_1510(System.Collections.Generic.IEnumerable<ILight> lights)
    {
        try
        {
            // The last-used key, mode and universe come from preferences to prefill the popup, and
            // are saved back only after OK.
            string key = SelmerelPref.crmx_link_key;
            bool mode = SelmerelPref.crmx_link_key_mode;
            int universe = SelmerelPref.crmx_link_key_universe;

            var popup = new CrmxLinkKeyPopup(key, mode, universe, false);
            var result = await SelmerelNavigation.Current.ShowPopup(popup);
            if (result != PopupResult.OK)
                return;

            key = popup.Key;
            mode = popup.Mode;
            universe = popup.Universe;
            SelmerelPref.crmx_link_key = key;
            SelmerelPref.crmx_link_key_mode = mode;
            SelmerelPref.crmx_link_key_universe = universe;

            // lights != null selects the payload variant, and a null payload is treated as a parse
            // failure.
            byte[] payload = CrmxTools.GetLinkKey141Payload(lights != null, key, mode, universe);
            if (payload == null)
            {
                throw new Exception("Failed to parse payload");
            }

            System.Collections.Generic.IEnumerable<long> uuids = null;
            if (lights != null) {
                // A null lights argument leaves uuids null, so no target list is passed.
                uuids = lights.Select((ILight l) => l.Uuid);
            }
            CrmxCore.LinkWithKeyCommand141_1510(uuids, payload);
        }
        catch (Exception e)
        {
            // The alert is not awaited; any failure in the flow is shown with a FAILED prefix.
            SelmerelNavigation.Current.DisplayAlert("FAILED:" + e.Message);
        }
    }
}
