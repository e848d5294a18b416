/*
 * Describes the output of a pre-analytics testing step: a single "Output" object whose four child
 * tables hold normality, Breusch-Pagan heteroscedasticity, variance inflation factor and
 * random-forest outlier results. Unlike the regression builders, it consults no option on the item
 * data. Every item of this type therefore gets the same four tables in the same order, appended
 * after whatever the meta already references.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow.Data_Science;

internal class PreAnalyticsTestingMetaBuilder : MetaBuilderBase
{
    private DataflowItemDataPreAnalyticsTesting PreAnalyticsModel => (DataflowItemDataPreAnalyticsTesting)(object)ItemData;

    public PreAnalyticsTestingMetaBuilder(DataflowItemDataMultiGroupTransformation itemData) : base(itemData)
    {
    }

    public override MetaObject AddOutbound(MetaObject meta)
    {
        MetaObject val = new MetaObject("Output");
        ((NamedObjectList<MetaBase<MetaElement>>)(object)val.Children).Add((MetaBase<MetaElement>)(object)AddNormalityMeta());
        ((NamedObjectList<MetaBase<MetaElement>>)(object)val.Children).Add((MetaBase<MetaElement>)(object)AddBPMeta());
        ((NamedObjectList<MetaBase<MetaElement>>)(object)val.Children).Add((MetaBase<MetaElement>)(object)AddVIFMeta());
        ((NamedObjectList<MetaBase<MetaElement>>)(object)val.Children).Add((MetaBase<MetaElement>)(object)AddOutlierMeta());
        ((NamedObjectList<MetaBase<MetaElement>>)(object)meta.Referenced).Add((MetaBase<MetaElement>)(object)val);
        return meta;
    }

    private MetaObject AddOutlierMeta()
    {
        MetaObject val = new MetaObject("Outlier Detection by Random Forest");
        // Row uses type code 4 like the measurement columns, while Column uses code 8, matching
        // the Column entries of the VIF and normality tables.
        val.AddElement("Row", (DataType)4, null);
        val.AddElement("Column", (DataType)8, null);
        val.AddElement("Observed", (DataType)4, null);
        val.AddElement("Predicted", (DataType)4, null);
        val.AddElement("RMSE", (DataType)4, null);
        val.AddElement("Score", (DataType)4, null);
        val.AddElement("Threshold", (DataType)4, null);
        val.AddElement("Replacement", (DataType)4, null);
        return val;
    }

    private MetaObject AddVIFMeta()
    {
        MetaObject val = new MetaObject("Variance Inflation Factor Test");
        val.AddElement("Column", (DataType)8, null);
        val.AddElement("X", (DataType)4, null);
        return val;
    }

    private MetaObject AddBPMeta()
    {
        // This table has no Column element, unlike the VIF and normality tables, so its rows are
        // not keyed by a column name.
        MetaObject val = new MetaObject("Studentized Breusch Pagan Test for Heteroscedasticity");
        val.AddElement("Breusch Pagan Value", (DataType)4, null);
        val.AddElement("Degree of Freedom", (DataType)2, null);
        val.AddElement("P_Value", (DataType)4, null);
        return val;
    }

    private MetaObject AddNormalityMeta()
    {
        MetaObject val = new MetaObject("Normality_Test");
        val.AddElement("Column", (DataType)8, null);
        val.AddElement("Skewness", (DataType)4, null);
        val.AddElement("Kurtosis", (DataType)4, null);
        return val;
    }
}
