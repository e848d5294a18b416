using System;
using System.Collections.Generic;

namespace Selmerel.Core;

/// <summary>
/// The state of one server component, with named values the component adds about itself (cache
/// sizes, queue lengths and so on).
/// </summary>
[Serializable]
public class ServerComponentStatusInfo
{
    public string ComponentName { get; set; }

    public string CurrentState { get; set; }

    public ErrorInfo ErrorInfo { get; set; }

    public List<NameValue> Values { get; set; } = new List<NameValue>();

    public void AddValue(string name, object value)
    {
        Values.Add(new NameValue(name, value));
    }

    public void AddValue(string name, object value, DataType dataType)
    {
        Values.Add(new NameValue(name, value) { DataType = dataType });
    }
}
