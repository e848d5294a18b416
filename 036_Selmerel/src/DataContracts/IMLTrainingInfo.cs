/*
 * Exposes the model properties that a training request carries.
 */
namespace Selmerel.DataContracts;

public interface IMLTrainingInfo
{
    IMLModelProperties Properties { get; set; }
}
