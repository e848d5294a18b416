using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow.Data_Science
{
    /// <summary>
    /// Builds the decision tree output as a single record of scoring metrics.
    /// </summary>
    internal class DecisionTreeMetaBuilder : MetaBuilderBase
    {
        //Local DataflowItemData.
        private DataflowItemDataDecisionTree DecisionTree => (DataflowItemDataDecisionTree)ItemData;

        /// <summary>
        ///  Initializes a new Instance of DecisionTreeMetaBuilder
        /// </summary>
        /// <param name="itemData"></param>
        public DecisionTreeMetaBuilder(DataflowItemDataMultiGroupTransformation itemData) : base(itemData) { }

        /// <summary>
        /// Adds the Output of a DataflowItem Meta to the DecisionTree
        /// </summary>
        /// <param name="meta"></param>
        /// <returns></returns>
        public override MetaObject AddOutbound(MetaObject meta)
        {
            //Referenced Output Object Creation
            var inbound = new MetaObject("Output");

            //Children Output Object Creation
            inbound.AddElement("Accuracy", DataType.Real);
            inbound.AddElement("HammingLoss", DataType.Real);
            inbound.AddElement("JaccardScore", DataType.Real);
            inbound.AddElement("MathewsCorrecoef", DataType.Real);
            inbound.AddElement("Recall", DataType.Real);
            inbound.AddElement("f1", DataType.Real);

            //Adding inbound to meta Referenced.
            meta.Referenced.Add(inbound);
            return meta;
        }
    }
}
