/*
 * Codes 0 to 14 name kinds of rule object; Invalid is zero, so an unset value reads as Invalid.
 */
namespace Selmerel.RulesEngine
{
    public enum RuleObjectType
    {
        Invalid = 0,
        Value = 1,
        Object = 2,
        Parent = 3,
        Collection = 4,
        EmbeddedObject = 5,
        Element = 6,
        ElemFunction = 7,
        ObjectFunction = 8,
        Function = 9,
        Dollar = 10,
        Synonym = 11,
        Message = 12,
        Lookup = 13,
        Connection = 14,
    }
}
