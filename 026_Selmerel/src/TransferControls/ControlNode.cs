/*
 * A GoDiagram node base that turns on its shadow, sets its height to 12, then calls the Init hook
 * for subclasses.
 */
namespace Selmerel.TransferControls
{
	using Northwoods.Go;
	internal class ControlNode : GoNode
	{
		public ControlNode()
		{
			Shadowed = true;
            Height = 12;
            Init();
		}

        protected virtual void Init()
        {
        }
    }
}
