/*
 * Three univariate model kinds, Tslm as 0, each described by a longer EnumDescription text.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum UnivariateModelType
    {
        [EnumDescription("Time Series Linear Model")]
        Tslm,

        [EnumDescription("ARIMA Model")]
        Arima,

        [EnumDescription("Auto-ARIMA Model")]
        AutoArima,
    }
}
