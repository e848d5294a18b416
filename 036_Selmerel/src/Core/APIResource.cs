/*
 * Describes one catalog resource and its group permission, and can nest child resources under
 * subcategory names; that dictionary starts empty rather than null.
 */
namespace Selmerel.Core;

public class APIResource
{
    public long Id { get; set; }
    public string Name { get; set; }
    public string ArtifactPath { get; set; }
    public string Description { get; set; }
    public string Permissionlevel { get; set; }
    public long GroupId { get; set; }
    public long ResourcePermissionsID { get; set; }
    public string ArtifactType { get; set; }
    public Dictionary<string, List<APIResource>> Subcategories { get; set; } = [];
}
