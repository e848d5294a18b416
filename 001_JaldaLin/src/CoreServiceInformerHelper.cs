/*
 * Builds, sends and decodes the periodic bridge info request. CreateInfoCommand picks the
 * parameters for one poll from firmware checks, preferences and the run counter. SendInfoAsync
 * sends the command and, while the service is online, hands every reported parameter to
 * CoreService. ProcessInfoResponse unpacks the packed info word into battery, RF link, beat time,
 * CRMX and radio pin updates. OnStart is called once before polling begins.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin
{
    public static class CoreServiceInformerHelper
    {
        private const string TAG = "CoreService/CoreServiceInformerHelper";

        public static void OnStart()
        {
			Logger.Info(TAG, "", "OnStart");
			
            RadioPinHelper.OnStart();
        }

        public static BoxCommand CreateInfoCommand(int runCounter)
        {
            bool isBox = BridgeData.Current.IsBox();
            bool fw570 = BridgeData.Current.CheckFirmwareVersion(5, 7, 0);
			bool crmxSupported = BridgeData.Current.CheckFirmwareVersion_5_12_0();
			bool nodeSupported = BridgeData.Current.CheckFirmwareVersion_5_15_42();
			// Acks count as available under talkbackplus, or otherwise only while LegacyUpdater is
			// idle.
			bool acksAvailable = SelmerelPref.talkbackplus || !LegacyUpdater.Current.IsWorking;

            bool canWifi = BridgeData.Current.CurrentBridge.CanWifi();
			
			Logger.Info(TAG, $"box:{isBox}, fw570:{fw570}, crmxSupported:{crmxSupported}, nodeSupported:{nodeSupported}, canWifi:{canWifi}", "CreateInfoCommand");

            // A command with no target list has its own string copied verbatim into the send
            // buffer by the processor.
            var command = new BoxCommand()
            {
                IsNoTargetCommand = true
            };

            // When this firmware check holds, one combined info parameter is requested. Otherwise
            // the three battery and state parameters are asked for separately.
            if (fw570)
            {
                //#127-1
                command.AddParam((int)BoxCommands.Info_127, null);
            }
            else
            {
                command.AddParam((int)BoxCommands.BridgeBatteryInfo_1004, null);
                command.AddParam((int)BoxCommands.BridgeBatteryPower_1000, null);
                command.AddParam((int)BoxCommands.CoreBatteryStateOrPriority_7004, null);
            }

			if (!PowerSchemePref.StandbyOffValid)
			{
				command.AddParam((int)BoxCommands.PowerOffAction_5011, 2);    // Sleep
			}
			
			if (!PowerSchemePref.StandbyOnValid)
			{
				command.AddParam((int)BoxCommands.PowerOffAction_5011, 1);    // Standby
			}
			
            // Time is sent on run 0, on every 256th run after it, and on runs 6 through 9. At one
            // run per second, that is a burst shortly after start and a resend roughly every 256
            // seconds.
            if ((runCounter % 256 == 0) || (runCounter > 5 && runCounter < 10))
            {
                var unixTime = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();
                // The Unix time in seconds goes out as 16 uppercase hex digits, zero padded.
                command.AddParam((int)BoxCommands.UnixTime_2037, $"{unixTime:X16}");
            }

            // DMX info is requested only when the last stored CRMX status reported DMX present, so
            // it follows the previous poll's answer.
            if (isBox && crmxSupported && acksAvailable)
            {
                //#1511
                command.AddParam((int)BoxCommands.CrmxStatus_1511, null);
        
                //#1512
                if (CoreService.Current.Status.Crmx.DmxPresent)
                {
                    command.AddParam((int)BoxCommands.DmxInfo_1512, null);
                }
            }

            // SSID bitmasks are requested every third poll, on runs 0, 3, 6 and so on.
            if (canWifi && ((runCounter % 3) == 0))
            {
                //#2909
                command.AddParam((int)BoxCommands.SsidBitmask_2909, null);
            
                if (nodeSupported)
                {
                    //#2922
                    command.AddParam((int)BoxCommands.NodeSsidBitmask_2922, null);
                }
            }
            
            return command;
        }

        public static void ProcessInfoResponse(string value)
        {
            // The value is parsed as a decimal number. Anything else leaves all state untouched.
            if (!uint.TryParse(value, out uint intVal))
            {
                System.Diagnostics.Debugger.Break();
                return;
            }

            // The bits unpack as follows: 0-6 battery level, 7 charging, 8-9 RF link, 10 link
            // info, 11 CRMX changed, 12 radio pin, and 16-31 beat time in 10 ms units. For
            // example, 3279204 is 0x00320964, which gives level 100, not charging, RF link 1, CRMX
            // changed, and a beat of 50, that is 500 ms.
            int bridgeLevel = (int)(intVal & 0x7F);                 // 0...100
            bool charging = (intVal & 0x80) != 0;                   // 0 or 1
            int rfLinkInt = (int)((intVal & 0x300) >> 8);           // 0...1
            bool linkInfoAvailable = (intVal & 0x400) != 0;         // 0 or 1
            int beatTime10ms = (int)(intVal >> 16);                 // 0...150

            bool crmxChanged = ((intVal >> 11) & 1) == 1;           // 0 or 1
            bool radioPinActive = ((intVal >> 12) & 1) == 1;        // 0 or 1

			Logger.Info(TAG, $">>>>>>>>>>>>>>>>> acksAvailable:{linkInfoAvailable}, crmxChanged:{crmxChanged}", "ProcessInfoResponse");

            CrmxTools.OnInfoResponse_127(crmxChanged);

            CoreService.Current.OnBridgeBatteryInfoReceived(bridgeLevel, charging);

            var rfLink = CoreServiceRfLinkFactory.FromInt32(rfLinkInt);
            CoreService.Current.Status_OnRfLinkReceived(rfLink);

            TapSyncHelper.SetBridgeDetectedInterval(beatTime10ms);

            RadioPinHelper.OnInfo(radioPinActive);
        }

        public static async Task SendInfoAsync(BoxCommand command, CancellationTokenSource cts)
        {
            try
            {
				Logger.Info(TAG, "", "SendInfoAsync");
				
                // A null source is replaced, so the send always receives a token source.
                if (cts == null)
                {
                    cts = new CancellationTokenSource();
                }

                // The send is keyed by Info_127 with a timeout argument of 1500. A null response
                // ends the call with nothing applied.
                var response = await CoreService.Current.Async_SendCommand((int) BoxCommands.Info_127, command, cts,
                    1500);

                bool isOnline = CoreService.Current.State == CoreServiceState.Online;
				
				Logger.Info(TAG, $"online:{isOnline}", "SendInfoAsync");
				Logger.Info(TAG, $"response != null:{response != null}", "SendInfoAsync");

                if (response == null)
                {
					Logger.Info(TAG, $"response == null, return", "SendInfoAsync");
                    return;
                }

                //#127-1
                string param127 = response.Get((int)BoxCommands.Info_127);
            
                //#1004
                string param1004 = response.Get((int)BoxCommands.BridgeBatteryInfo_1004);
            
                //#1000
                string param1000 = response.Get((int)BoxCommands.BridgeBatteryPower_1000);
            
                //#7004
                string param7004 = response.Get((int)BoxCommands.CoreBatteryStateOrPriority_7004);
            
                //#5011
                string param5011 = response.Get((int)BoxCommands.PowerOffAction_5011);

                //#1511
                string param1511 = response.Get((int)BoxCommands.CrmxStatus_1511);
            
                //#1512
                string param1512 = response.Get((int)BoxCommands.DmxInfo_1512);

				//#2909
				string param2909 = response.Get((int)BoxCommands.SsidBitmask_2909);
				
				//#2922
				string param2909_ext = response.Get((int)BoxCommands.NodeSsidBitmask_2922);
				
                // The online state is read after the reply arrives, so a reply that lands after
                // the service went offline is dropped.
                if (!isOnline)
                {
                    return;
                }

                CoreService.Current.Info2_OnResponse(param127, param1004, param1000, param7004, param5011, param1511, param1512, param2909, param2909_ext);
            }
            catch (TaskCanceledException) 
            {      
            }
            catch (Exception ex)
            {         
            	Logger.Warn(TAG, ex);
            }
        }
    }
}
