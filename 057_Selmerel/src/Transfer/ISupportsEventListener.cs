/*
 * Listener-id user that also states which event listener type it is.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public interface ISupportsEventListener : IUsesListenerId
	{
		EventListenerType EventListenerType { get; }
	}
}
