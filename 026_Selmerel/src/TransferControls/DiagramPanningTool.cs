/*
 * Makes a GoView pan when the left button is dragged, and shows a grabbing cursor during the drag
 * and a grab cursor after it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Northwoods.Go;
using Northwoods.Go.Tools;
using Selmerel.WindowsControls;
using Selmerel.Localization;


namespace Selmerel.TransferControls
{
	[Serializable]
	public class DiagramPanningTool : GoToolPanning
	{
		public static System.Windows.Forms.Cursor GrabCursor = IconManager.GetCursor( Localizable.Images.Grab24 );
		public static System.Windows.Forms.Cursor GrabbingCursor = IconManager.GetCursor( Localizable.Images.Grabbing24 );

		public DiagramPanningTool( GoView v ) : base( v )
		{
			AutoPan = false;
			Modal   = false;
		}
        
		public override bool CanStart()
		{
			// This is an exact comparison, so pressing left together with any other button does
			// not start panning.
			return this.LastInput.Buttons == MouseButtons.Left;
		}

		public override void Start()
		{
			base.Start();
			View.Cursor = IconManager.GetCursor( Localizable.Images.Grabbing24 );
		}

		public override void Stop()
		{
			base.Stop();

			View.Cursor = IconManager.GetCursor( Localizable.Images.Grab24 );
		}

		/// <summary>
		/// Left empty so that keys pressed while panning are not passed to the base tool.
		/// </summary>
		public override void DoKeyDown()
		{
		}
	}
}
