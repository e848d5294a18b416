/*
 * Paths plus learning-rate and epoch settings for training a model.
 */
namespace Selmerel.DataContracts;

public interface IMLModelProperties
{
    string SourceFilePath { get; set; }
    string DestinationPath { get; set; }
    double LearningRate { get; set; }
    int Epochs { get; set; }
}
