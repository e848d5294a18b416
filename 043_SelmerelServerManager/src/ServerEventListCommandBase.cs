/*
 * Base for server event list commands, which act on the attached event list control and reach the
 * server through it; ServerProxy is null until a control is set.
 */
using Selmerel.TransferControls;
using Selmerel.Core;

namespace  Selmerel.ServerManager
{
	public abstract class ServerEventListCommandBase : ServerCommandBase

    {
		public ServerEventsListControlWPF ServerEventsListControl { get; set; }
		public ITransferServerProxy ServerProxy
		{
			get { return ServerEventsListControl?.Server; }
		}
	}
}
