/*
 * Newtonsoft.Json contracts for LLM training monitoring: per-GPU memory and utilization, training
 * log entries and an overall status. The attributes come from Newtonsoft, so these JSON names
 * apply only when Newtonsoft serializes the types, not System.Text.Json. Status is read and
 * written as the enum member name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Selmerel.DataContracts;
 public class GpuInfo
 {
     [JsonProperty("name")]
     public string? Name { get; set; }

     [JsonProperty("total")]
     public int Total { get; set; }

     [JsonProperty("used")]
     public int Used { get; set; }

     [JsonProperty("utilization")]
     public int Utilization { get; set; }
 }
 
 public class TrainingLog
 {
     [JsonProperty("epoch")]
     public double Epoch { get; set; }

     [JsonProperty("eval_loss")]
     public double? EvalLoss { get; set; }

     [JsonProperty("learning_rate")]
     public double? LearningRate { get; set; }

     [JsonProperty("loss")]
     public double? Loss { get; set; }

     [JsonProperty("step")]
     public int Step { get; set; }
 }

 [Serializable]
 public class MonitoringInfoLLM
 {
     [JsonProperty("gpu_info")]
     public List<GpuInfo>? GpuInfo { get; set; }

     [JsonProperty("training_logs")]
     public List<TrainingLog>? TrainingLogs { get; set; }

     /// <summary>
     /// No JsonProperty attribute, so Newtonsoft uses the name "Error"; it is empty rather than
     /// null when absent.
     /// </summary>
     public string Error { get; set; } = string.Empty;

     [JsonConverter(typeof(StringEnumConverter))]
     [JsonProperty("status")]
     public TrainingStatus Status { get; set; }

 }
