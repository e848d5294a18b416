/*
 * Regression training metrics, MSE and MAE, held as doubles.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public interface IRegressionModelTrainingMonitoringInfo
{
    double MSE { get; set; }
    double MAE { get; set; }
}
