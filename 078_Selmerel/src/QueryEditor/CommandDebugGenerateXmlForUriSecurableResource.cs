/*
 * Development command that builds securable resources from the URI templates and serializes them
 * to Uri_Securable_Resources.xml.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Security;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	class CommandDebugGenerateXmlForUriSecurableResource : CommandDebugSecurableResourceBase
	{
		public CommandDebugGenerateXmlForUriSecurableResource()
		{
			Category = "Development";
			Name = nameof(CommandDebugGenerateXmlForUriSecurableResource);
			Descriptor = new LocalizableCommand
			{
				MenuItemText = Localizable.Strings.GenerateXmlForUriTemplateSecurableResource
			};

            ImageSource image = IconManager.MissingIconImage;
			MenuImage = image;

			ToolbarImage = image;
		}

		public override bool Enabled
		{
			get { return true; }
		}

		public override bool PopupEnabled
		{
			get { return true; }
		}


        protected override void Perform()
		{
			var rc = SecurityResourceBuilderServer.BuildFromUriTemplates();
			// The path is relative, so where the file is written depends on the process's current
			// directory.
			var fp = FilePath.Combine("SecurableResource", "Uri_Securable_Resources.xml");
            XmlConverter.ClassObjectToXmlFile(rc, fp);
		}
	}
}
