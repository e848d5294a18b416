/*
 * A panning tool that starts only on a left-button drag with Control held. It shows a grabbing
 * cursor while active and puts back the default cursor on Stop. Auto-panning and modal mode are
 * turned off, and key presses are ignored.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Northwoods.Go;

namespace Selmerel.WindowsControls
{
	[Serializable]
	public class DiagramPanningTool : GoToolPanning
	{
		public DiagramPanningTool(GoView v)
			: base(v)
		{
			AutoPan = false;
			Modal = false;
		}

		public override bool CanStart()
		{
			var evt = LastInput;
			return evt.Buttons == MouseButtons.Left && evt.Control;
		}

		public override void Start()
		{
			base.Start();
			View.Cursor = GrabbingCursor;
		}

		public static System.Windows.Forms.Cursor GrabbingCursor
		{
			get
			{
				// Each read builds a new Cursor from the icon handle. If the icon is missing, the
				// default cursor is returned instead.
				return WinFormsIconManager.GetIcon(Localizable.Images.Grabbing24) is { } icon ? new System.Windows.Forms.Cursor(icon.Handle) : Cursors.Default;
			}
		}

		public static System.Windows.Forms.Cursor GrabCursor
		{
			get
			{
				return WinFormsIconManager.GetIcon(Localizable.Images.Grab24) is { } icon ? new System.Windows.Forms.Cursor(icon.Handle) : Cursors.Default;
			}
		}

		public override void Stop()
		{
			View.Cursor = Cursors.Default;
			base.Stop();
		}

		public override void DoKeyDown()
		{
		}
	}
}
