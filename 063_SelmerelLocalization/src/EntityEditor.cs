namespace Selmerel.Localization
{
    /// <summary>
    /// Labels of the entity editor, such as the category of its chat commands.
    /// </summary>
    public class EntityEditor
    {
        public string Chat = "Chat";
    }
}
