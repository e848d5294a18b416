using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// The input of a subflow: records the container maps to the subflow pass through it
    /// unchanged, with one layout for both sides.
    /// </summary>
    [FlowTemplateName("SubflowInput")]
    public class DataflowItemDataSubflowInput : DataflowItemDataPassthrough, IDeterminesProcessorType
    {
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SubflowInput;

        /// <summary>
        /// Set once the subflow has been expanded into its container and this action stands for
        /// the subflow's input there.
        /// </summary>
        public bool IsResolved { get; set; }

        /// <summary>
        /// Runs one record at a time, when every step of the subflow does.
        /// </summary>
        [XmlIgnore]
        public bool IsSingleProcessor { get; set; }
    }
}
