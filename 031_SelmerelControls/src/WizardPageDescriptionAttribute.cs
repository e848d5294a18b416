namespace Selmerel.Controls;

[AttributeUsage(AttributeTargets.Class)]
public class WizardPageDescriptionAttribute : Attribute
{
    public WizardPageDescriptionAttribute(string name, string description = null)
    {
        Name = name;
        Description = description;
    }

    public string Name { get; }

    public string Description { get; }
}

public static class Constants
{
    public const string DbConnection = nameof(DbConnection);
    public const string DataflowPickTableWrite = nameof(DataflowPickTableWrite);
}
