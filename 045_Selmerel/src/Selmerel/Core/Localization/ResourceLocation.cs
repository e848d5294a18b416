/*
 * Records where a resource string occurs in source: file, namespace, class, method, line text and
 * its start and end offsets.
 */
namespace Selmerel.Core.Localization;

/// <summary>
/// Location of resource string
/// </summary>
public class ResourceLocation
{
    public string AssignmentLeft;
    public string ClassName;
    public string CodeLine;
    public int EndOffset;
    public string FilePath;
    public bool IsWindowsControl;
    public string Method;
    public string Namespace;
    public string PropertyName;
    public int StartOffset;
}
