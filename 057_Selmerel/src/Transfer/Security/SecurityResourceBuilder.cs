/*
 * Collects securable resources by reflection. The type filter accepts commands, flow action
 * templates and classes marked with UriTemplateClassAttribute, and Load registers every assembly
 * in the current app domain before handing over to the base loader. Commands become Cmd resources
 * whose URI is built from their category and type name. Routes become Url resources that carry a
 * method type and description.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Security;

public abstract class SecurityResourceBuilder : ClassLoaderBase
{
    public SecurableResourceList Resources { get; } = new ();
    /// <summary>
    /// Names of commands with a blank Category. These commands are still added as resources, with
    /// an empty category segment.
    /// </summary>
    public List<string> CommandsWithNoCategory { get; } = [];

    protected override bool TypeMeetsCriteria(Type type) =>
        IsCommand(type) || IsFlowTemplate(type) || IsServerUrlTemplate(type);

    private bool IsCommand(Type type) => type.ImplementsInterface(typeof(ICommand));
    private bool IsFlowTemplate(Type type) => type.ImplementsInterface(typeof(IFlowActionTemplate));
    private bool IsServerUrlTemplate(Type type) => type.GetCustomAttributes(typeof(UriTemplateClassAttribute), false).Length != 0;

    public override void Load()
    {
        LoadAssemblies();
        base.Load();
    }

    private void LoadAssemblies()
    {
        AppDomain.CurrentDomain.GetAssemblies().ForEach(AddAssembly);
    }

    public void ProcessCommand(Type type)
    {
        // A type that does not yield an ICommand is ignored.
        ICommand command = (Activator.CreateInstance(type) as ICommand)!;
        if (command == null) return;
        if (string.IsNullOrWhiteSpace(command.Category))
        {
            CommandsWithNoCategory.Add(command.GetType().Name);
        }
        // Scheme from the Cmd description, then category, then class name: category Edit and class
        // CopyCommand give <scheme>://Edit/CopyCommand.
        var template = new SecurableUriTemplate($"{EnumProcessor.GetDescription(SecurableResourceType.Cmd)}://{command.Category}/{command.GetType().Name}");
        
        var cmd = Activator.CreateInstance(type) as ICommand;
        if (cmd != null)
        {
            // Prefers the tooltip, then the menu text, then an empty string.
            var description = cmd?.Descriptor?.TooltipText ?? cmd?.Descriptor?.MenuItemText ?? string.Empty;

            Resources.Add(new SecurableResourceCommand
            {
                Uri = template.RebuildUri(),
                Description = description,
                Name = command.GetType().Name,
                ResourceType = SecurableResourceType.Cmd
            });
        }

    }

    public void ProcessUrlClass(string route, string methodName, 
        string methodType, string description)
    {
        // Routes of four characters or fewer are ignored.
        if (route.Length > 4)
        {
            // Adds the leading slash only when it is missing, so both api/items and /api/items
            // give <scheme>://api/items.
            var v = route.StartsWith("/") ? string.Empty : "/";
            var template = new SecurableUriTemplate(EnumProcessor.GetDescription(SecurableResourceType.Url) + ":/" + v + route);
            
            // The Attribute1 text is removed from the method type before it is stored with the
            // description.
            template.Methods.Add((methodType.Replace(Localizable.Strings.Attribute1, string.Empty), description));

            Resources.Add(new SecurableResourceUrl
            {
                Uri = template.RebuildUri(),
                Description = description ?? template.RebuildUri(),
            });
        }
    }
}
