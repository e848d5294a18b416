
/*
 * Prediction model kinds. Each member carries an EnumDescription label, such as "Generalized
 * Linear Model" for GeneralizedLinearModel, and None is the first value, 0.
 */
namespace Selmerel.Core
{
    public enum PredictionModelType
    {
        [EnumDescription("None")]
        None,
        [EnumDescription("Decision Tree")]
        DecisionTree,
        [EnumDescription("Linear Regression")]
        LinearRegression,
        [EnumDescription("Generalized Linear Model")]
        GeneralizedLinearModel,
        [EnumDescription("AutoML")]
        AutoML,
        [EnumDescription("Text")]
        Text,
    }
}
