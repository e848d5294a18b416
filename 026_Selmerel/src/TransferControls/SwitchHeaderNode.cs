/*
 * Switch header that gets one labelled outgoing port per validation rule, with the rule's
 * description as the label and the rule as UserObject. Each added port grows the node's height as
 * needed. ClearOutgoingPorts removes all of them.
 */
using System.Drawing;
using Selmerel.Core;
using Northwoods.Go;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	public class SwitchHeaderNode : HeaderNodeBase
	{
		public SwitchHeaderNode()
		{
			ShowCollapseButton = false;
		}

		public void AddNewPort(ValidationRule rule)
		{
			// Suspend and Resume bracket the port creation, the resize and the add.
			Suspend();
			LabeledPort port = new LabeledPort(new SelmerelPort { Size = new SizeF(10,10), AutoRescales = false, Style = GoPortStyle.Triangle, IsValidTo = false, IsValidDuplicateLinks = false });
			port.Label = rule.Description;
		    port.UserObject = rule;

			// The height needed is 10 plus 10 per existing port, counted before the new one is
			// added; with 3 ports y is 40, and a shorter node is stretched to 40.
			float y = 10;
			foreach (GoPort oPort in this.OutgoingPorts)
			{
				y += 10;
			}
			if (y > this.Size.Height)
				this.Size = new SizeF(this.Size.Width, y);

			AddOutgoingPort(port);
			Resume();
		}

		public void ClearOutgoingPorts()
		{
			((GoGroup)OutgoingPorts).Clear();
		}
	}
}
