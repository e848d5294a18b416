/*
 * Automation peer used by BaseWindowWpf that reports a Window control type under a fixed name and
 * exposes no child peers, so automation clients see the window with no children.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;

namespace Selmerel.BaseControls
{
	public class CustomWindowAutomationPeer : FrameworkElementAutomationPeer
	{
		public CustomWindowAutomationPeer(System.Windows.FrameworkElement owner) : base(owner) { }

		protected override string GetNameCore()
		{
			return "CustomWindowAutomationPeer";
		}

		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.Window;
		}

		protected override List<AutomationPeer> GetChildrenCore()
		{
			var childAutomationPeers = new List<AutomationPeer>();
			return childAutomationPeers;
		}
	}
}
