/*
 * Keyed store of per-window user states, looked up by window name.
 */
using Selmerel.Core;

namespace Selmerel.IDE
{
	public class DockableWindowList : NamedObjectList<DockableWindowState>
	{
		public void SetUserState(string windowName, DockableWindowUserStateType state)
		{
			// An unknown name gets a new entry, and a known one is updated in place, so each name
			// has at most one entry.
			if (TryGet(windowName, out DockableWindowState ws) == false)
			{
				ws = new DockableWindowState { Name = windowName, UserState = state };
				Add(ws);
			}
			else
			{
				ws.UserState = state;
			}
		}

		public DockableWindowUserStateType GetUserState(string windowName)
		{
			if (TryGet(windowName, out DockableWindowState ws) == false)
			{
				// Windows never recorded report Default rather than failing.
				return DockableWindowUserStateType.Default;
			}

			return ws.UserState;
		}
	}
}
