/*
 * Abstract base for flow link controls that adds nothing to BaseLinkControl.
 */
using Northwoods.GoXam;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI
{
	public abstract class FlowLinkControl : BaseLinkControl
	{
        public FlowLinkControl() 
		{
		}
	}
}
