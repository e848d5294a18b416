/*
 * Base training-monitoring record for classic ML models, with regression and classification
 * subclasses adding their own metrics. Here Epoch is a string, unlike the numeric epoch in the LLM
 * records. The subclass metrics carry no JsonPropertyName, so they serialize under their C# names,
 * for example "MSE" or "F1Score".
 */
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace Selmerel.DataContracts;

/// <summary>
/// These includes let XmlSerializer handle either subclass where the base type is declared.
/// </summary>
[Serializable]
[XmlInclude(typeof(RegressionModelTrainingMonitoringInfoBase))]
[XmlInclude(typeof(ClassificationModelTrainingMonitoringInfoBase))]
public class MLModelTrainingMonitoringInfoBase: IMLModelTrainingMonitoringInfo
{
    [JsonPropertyName("epoch")]
    public string Epoch { get; set; }
    
    [JsonPropertyName("loss")]
    public double? Loss { get; set; }
    
    [JsonConverter(typeof(JsonStringEnumConverter))]
    [JsonPropertyName("status")]
    public TrainingStatus Status { get; set; }
   
}

[Serializable]
public class RegressionModelTrainingMonitoringInfoBase : MLModelTrainingMonitoringInfoBase, IRegressionModelTrainingMonitoringInfo
{
    public double Accuracy { get; set; }
    public double MSE { get; set; }
    public double MAE { get; set; }
}

[Serializable]
public class ClassificationModelTrainingMonitoringInfoBase: MLModelTrainingMonitoringInfoBase,IClassificationModelTrainingMonitoringInfo
{
    public double Accuracy { get; set; }
    public double Precision { get; set; }
    public double Recall { get; set; }
    public double F1Score { get; set; }
  
}
