/*
 * Command that clears every entry held in ControlEventLog. It is enabled only while LogEventsList
 * has at least one entry, so it cannot be run against an empty log, and running it simply
 * delegates to ClearEventLogs.
 */
#region

using System.Windows.Media;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;

#endregion

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Command that resets the event log list.
	/// </summary>
	public class ResetEventLog : CommandBaseWPF
	{
		public ResetEventLog() : base()
		{
			Category = "EventLogger";
			Name = "ResetEventLogs";
			Descriptor = Localizable.Commands.ResetEventLog;
			ImageSource menuImage = IconManager.GetImage(Localizable.Images.Refresh16);
			object menuImage1 = menuImage;
			ToolbarImage = menuImage;
			MenuImage = menuImage1;
		}

		public override bool Enabled
		{
			get { return !ControlEventLog.LogEventsList.IsEmpty(); }
		}

		protected override void Perform()
		{
			ControlEventLog.ClearEventLogs();
		}
	}
}
