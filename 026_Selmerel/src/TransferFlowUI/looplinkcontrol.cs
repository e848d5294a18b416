/*
 * Link control for loop links whose context menu holds a single loop-options command.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Northwoods.GoXam;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.TransferControls;
using ICommand = Selmerel.Core.ICommand;


namespace Selmerel.TransferFlowUI
{
	public class LoopLinkControl : FlowLinkControl
	{
		public LoopLinkControl()
		{
		}

		public override List<ICommand> GetContextSpecificCommands()
		{
			// Replaces rather than extends the base commands, and builds a fresh command instance
			// on each call.
			return new List<ICommand> {new MapLinkCommandLoopOptions()};
		}
	}
}
