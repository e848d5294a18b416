/*
 * Holds the settings of an event subscriber (its type, job, flow, error-handler action and
 * deployment) as an ActiveProcessorBase of EventSubscriber tied to the EventSubscriber table.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class EventSubscriberInfo : ActiveProcessorBase<EventSubscriber>
    {
        public EventSubscriberInfo(IServerComponentHost host) : base(host)
        {
        }

        /// <summary>
        /// EventSubscriberType
        /// </summary>
        public EventSubscriberType SubscriberType { get; set; }

        /// <summary>
        /// JobId
        /// </summary>
        public long JobId { get; set; }
        
        /// <summary>
        /// Gives the base class the table name for this processor's records.
        /// </summary>
        protected override string TableName => "EventSubscriber";

        /// <summary>
        /// FlowName
        /// </summary>
        public string FlowName { get; set; }

        /// <summary>
        /// ErrorHandlerAction
        /// </summary>
        public string ErrorHandlerAction { get; set; }

        /// <summary>
        /// DeploymentId
        /// </summary>
        public long DeploymentId { get; set; }

        /// <summary>
        /// Stop is overridden empty, so stopping this processor has no effect.
        /// </summary>
        public override void Stop() { }
    }
}
