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
            inbound.AddElement("Accuracy", DataType.Double);
            inbound.AddElement("HammingLoss", DataType.Double);
            inbound.AddElement("JaccardScore", DataType.Double);
            inbound.AddElement("MathewsCorrecoef", DataType.Double);
            inbound.AddElement("Recall", DataType.Double);
            inbound.AddElement("f1", DataType.Double);

            //Adding inbound to meta Referenced.
            meta.Referenced.Add(inbound);
            return meta;
        }
    }
}
