/*
 * Internal hook with one parameterless Initiate call for regression data validation.
 */
namespace Selmerel.Transfer.Dataflow
{
    interface ISupportRegressionDataValidation
    {
        void Initiate();
    }
}
