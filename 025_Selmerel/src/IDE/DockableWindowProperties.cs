using Selmerel.Core;
using System.Windows;

namespace Selmerel.IDE
{
	/// <summary>
	/// Static description of a dockable window, used to create it and to place it in the View menu.
	/// </summary>
	public class DockableWindowProperties
	{
		/// <summary>
		/// Title of the window
		/// </summary>
		public string Title;

		/// <summary>
		/// Key for the window to get and set status using the DockableWindowList
		/// </summary>
		public string Key;

		/// <summary>
		/// Name of the group this windows belongs to
		/// </summary>
		public string GroupName;

		/// <summary>
		/// Text to put in the View menu's Window menu item
		/// </summary>
		public string MenuItemText;

		/// <summary>
		/// When true, a separator goes before this window's menu item.
		/// </summary>
		public bool BeginAMenuGroup;

		/// <summary>
		/// Does it involve a submenu which is not in the window menu?		
		/// </summary>
		public string SubMenuName;

		/// <summary>
		/// Can this window become a document
		/// </summary>
		public bool CanBecomeDocument;

		/// <summary>
		/// Should we create it @ start?
		/// </summary>
		public bool CreateAtStart = true;

		/// <summary>
		/// The type of the control in the window
		/// </summary>
		public System.Type ControlType;

		/// <summary>
		/// Initial position in the overall layout
		/// </summary>
		public DockPosition InitialPosition = DockPosition.Left;

		/// <summary>
		/// Keys to open the window
		/// </summary>
		public AKeys ShortcutKeys;

		/// <summary>
		/// Size of the window. No default is set here.
		/// </summary>
		public Size WindowSize;

		/// <summary>
		/// Initializes a new instance of the <see cref="DockableWindowProperties" /> class.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="title">The title.</param>
		/// <param name="defaultPosition">The default position.</param>
		/// <param name="controlType">Type of the control.</param>
		public DockableWindowProperties(string key, string title, DockPosition defaultPosition, System.Type controlType)
		{
			Key = key;
			// The menu text starts out the same as the title and can be overridden afterwards.
			MenuItemText = Title = title;
			ControlType = controlType;
			InitialPosition = defaultPosition;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DockableWindowProperties"/> class.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="title">The title.</param>
		/// <param name="defaultPosition">The default position.</param>
		/// <param name="controlType">Type of the control.</param>
		/// <param name="shortCutKeys">Keys to open the window</param>
		public DockableWindowProperties(string key, string title, DockPosition defaultPosition, System.Type controlType, AKeys shortCutKeys)
		{
			Key = key;
			MenuItemText = Title = title;
			ControlType = controlType;
			InitialPosition = defaultPosition;
			// Same as the constructor above, but with a shortcut key; without it ShortcutKeys
			// stays at its default value.
			ShortcutKeys = shortCutKeys;
		}
	}
}
