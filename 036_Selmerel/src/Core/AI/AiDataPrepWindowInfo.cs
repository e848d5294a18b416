namespace Selmerel.Core.AI;

/// <summary>
/// Contains information about the Data Prep window for the AI interface
/// </summary>
public class AiDataPrepWindowInfo : AiDocumentWindowInfo
{
    /// <summary>
    /// The entire script text of the data prep script
    /// </summary>
    public string? ScriptText { get; set; }
    
    /// <summary>
    /// The variables defined in the Data Prep window
    /// </summary>
    public Dictionary<string, AiDataPrepVariable> Variables { get; set; } = new Dictionary<string, AiDataPrepVariable>();
    
    /// <summary>
    /// The commands defined in the Data Prep window
    /// </summary>
    public List<AiDataPrepContextCommand> Commands { get; set; } = new List<AiDataPrepContextCommand>();
    
    /// <summary>
    /// The headers and type of the columns in the Data Prep window
    /// </summary>
    public List<AiDataPrepLayoutHeadersAndType> Columns { get; set; } = new List<AiDataPrepLayoutHeadersAndType>();
    
    /// <summary>
    /// The collection of fields with data that are currently selected/highlighted in the data prep view
    /// </summary>
    public List<string> SelectedFields { get; set; } = new List<string>();
    
    /// <summary>
    /// The data of the fields that are currently selected/highlighted in the data prep view with the headers
    /// </summary>
    public List<string> SelectedFieldDataWithHeaders { get; set; } = new List<string>();
    
    /// <summary>
    /// The data of the rows that are currently selected/highlighted in the data prep view with the headers
    /// </summary>
    public List<string> SelectedRowsWithHeaders { get; set; } = new List<string>();
    
    /// <summary>
    /// Contains sample data for the current window.
    /// </summary>
    public List<string> SampleDataWithHeaders { get; set; } = new List<string>();
    
    /// <summary>
    /// Contains sample data for the current window, without the headers.
    /// </summary>
    public List<string> SampleData { get; set; } = new List<string>();
}

/// <summary>
/// Contains information about a variable definition in the Data Prep window for the AI interface
/// </summary>
public class AiDataPrepVariable
{
    /// <summary>
    /// The name of the variable
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// The value of the variable
    /// </summary>
    public string Value { get; set; }
    
    /// <summary>
    /// The data type of the variable
    /// </summary>
    public string Type { get; set; }
}

/// <summary>
/// Contains information about a command defined in the Data Prep window for the AI interface
/// </summary>
public class AiDataPrepContextCommand
{
    /// <summary>
    /// The command name of the command
    /// </summary>
    public string Command { get; set; }

    /// <summary>
    /// The command display name of the command
    /// </summary>
    public string CommandName { get; set; }
    
    /// <summary>
    /// The command text of the command
    /// </summary>
    public string CommandText { get; set; }
    
    /// <summary>
    /// Whether the command is currently selected/highlighted in the data prep view
    /// </summary>
    public bool IsSelected { get; set; }
    
    /// <summary>
    /// The schema of the command
    /// </summary>
    public AType Schema { get; set; }
}

public class AiDataPrepLayoutHeadersAndType
{
    /// <summary>
    /// The column name of the columns in the Data Prep window
    /// </summary>
    public string ColumnName { get; set; }
    
    /// <summary>
    /// The data type of the columns in the Data Prep window
    /// </summary>
    public string DataType { get; set; }
}
