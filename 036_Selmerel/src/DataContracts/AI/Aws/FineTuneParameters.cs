/*
 * Holds the settings of one fine-tuning job as plain properties: the job name, URIs for training
 * data, output, model and code, the instance type and count, training epochs, batch size and
 * learning rate, the role ARN, and image, token and tokenizer values. Strings start empty and
 * numbers start at zero, so a new instance must be filled in before use.
 */
namespace Selmerel.DataContracts.AI.Aws;

public class FineTuneParameters
{
    public string JobName { get; set; } = string.Empty;
    public string TrainDataUri { get; set; } = string.Empty;
    public string OutputDataUri { get; set; } = string.Empty;
    public string ModelUri { get; set; } = string.Empty;
    public string CodeUri { get; set; } = string.Empty;
    public string InstanceType { get; set; } = string.Empty;
    public int InstanceCount { get; set; }
    public int NumTrainEpochs { get; set; }
    public int TrainBatchSize { get; set; }
    public double LearningRate { get; set; }
    public string RoleArn { get; set; } = string.Empty;
    public string ModelDataUrl { get; set; } = string.Empty;
    public string HFToken {get; set;} = string.Empty;
    public string Image {get; set;} = string.Empty;
    public string Tokenizer { get;set; } = string.Empty;
}
