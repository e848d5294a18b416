using System;

namespace Selmerel.Core
{
	/// <summary>
	/// Event argument for <see cref="CPObject.OnClearing" />, <see cref="CPObject.OnCleared" />,
	/// <see cref="CPObject.OnLoading" />, <see cref="CPObject.OnLoaded" />,
	/// <see cref="CPObject.OnDeleting" />, <see cref="CPObject.OnSaving" />,
	/// and <see cref="CPObject.OnSaved" />
	/// </summary>
	public class CPObjectEventArgs : EventArgs
	{
		/// <summary>
		/// Set to true to cancel the action that is being performed
		/// </summary>
		public bool Cancel;

		/// <summary>
		/// The <see cref="CPObject" /> involved in the event
		/// </summary>
		public CPObject Object;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="obj">Object being cleared</param>
		public CPObjectEventArgs(CPObject obj)
		{
			// Cancel starts false, so an event with no handler that sets it lets the action go
			// ahead.
			Object = obj;
		}
	}
}
