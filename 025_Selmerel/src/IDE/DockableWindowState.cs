using Selmerel.Core;

namespace Selmerel.IDE
{
	//describes the state of a window at any given instance
	//Add this object to DockableWindowList
	public class DockableWindowState : NamedBase
	{
		/// <summary>
		/// The state the user chose for this window.
		/// </summary>
		public DockableWindowUserStateType UserState { get; set; }
	}
}
