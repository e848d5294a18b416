/*
 * Passes every R error straight to the base handler without extra handling.
 */
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Dataflow
{
    internal class UnivariateTimeSeriesModelsRExecutor : RExecuterBase
    {
        public override void ErrorHandler(string errorStr, RArgumentsBase args)
        {
            base.ErrorHandler(errorStr, args);
        }
    }
}
