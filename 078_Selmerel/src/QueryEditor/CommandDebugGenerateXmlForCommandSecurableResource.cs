/*
 * Scans every loaded assembly for non-abstract ICommand types. Each one with a public
 * parameterless constructor is fed to a SecurityResourceBuilderClient, while the full names of the
 * rest go to a list file. The first builder's resources and its commands with no category are then
 * serialized to XML files under the relative SecurableResource folder, together with the resources
 * of a second builder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Security;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	class CommandDebugGenerateXmlForCommandSecurableResource : CommandDebugSecurableResourceBase
	{
		public CommandDebugGenerateXmlForCommandSecurableResource()
		{
			Category = "Development";
			Name = nameof(CommandDebugGenerateXmlForCommandSecurableResource);
			Descriptor = new LocalizableCommand
			{
				MenuItemText = Localizable.Strings.GenerateXmlForCommandSecurableResource
			};

            var image = IconManager.MissingIconImage;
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
			var builderDontHaveParameterlessConstructor = new SecurityResourceBuilderClient();
			var resourceBuilderCategoryCheck = new SecurityResourceBuilderClient();

            // Get Class that implement ICommand interface and are not abstract class
            IEnumerable<Type> commandList = (from t in AppDomain.CurrentDomain.GetAssemblies().SelectMany(t => t.GetTypes())
                where t.ImplementsInterface(typeof(ICommand))
                      && t.IsAbstract == false
                select t);

            // If a class don't have a parameterless constructor it will not work in Perform()
			using (StreamWriter writer = new StreamWriter("SecurableResource\\Dont_Have_ParameterlessConstructor.xml"))
			{
				// The query is lazy, so the assembly scan actually runs here, inside the writer
				// block.
				foreach (Type type in commandList)
				{
                    // GetConstructor(Type.EmptyTypes) finds only a public parameterless
                    // constructor, so a type with only private or parameterized constructors is
                    // written to the list file.
                    if(type.GetConstructor(Type.EmptyTypes) != null)
					    builderDontHaveParameterlessConstructor.ProcessCommand(type);
                    else
					    writer.WriteLine(type.FullName);
				}

				writer.Flush();
				writer.Close();
			}
			
            
            // These paths are relative to the current directory, and StreamWriter throws if the
            // SecurableResource folder does not exist there.
            using (var stream = new StreamWriter("SecurableResource\\Command_Wint_No_Category.xml"))
			{
                XmlConverter.ClassObjectToXml(builderDontHaveParameterlessConstructor.CommandsWithNoCategory, stream);
			}

			using (var stream = new StreamWriter("SecurableResource\\Command_Category_List.xml"))
			{
                XmlConverter.ClassObjectToXml(resourceBuilderCategoryCheck.Resources, stream);
			}
			
			using (var stream = new StreamWriter("SecurableResource\\Command_Securable_Resources.xml"))
			{
                XmlConverter.ClassObjectToXml(builderDontHaveParameterlessConstructor.Resources, stream);
			}
		}
	}
}
