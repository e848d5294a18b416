/*
 * Runs a once-per-second polling loop that asks the bridge for status. Start launches the
 * fire-and-forget Worker, each tick builds an info command through CoreServiceInformerHelper and
 * sends it, and Stop cancels the shared token source so the pending delay throws and the loop
 * ends. Ticks are skipped while LegacyUpdater is working. The worker disconnects the bridge and
 * exits after thirty consecutive ticks in which Bluetooth is not required. _cts is set by each
 * Worker run and cleared when that run exits.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin
{
    public class CoreServiceInformerAsync : ICoreServiceInformer
    {
        private const string TAG = "CoreService/CoreServiceInformerAsync";
        
        public CoreServiceInformerAsync()
        {
			Logger.Info(TAG);
        }

        private CancellationTokenSource _cts;

        public void Start()
        {
			Logger.Info(TAG, "", "Start");

            // A source that is still set means a worker may still be running. Execution continues
            // anyway, and the new worker replaces _cts.
            if (_cts != null)
            {
                System.Diagnostics.Debugger.Break();
            }

            Worker();
        }

        public void Stop()
        {
			Logger.Info(TAG, "", "Stop");
			
            _cts?.Cancel();
        }

        private async void Worker()
        {
            _cts = new CancellationTokenSource();
            var cts = _cts;

            try
            {
                int runCounter = 0;
                int disconnectCounter = 0;

                CoreServiceInformerHelper.OnStart();

                while (true)
                {
                    // A cancellation here throws outside the inner try, so it goes straight to the
                    // outer catch and the worker returns.
                    await Task.Delay(1000, _cts.Token);

                    if (LegacyUpdater.Current.IsWorking)
                    {
                        continue;
                    }

                    try
                    {
                        var coreService = CoreService.Current;

                        bool connected = BridgeData.Current.IsConnected;
                        var state = coreService.State;
                        bool btRequired = coreService.IsBluetoothRequired();

						Logger.Info(TAG, $"_runCounter:{runCounter}, connected:{connected}, state:{state}, btRequired:{btRequired}.", "Worker");

                        // The counter grows only on consecutive ticks that need no Bluetooth, and
                        // one tick that needs it resets the counter. At one tick per second, the
                        // disconnect comes after about thirty quiet seconds.
                        bool canDisconnect = false;
                        if (!btRequired)
                        {
                            ++disconnectCounter;
                            canDisconnect = disconnectCounter >= 30;
                        }
                        else
                        {
                            disconnectCounter = 0;
                        }

                        if (canDisconnect)
                        {
							Logger.Info(TAG, "disconnect...", "Worker");
							
                            BridgeService.Current.Disconnect(false, null);
                            // Returning ends this worker for good. The finally clears _cts, so a
                            // later Start can launch a new one.
                            return;
                        }

                        if (SelmerelPref.talkbackplus)
                        {
                            LightIdentifyHelper.UpdateLights();
                        }

                        // runCounter advances once per command built, and it drives the periodic
                        // parameters chosen in CreateInfoCommand.
                        var command = CoreServiceInformerHelper.CreateInfoCommand(runCounter++);
                        await CoreServiceInformerHelper.SendInfoAsync(command, _cts);
                    }
                    catch (TaskCanceledException) 
                    {      
                    }
                    catch (Exception ex)
                    {         
						Logger.Warn(TAG, ex);
                    }

                    // A cancellation swallowed inside the inner try is picked up here. The loop
                    // breaks, and the throw below routes it to the same quiet exit as a cancelled
                    // delay.
                    if (_cts.IsCancellationRequested)
                    {
                        break;
                    }
                }
                
                throw new TaskCanceledException();
            }
            catch (TaskCanceledException)
            {
                return;
            }
            catch (Exception ex)
            {
				Logger.Error(TAG, ex);
            }
            finally
            {
                // Cleared on exit, unless a newer worker has replaced it, so that Start can run again.
                if (_cts == cts)
                {
                    _cts = null;
                }
            }
        }
    }
}
