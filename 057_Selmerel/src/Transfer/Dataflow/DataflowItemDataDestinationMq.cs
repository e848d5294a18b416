using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Represents a dataflow item that serves as the destination wherein the incoming data to the message queue is stored.
    /// </summary>
    [FlowTemplateName("MQDest")]
    public class DataflowItemDataDestinationMq : DataflowItemDataDestination
    {
        /// <summary>
        /// Gets or sets the info about the MQ related to the dataflow.
        /// </summary>
        /// <value>
        /// The Information about the MQ.
        /// </value>
        public MqInfo MqInfo { get; set; } = new MqInfo();

        public DataflowItemDataDestinationMq()
        {
            // The layout is fixed at one string field, so each record sends a single text value to
            // the queue.
            BuildMeta();
            CreateMQ = true;
        }

        public bool CreateMQ { get;set; }
        /// <summary>
        /// Gets or sets the maximum parallel connections.
        /// </summary>
        /// <value>
        /// The maximum parallel connections.
        /// </value>
        public int MaxParallelConnections { get; set; }

        private void BuildMeta()
        {
            Layout = new RecordLayout();
            // Clearing first ensures "Value" is the only field even if RecordLayout starts with
            // defaults.
            Layout.Fields.Clear();
            Layout.Fields.Add(
                new RecordField()
                {
                    Name = "Value",
                    DataType =  DataType.String
                }
            );
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new MqWriter(this,context);
        }
    }
}
