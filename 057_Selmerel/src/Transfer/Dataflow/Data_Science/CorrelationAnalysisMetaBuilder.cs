using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow.Data_Science
{
    /// <summary>
    /// Builds the correlation output; which child tables appear depends on the chosen correlation
    /// type.
    /// </summary>
    internal class CorrelationAnalysisMetaBuilder : MetaBuilderBase
    {
        //Local DataflowItemData.
        private DataflowItemDataCorrelationAnalysis CorrelationModel => (DataflowItemDataCorrelationAnalysis)ItemData;

        /// <summary>
        ///  Initializes a new Instance of CorrelationAnalysisMetaBuilder
        /// </summary>
        /// <param name="itemData"></param>
        public CorrelationAnalysisMetaBuilder(DataflowItemDataMultiGroupTransformation itemData) : base(itemData) { }


        /// <summary>
        /// Adds the Output of a DataflowItem Meta to the CorrelationChart
        /// </summary>
        /// <param name="meta"></param>
        /// <returns></returns>
        public override MetaObject AddOutbound(MetaObject meta)
        {
            var correlationPoints = new MetaObject(MetaObjectBuilder.Build(CorrelationModel.Layout.Meta), "Output");
            
            // Referenced Output Object Creation
            var newreference = new MetaObject("Output");

            // creates the Covariance Output Meta from the Correlation Meta Class
            if (CorrelationModel.CorrelationType == CorrelationType.Covariance)
            {
                newreference = GetChildrenOutbounds(newreference, correlationPoints, DataType.Real, "Covariance");
            }
            else
            {
                newreference = GetChildrenOutbounds(newreference, correlationPoints, DataType.Real, "Correlation");
            }

            //creates the Pvalue Output Meta
            if (CorrelationModel.CorrelationType == CorrelationType.CorrelationSigValues ||
                CorrelationModel.CorrelationType == CorrelationType.PartialCorrelation ||
                CorrelationModel.CorrelationType == CorrelationType.HeterogenousCorrelation)
            {
                newreference = GetChildrenOutbounds(newreference, correlationPoints, DataType.String, "P-value");
            }

            //creates the Statistics Output Meta
            if (CorrelationModel.CorrelationType == CorrelationType.PartialCorrelation)
            {
                newreference = GetChildrenOutbounds(newreference, correlationPoints, DataType.Real, "Statistics");
            }

            //creates the Standard Errors Output Meta
            if (CorrelationModel.CorrelationType == CorrelationType.HeterogenousCorrelation)
            {
                newreference = GetChildrenOutbounds(newreference, correlationPoints, DataType.Real, "Standard Errors");
            }

            //Add HtmlText
            newreference.AddElement("HtmlText", DataType.String);
            //Adding newInbound to meta Referenced
            meta.Referenced.Add(newreference);
            return meta;
        }

        /// <summary>
        /// creates the Children Output Object
        /// </summary>
        /// <param name="newreference"></param>
        /// <param name="referencedX"></param>
        /// <param name="type"></param>
        /// <param name="parameterString"></param>
        /// <returns></returns>
        private MetaObject GetChildrenOutbounds(MetaObject newreference, MetaObject referencedX, DataType type, string parameterString)
        {
            var children = new MetaObject(parameterString);
            children.AddElement("Variables", DataType.String);
            foreach (var element in referencedX.Elements)
                children.AddElement(element.Name, type);
            newreference.Children.Add(children);
            return newreference;
        }
    }
}
