/*
 * Describes one queued send: a single command or a list of commands, the raw string built for
 * them, and the counters the queue uses to decide when the request has failed or expired. Lifetime
 * is measured from creation plus an optional extra lifespan. It is compared against a timeout that
 * depends on connection state, short timing, and whether the request has already been sent.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace JaldaLin
{
    public class CoreServiceRequest
    {
        public BoxCommand Command { get; }
        public IEnumerable<BoxCommand> Commands { get; }
    
        public bool SendToFront;

        private readonly bool _allowRetransmit;
        private readonly int _tickCount;
        private readonly bool _connected;

        public bool IsFaulted;

        public string RawString;
        public bool ToDelete;

        public int TransmitCount;
    
        public CoreServiceRequest(
            BoxCommand command, 
            bool allowRetransmit, 
            int additionalLifespan, 
            bool connected) : 
            this(allowRetransmit, additionalLifespan, connected)
        {
            Command = command;
        }
    
        /// <summary>
        /// Command lists always allow retransmit and get no extra lifespan.
        /// </summary>
        public CoreServiceRequest(
            IEnumerable<BoxCommand> commands, 
            bool connected) : this(true, 0, connected)
        {
            Commands = commands;
        }

        private CoreServiceRequest(bool allowRetransmit, int additionalLifespan, bool connected)
        {
            _allowRetransmit = allowRetransmit;
            // Adding the extra lifespan moves the start point into the future, so Ticks starts
            // negative and the deadline is pushed back by that amount.
            _tickCount = Environment.TickCount + additionalLifespan;
            _connected = connected;
        }

        public bool IsFaultedOrTimeout
        {
            get
            {
                // More than ten transmissions end the request, whatever else holds.
                if (TransmitCount > 10)
                {
                    return true;
                }

                if (IsFaulted && !_allowRetransmit)
                {
                    return true;
                }

                return (LifeTime <= 0);
            }
        }

        public int LifeTime
        {
            get
            {
                // Take a request created while connected, with a 500 extra lifespan, and not
                // short-timed. At 1000 ms after creation, Ticks is 500 and LifeTime is 1500. After
                // the first send the timeout becomes 1500, leaving 1000.
                return Timeout - Ticks;
            }
        }

        public int Ticks
        {
            get
            {
                return Environment.TickCount - _tickCount;
            }
        }

        public int Timeout
        {
            get
            {
                return (TransmitCount > 0) ? 1500 : PeekTimeout;
            }
        }

        private int PeekTimeout
        {
            get
            {
                if (!_connected)
                {
                    // Requests created while disconnected get 10000 before their first send.
                    // Command lists count as not short-timed.
                    return 10000;
                }

                return (Command?.ShortTimed == true) ? 800 : 2000;
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine(">>> CoreServiceRequest >>>");

            if (Command != null)
            {
                sb.AppendLine(Command.ToString());
            }
            else if (Commands != null)
            {
                foreach (var c in Commands)
                {
                    sb.AppendLine(c.ToString());
                }
            }
            else
            {
                sb.AppendLine("<<empty>>");
            }

            sb.AppendLine("<<< CoreServiceRequest <<<");
            return sb.ToString();
        }
    }
}
