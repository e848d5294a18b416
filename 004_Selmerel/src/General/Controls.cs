using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;
using Selmerel.Win32;

namespace Selmerel.General
{
	/// <summary>
	/// Visual style of control.
	/// </summary>
	public enum VisualStyle
	{
		/// <summary>
		/// First member, value 0, so default(VisualStyle) and unset fields are IDE.
		/// </summary>
		IDE,
		/// <summary>Plain/flat style.</summary>
		Plain
	}

	/// <summary>Orientation of control.
	/// </summary>
	public enum Direction
	{
		/// <summary>Vertical orientation.</summary>
		Vertical,
		/// <summary>Horizontal orientation.</summary>
		Horizontal
	}

	/// <summary>
	/// Current state of a control when it needs to be drawn.
	/// </summary>
	public enum DrawState
	{
		/// <summary>Normal state</summary>
		Normal,
		/// <summary>Disabled state.</summary>
		Disable,
		/// <summary>Mouse is hovering state.</summary>
		Hot,
		/// <summary>Mouse is down state.</summary>
		Pressed
	}
}
