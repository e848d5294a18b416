/*
 * Checkable command that starts and stops event-log recording in ControlEventLog. Its checked
 * state mirrors IsRecording, and it is enabled only when the selected diagram document's file
 * belongs to the open project. When recording is switched off, the selected document's instance is
 * first converted to XML and passed, with its file path, to the log writer; only then is the flag
 * flipped.
 */
#region

using System.IO;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using Directory = System.IO.Directory;

#endregion

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Command that toggles recording of the event log.
	/// </summary>
	public class EventLogger : CommandBaseWPF
	{
		public EventLogger()
		{
			Category = "EventLogger";
			Name = "Log";
			Descriptor = Localizable.Commands.EventLogger;
			ImageSource menuImage = IconManager.GetImage(Localizable.Images.Skipped);
			object menuImage1 = menuImage;
			ToolbarImage = menuImage;
			MenuImage = menuImage1;
			// Being checkable lets menu and toolbar entries show the Checked state, so the command
			// acts as an on/off toggle.
			IsCheckable = true;
		}

		public override bool Enabled
		{
			get { return IsFileInProject(); }
		}

		public override bool Checked
		{
			get { return ControlEventLog.IsRecording; }
		}

		protected override void Perform()
		{
			// The save runs before the toggle, while IsRecording is still true, so logs are
			// written only on the change from recording to stopped.
			if (ControlEventLog.IsRecording)
			{
				SaveDocumentDataflowWithLogs();
			}
			ControlEventLog.IsRecording = !ControlEventLog.IsRecording;
		}

		protected void SaveDocumentDataflowWithLogs()
		{
			var documentDataFlow = (IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf)?.CurrentInstance;
			var documentXml = XmlConverter.ClassObjectToXml(documentDataFlow, documentDataFlow.GetType());
			var documentPath = (IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf)?.FilePath;

			ControlEventLog.EventLogWriter(documentXml, documentPath);
		}

		public bool IsFileInProject()
		{
			var currentDocumentPath = (IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf)?.FilePath;

			// The null ProjectController check comes first so that FileExists is never reached on
			// null; a missing or empty path, as when no diagram document is selected, yields
			// false.
			return IdeManager.Instance.ProjectController != null && !string.IsNullOrEmpty(currentDocumentPath) && IdeManager.Instance.ProjectController.FileExists(currentDocumentPath);
		}
	}
}
