/*
 * Pairs an action name with the name of a property in that action.
 */
namespace Selmerel.Core
{
    public class DynamicExpressionInfo
    {
        public string ActionName { get; set; }
        public string PropertyNameInAction { get; set; }
    }
}
