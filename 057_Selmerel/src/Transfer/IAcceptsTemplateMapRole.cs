/*
 * Declares which DynamicFieldMapRoleEnd roles an action accepts, and assigns one to a named field.
 */
namespace Selmerel.Transfer
{
    public interface IAcceptsTemplateMapRole
    {
        DynamicFieldMapRoleEnd[] AcceptsRoles { get; }

        void SetRole(string fieldName, DynamicFieldMapRoleEnd role);
    }
}
