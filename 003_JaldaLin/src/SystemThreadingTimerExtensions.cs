/*
 * Timer shortcuts. Change with one argument fires once, because period defaults to -1, and Stop
 * disables the timer by passing -1 for both.
 */
using System.Threading;

namespace JaldaLin
{
    public static class SystemThreadingTimerExtensions
    {
        public static void Change(this System.Threading.Timer timer, int dueTime, int period = -1)
        {
            timer.Change(dueTime, period);
        }

        public static void Stop(this Timer timer)
        {
            timer.Change(-1, -1);
        }
    }
}
