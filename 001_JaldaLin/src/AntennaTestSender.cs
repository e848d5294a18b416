/*
 * Runs an LED blink test on the box at target 0. Start sends one command that sets the initial
 * test parameters, then starts a 500 ms timer. On each tick the timer sends a colour frame,
 * alternating between two colours. Stop disposes the timer first and then sends the closing
 * parameters. The static fields hold the state shared between the timer callback and these calls.
 */
using Timer = System.Threading.Timer;

namespace JaldaLin
{
    public static class AntennaTestSender
    {
        /// <summary>
        /// Picks which colour the next tick sends: true gives red plus blue, false gives green. It
        /// is flipped after every send.
        /// </summary>
        private static bool _timerTick;
        /// <summary>
        /// Null whenever the blink loop is not running, so StopTimer can be called at any time.
        /// </summary>
        private static Timer _timer;

        public static void Start()
        {
            // The initial frame sets the upper LED to green. The first timer tick then switches it
            // to red plus blue.
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.AntennatestPosition, 0);         //default position at beginning of test

            command.AddParam(BoxCommandParam.AntennatestLed0Red, 0);          //upper red blink color
            command.AddParam(BoxCommandParam.AntennatestLed0Green, 0xff);     //upper green blink color
            command.AddParam(BoxCommandParam.AntennatestLed0Blue, 0);         //upper blue blink color
            command.AddParam(BoxCommandParam.AntennatestTxAmplitude, 0);      //min driver current
            command.AddParam(BoxCommandParam.AntennatestSpectrum, SpeedConvert.To16bit(100));
            command.AddParam(BoxCommandParam.AntennatestGauge, 100);
            command.AddParam(BoxCommandParam.Standby, 0);

            command.AddParam(BoxCommandParam.Time1, -30);
            var box = TargetFactory.Create(TargetTypes.Box, 0);
            command.AddTarget(box);
            // Pending transmission is stopped before the new command goes out, the same order used
            // by Stop and the other broadcast senders.
            CoreService.Current.StopTransmit();
            CoreService.Current.SendCommand(command);

            StartTimer();
        }


        public static void Stop()
        {
            // The timer is disposed before the closing command so no new ticks are scheduled after
            // it.
            StopTimer();

            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.AntennatestBlinkDifference, 100);
            command.AddParam(BoxCommandParam.Time1, 14);

            var box = TargetFactory.Create(TargetTypes.Box, 0);
            command.AddTarget(box);
            CoreService.Current.SendCommand(command);
            CoreService.Current.StopTransmit();
        }

        private static void StartTimer()
        {
            // Disposes any earlier timer so calling Start twice does not leave two blink loops
            // running.
            StopTimer();
            _timerTick = true;
            // Due time 0 and period 500 mean the first SendRGB runs at once on a thread-pool
            // thread, then every half second.
            _timer = new Timer(_ =>
                               {
                                   SendRGB();
                               }, null, 0, 500);
        }

        private static void StopTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }

        private static void SendRGB()
        {
            // Example: with the tick true this sends r=0xff, g=0, b=0xff, and the next tick sends
            // r=0, g=0xff, b=0.
            int r = _timerTick ? 0xff : 0;
            int g = _timerTick ? 0 : 0xff;
            int b = _timerTick ? 0xff : 0;

            var box = TargetFactory.Create(TargetTypes.Box, 0);
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.AntennatestLed0Red, r);         //upper red blink color
            command.AddParam(BoxCommandParam.AntennatestLed0Green, g);       //upper green blink color
            command.AddParam(BoxCommandParam.AntennatestLed0Blue, b);        //upper blue blink color

            command.AddTarget(box);
            CoreService.Current.SendCommand(command);

            _timerTick = !_timerTick;
        }

    }
}
