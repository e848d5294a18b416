/*
 * Action state that keeps a list of field states, and the list starts empty rather than null.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Actions
{
    public class BaseLayoutActionState : BaseActionState
    {
        public List<BaseFieldState> Fields { get; set; } = new List<BaseFieldState>();
    }
}
