/*
 * Passes legacy-update progress to LegacyUpdater through a GenericThrottler built with 1000.
 */
using System;

namespace JaldaLin
{
    public class LegacyUpdateProgressThrottler : GenericThrottler
    {
        private Int32 _progress;

        public LegacyUpdateProgressThrottler()
            : base(1000)
        {
        }

        /// <summary>
        /// OnSend reads whichever value is stored when it runs, so only the latest value is
        /// forwarded.
        /// </summary>
        public void Send(Int32 progress)
        {
            QueueNull();
            _progress = progress;
            QueueSend();
        }

        protected override void OnSend()
        {
            LegacyUpdater.Current.SetProgress(_progress);
        }
    }
}
