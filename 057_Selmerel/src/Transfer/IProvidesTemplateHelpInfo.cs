/*
 * Exposes the Uri of help content for a template.
 */
namespace Selmerel.Transfer
{
    public interface IProvidesTemplateHelpInfo
    {
        Uri HelpUri { get; }
    }
}
