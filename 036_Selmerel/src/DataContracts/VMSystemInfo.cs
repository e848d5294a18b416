/*
 * System.Text.Json contracts for a machine's resource report: CPU, disk, a list of GPUs and
 * memory. Every JSON name matches the property name exactly, underscores included, except
 * GPU_Name, which is read from "GPU". CPU, Disk and GPU use non-nullable numbers, so a missing
 * field reads as 0. In Memory every field is nullable, so a missing value stays null and can be
 * told apart from a real zero. Units are not fixed by these types and come from whatever produces
 * the JSON.
 */
using System.Text.Json.Serialization;

namespace Selmerel.DataContracts;

[Serializable]
public class CPU
{
    [JsonPropertyName("Avg_Load")]
    public float Avg_Load { get; set; }
    
    [JsonPropertyName("Architecture")]
    public string? Architecture { get; set; }  

    [JsonPropertyName("Brand")]
    public string? Brand { get; set; }  

    [JsonPropertyName("Cores")]
    public int Cores { get; set; }

    [JsonPropertyName("Up_time")]
    public float Up_time { get; set; }

    [JsonPropertyName("CPU_Utilization")]
    public float CPU_Utilization { get; set; }  

    [JsonPropertyName("Frequency")]
    public float Frequency { get; set; }

    [JsonPropertyName("Number_of_Processes")]
    public int Number_of_Processes { get; set; }  
}

[Serializable]
public class Disk
{
    [JsonPropertyName("Avg_Response_Time")]
    public float Avg_Response_Time { get; set; }  

    [JsonPropertyName("Disk_Type")]
    public string? Disk_Type { get; set; } 

    [JsonPropertyName("Disk_Utilization")]
    public float Disk_Utilization { get; set; } 

    [JsonPropertyName("Free_Space")]
    public long Free_Space { get; set; } 

    [JsonPropertyName("Total_Disk")]
    public long Total_Disk { get; set; } 

    [JsonPropertyName("Used_Space")]
    public long Used_Space { get; set; } 
}

[Serializable]
public class GPU
{
    [JsonPropertyName("Cores")]
    public int Cores { get; set; } 

    [JsonPropertyName("Free_Memory")]
    public long Free_Memory { get; set; } 

    /// <summary>
    /// Mapped to the JSON key "GPU", the same key VMSystemInfo uses for its GPU list, but at a
    /// different nesting level.
    /// </summary>
    [JsonPropertyName("GPU")]
    public string? GPU_Name { get; set; }

    [JsonPropertyName("GPU_Utilization")]
    public float GPU_Utilization { get; set; } 

    [JsonPropertyName("Power_Usage")]
    public int Power_Usage { get; set; } 

    [JsonPropertyName("Temperature")]
    public int Temperature { get; set; }

    [JsonPropertyName("Total_Memory")]
    public long Total_Memory { get; set; } 

    [JsonPropertyName("Used_Memory")]
    public long Used_Memory { get; set; }
}

/// <summary>
/// Unlike the other sections, all fields are nullable, so an absent reading is null rather than 0.
/// </summary>
[Serializable]
public class Memory
{
    [JsonPropertyName("Available_Memory")] 
    public long? Available_Memory { get; set; }

    [JsonPropertyName("Cached_Memory")] 
    public long? Cached_Memory { get; set; }

    [JsonPropertyName("Memory_Speed")] 
    public int? Memory_Speed { get; set; }

    [JsonPropertyName("Memory_Utilization")]
    public float? Memory_Utilization { get; set; } 

    [JsonPropertyName("Total_Memory")]
    public long? Total_Memory { get; set; }

    [JsonPropertyName("Used_Memory")]
    public long? Used_Memory { get; set; } 
}

[Serializable]
public class VMSystemInfo
{
    [JsonPropertyName("CPU")]
    public CPU? CPU { get; set; }

    [JsonPropertyName("Disk")]
    public Disk? Disk { get; set; } 

    /// <summary>
    /// A list so one report can describe several GPU devices. It is null, not empty, when the JSON
    /// omits it.
    /// </summary>
    [JsonPropertyName("GPU")]
    public List<GPU>? GPU { get; set; } 

    [JsonPropertyName("Memory")]
    public Memory? Memory { get; set; }  
}
