/*
 * Represents a failure raised from MassTransit message handling as a handled-exception event whose
 * verbosity is always Error. Each constructor only forwards to the base, starting from an
 * exception, from an existing HandledExceptionEvent, or from an ErrorInfo.
 */
using System;
using System.Runtime.CompilerServices;
using Selmerel.Core;
using Selmerel.Events.ErrorEvents;

namespace Selmerel.Events.ServerEvents
{
    public class MassTransitFaultEvent : HandledExceptionEvent
    {
        public override EventVerbosity Verbosity => EventVerbosity.Error;

        [Obsolete("Only for reflection. Do not use.", true)]
        public MassTransitFaultEvent()
        {
        }

        /// <summary>
        /// Caller name, file path and line number are filled in from the call site when omitted, so
        /// callers normally pass only the exception and sender.
        /// </summary>
        public MassTransitFaultEvent(Exception exception, object sender = null, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
            : base(exception, sender, callerName, callerFilePath, callerLineNumber)
        {
        }
        
        public MassTransitFaultEvent(HandledExceptionEvent handledExceptionEvent) 
            : base(handledExceptionEvent)
        {
        }
        
        public MassTransitFaultEvent(ErrorInfo errorInfo, object sender = null, [CallerMemberName] string callerName = "", [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
            : base(errorInfo, sender, callerName, callerFilePath, callerLineNumber)
        {
        }
    }
}
