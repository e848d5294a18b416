/*
 * Command that converts the current instance of the selected diagram document into an XML file at
 * a fixed path. Enabled is true only when a diagram document is selected and has an instance, and
 * Perform reads that instance directly through the same cast.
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
	/// Command that saves the dataflow of the selected document as an XML file.
	/// </summary>
	public class SaveDocumentDataflowXml : CommandBaseWPF
	{
		public SaveDocumentDataflowXml()
		{
			Category = "EventLogger";
			Name = "SaveDocumentDataflowXml";
			Descriptor = Localizable.Commands.SaveDocumentDataflowXml;
			ImageSource menuImage = IconManager.GetImage(Localizable.Images.XmlFile16);
			object menuImage1 = menuImage;
			ToolbarImage = menuImage;
			MenuImage = menuImage1;
			// Set to false so the command shows as a one-shot action rather than a toggle like the
			// event logger command.
			IsCheckable = false;
		}

		public override bool Enabled
		{
			get
			{
				var currentInstance = (IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf)
					?.CurrentInstance;
				// With no selection or a non-diagram selection the cast gives null, the
				// null-conditional carries that null through, and the command is disabled.
				return currentInstance != null;
			}
		}

		protected override void Perform()
		{
			XmlConverter.ClassObjectToXmlFile((IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf)
												.CurrentInstance, "C://temp//uiautomation_dataflow_current.xml");
		}
	}
}
