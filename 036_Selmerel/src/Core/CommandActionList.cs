/*
 * Serializable, ordered lists of command actions built from a small class hierarchy. Every action
 * records the full name of its runtime type in TypeName when it is constructed. The base class
 * names SelmerelJsonSerializer<CommandActionBase> as its JSON converter and lists
 * CommandValueSetBase as a known type. Each helper method on CommandActionList builds one action,
 * fills its fields and appends it, so the actions keep the order of the calls.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;

namespace Selmerel.Core;

[Serializable]
[KnownType(typeof(CommandValueSetBase))]
[JsonConverter(typeof(SelmerelJsonSerializer<CommandActionBase>))]
public class CommandActionBase
{
    public CommandActionBase()
    {
        // GetType() returns the concrete subclass, so a CommandActionParameterSet records its own
        // full name rather than the base's.
        TypeName = GetType().FullName;
    }

    public string TypeName { get; set; }
}

[Serializable]
[KnownType(typeof(CommandActionPropertySet))]
public class CommandValueSetBase : CommandActionBase
{
    public object Value;
}

[Serializable]
public class CommandActionList : List<CommandActionBase>
{
    public void AddPropertySet(CommandProperty property, object value)
    {
        var action = new CommandActionPropertySet();
        action.Property = property;
        action.Value = value;
        Add(action);
    }

    /// <summary>
    /// Index stays at 0. The value goes into ParameterValue, because this class derives from
    /// CommandActionBase directly and has no inherited Value field.
    /// </summary>
    public void AddParameterCreate(string name, CoreDbType coreDbType, object value = null)
    {
        var action = new CommandActionParameterCreate();
        action.Name = name;
        action.CoreDbType = coreDbType;
        action.ParameterValue = value;
        Add(action);
    }

    public void AddParameterSet(string name, object value)
    {
        var action = new CommandActionParameterSet();
        action.Name = name;
        action.Value = value;
        Add(action);
    }

    public void AddParameterSet(int parameterIndex, object value)
    {
        var action = new CommandActionParameterSet();
        action.Index = parameterIndex;
        action.Value = value;
        Add(action);
    }
}

[Serializable]
public class CommandActionPropertySet : CommandValueSetBase
{
    public CommandProperty Property;
}

[Serializable]
public class CommandActionParameterSet : CommandValueSetBase
{
    public int Index;
    public string Name;
}

[Serializable]
public class CommandActionParameterCreate : CommandActionBase
{
    public CoreDbType CoreDbType;
    public int Index;
    public string Name;
    public object ParameterValue;
}
