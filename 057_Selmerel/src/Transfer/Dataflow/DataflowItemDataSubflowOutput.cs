using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// The output of a subflow: records mapped to it leave the subflow unchanged, with one layout
    /// for both sides.
    /// </summary>
    [FlowTemplateName("SubflowOutput")]
    public class DataflowItemDataSubflowOutput : DataflowItemDataPassthrough, IDeterminesProcessorType
    {
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SubflowOutput;

        /// <summary>
        /// Set once the subflow has been expanded into its container.
        /// </summary>
        public bool IsResolved { get; set; }

        /// <summary>
        /// Runs one record at a time, when every step of the subflow does.
        /// </summary>
        [XmlIgnore]
        public bool IsSingleProcessor { get; set; }
    }
}
