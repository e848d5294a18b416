/*
 * Supplies the text, tooltip and icon for each element node in a data model entity tree.
 * GetDisplayText uses the description as secondary text, or the bracketed data type when the
 * diagram view shows data types. For layout fields it then picks a key, date-time-with-offset or
 * data type icon. Plain object names get the default object icon.
 */
using System;
using Selmerel.Controls;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Localization;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI
{
    class DataModelTreeRenderer : Selmerel.TransferControls.TreeRenderer
    {
        /// <summary>
        /// Keys into DefaultImages for the key icons.
        /// </summary>
        protected const string IMAGE_PRIMARYKEY = "PrimaryKey";
        protected const string IMAGE_FOREIGNKEY = "ForeignKey";
        protected const string IMAGE_PRIMARYANDFOREIGNKEY = "PrimaryAndForeignKey";
        protected const string IMAGE_FOREIGNKEY_DATE = "ForeignKeyDate";

        public DataModelTreeRenderer(IFlowItemData itemData)
        {
            // Item data that is not an entity table leaves ItemData null.
            ItemData = itemData as DataModelItemDataEntityTable;
        }

        public DataModelItemDataEntityTable ItemData { get; set; }

        public override DisplayText GetDisplayText(IMetaElement element)
        {

            var displayText = new DisplayText();
            // Context must be a DiagramRendererContext or the cast throws; a view of another type
            // gives null, which the ShowDataTypes pattern below treats as not showing types.
            var view = ((DiagramRendererContext)Context).View as DiagramViewDataModelBaseWpf;
            displayText.Text = element.Name;

            // The first matching case wins, so a non-empty description outranks the data type.
            // Example: a field Id described as "Surrogate key" gets description text "Surrogate
            // key" and the tooltip "Id [Surrogate key] (" followed by its data type and ")".
            switch (element)
            {
                case IDescribeable describeable when !string.IsNullOrEmpty(describeable.Description):
                    displayText.DescriptionText = describeable.Description;
                    displayText.Tooltip = $"{element.Name} [{displayText.DescriptionText}] ({element.DataType})";
                    break;
                case BaseField baseField when view is { ShowDataTypes: true }:
                    displayText.DescriptionText = $"[{baseField.DataType}]";
                    displayText.Tooltip = $"{element.Name} ({baseField.DataType})";
                    break;
                default:
                    displayText.Tooltip = $"{element.Name} ({element.DataType})";
                    break;
            }

            // Key flags are checked before the data type, so a field that is both primary and
            // foreign key gets the combined icon, and a date-time-with-offset key column still
            // shows a key icon.
            if (element is DbLayoutField field)
            {
                if (field.IsPrimaryKey && field.IsForeignKey)
                {
                    displayText.Image = DefaultImages[IMAGE_PRIMARYANDFOREIGNKEY];
                }
                else if (field.IsPrimaryKey)
                {
                    displayText.Image = DefaultImages[IMAGE_PRIMARYKEY];
                }
                else if (IsDateForeignKey(field))
                {
                    displayText.Image = DefaultImages[IMAGE_FOREIGNKEY_DATE];
                }
                else if (field.IsForeignKey)
                {
                    displayText.Image = DefaultImages[IMAGE_FOREIGNKEY];
                }
                else if (field.DataType == DataType.DateTimeWithOffset)
                {
                    displayText.Image = IconManager.GetImage(Localizable.Images.DateTimeWithOffset);
                }
                else
                {
                    displayText.Image = GetImageBasedOnDataType(field);
                }
            }

            return displayText;
        }

        private bool IsDateForeignKey(DbLayoutField field)
        {
            return false;
        }

        private ImageSource GetImageBasedOnDataType(DbLayoutField layout)
        {
            try
            {
                // Precision types are looked up by their bare enum name, and all other types by
                // the localized DataType1 prefix plus the enum name.
                switch (layout.DataType)
                {
                    case DataType.DecimalPrecisionString:
                    case DataType.DateTimePrecisionString:
                        return IconManager.GetImage(Localizable.Strings.DataType1 + layout.DataType);

                    case DataType.DecimalPrecision:
                    case DataType.DateTimePrecision:
                        return IconManager.GetImage(layout.DataType.ToString());

                    default:
                        return IconManager.GetImage(Localizable.Strings.DataType1 + layout.DataType);
                }
            }
            catch (Exception)
            {
                // Any exception from the icon lookup falls back to the missing icon image instead
                // of failing the node.
                return IconManager.MissingIconImage;
            }
        }

        public override DisplayText GetDisplayText(string objectName)
        {
            return new DisplayText
            {
                Text = objectName,
                Tooltip = objectName,
                Image = DefaultImages[OBJECT_NAME]
            };
        }
    }
}
