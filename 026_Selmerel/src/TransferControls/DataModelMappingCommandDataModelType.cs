/*
 * Four checkable menu and toolbar commands, one per data model map type. Each constructor only
 * sets a localized caption, one icon shared by menu and toolbar, and the DataModelMapType the
 * command stands for. All other behaviour comes from the shared base class, so the subclasses
 * differ only in these values.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModelMappingCommandDataModelTypeNone : DataModelMappingCommandDataModelType
	{
		public DataModelMappingCommandDataModelTypeNone()
		{
			Descriptor = Localizable.Commands.DataModelMappingCommandDataModelMapTypeNone;
			// The chained assignment gives the menu and the toolbar the same image instance.
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.ClearMap16);
			IsCheckable = true;
            Type = DataModelMapType.None;
        }
	}


    public class DataModelMappingCommandDataModelTypeDirect : DataModelMappingCommandDataModelType
    {
        public DataModelMappingCommandDataModelTypeDirect()
        {
			Descriptor = Localizable.Commands.DataModelMappingCommandDataModelMapTypeDirect;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.fieldToField16);
			IsCheckable = true;
            Type = DataModelMapType.Direct;
        }
    }

    public class DataModelMappingCommandDataModelTypeConstant : DataModelMappingCommandDataModelType
    {
        public DataModelMappingCommandDataModelTypeConstant()
        {
			Descriptor = Localizable.Commands.DataModelMappingCommandDataModelMapTypeConstant;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.constant16);
			IsCheckable = true;
            Type = DataModelMapType.Constant;
        }
    }


    public class DataModelMappingCommandDataModelTypeExpression : DataModelMappingCommandDataModelType
    {
        public DataModelMappingCommandDataModelTypeExpression()
        {
			Descriptor = Localizable.Commands.DataModelMappingCommandDataModelMapTypeExpression;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Function16);
			IsCheckable = true;
            // Despite the class name, this command carries DataModelMapType.Function, so code that
            // compares command types must test for Function here.
            Type = DataModelMapType.Function;
        }
    }
}
