/*
 * Produces the text, tooltip and icon used to show meta objects and elements in tree views. Icons
 * are loaded once per instance into DefaultImages, keyed by the constant names, and the
 * GetDisplayText overloads pick an icon from there by member type or key flags. Tree colors come
 * from the diagram skin fonts and are kept in static fields, so each new instance overwrites them
 * for all renderers. A shared instance is available through DefaultRenderer, and subclasses can
 * override any overload.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Windows.Media;
using static Selmerel.TransferControls.FlowColors;

namespace Selmerel.TransferControls
{
    public class TreeRenderer : ITreeRenderer
    {
        public TreeRenderer()
        {
            if (FlowColors.USE_NEW_COLORS == true)
            {
                DarkNoteColor = Colors.DarkGray;
                MemberColor = FlowColors.Instance.OuterBoxDefaultTextColor;
                NoteColor = Colors.Gray;
            }

            // These assignments run in every case and set the note and member colors from the
            // TreeNote and TreeDefault skin fonts.
            DarkNoteColor = GetColor(FlowColors.DiagramSkin.Fonts["TreeNote"].Color);
            MemberColor = GetColor(FlowColors.DiagramSkin.Fonts["TreeDefault"].Color);
            NoteColor = GetColor(FlowColors.DiagramSkin.Fonts["TreeNote"].Color);


            //load default images here, load them once in constructor rather than i getting image fresh every time.
            DefaultImages.Add(ELEMENT_NAME, IconManager.GetImage(Localizable.Images.RuleElement16));
            // Each key can be added only once per instance; Dictionary.Add throws if a key is
            // repeated.
            DefaultImages.Add(OBJECT_NAME, IconManager.GetImage(Localizable.Images.RuleObject16));
            DefaultImages.Add("__Parent", IconManager.GetImage(Localizable.Images.RuleParentObject16));
            DefaultImages.Add(REF_OBJECT_NAME, IconManager.GetImage(Localizable.Images.RuleReferencedObject16));
            DefaultImages.Add(CHILD_OBJECT_NAME, IconManager.GetImage(Localizable.Images.RuleObjectCollection16));
            DefaultImages.Add(REF_FLAT_OBJECT_NAME, IconManager.GetImage(Localizable.Images.RuleReferencedObject16Orange));
            DefaultImages.Add(CHILD_FLAT_OBJECT_NAME, IconManager.GetImage(Localizable.Images.RuleObjectCollection16Orange));
            DefaultImages.Add(REF_MERGED_OBJECT_NAME, IconManager.GetImage(Localizable.Images.RuleReferencedObject16Yellow));
            DefaultImages.Add(CHILD_MERGED_OBJECT_NAME, IconManager.GetImage(Localizable.Images.RuleObjectCollection16Yellow));
            DefaultImages.Add(IMAGE_PRIMARYKEY, IconManager.GetImage(IMAGE_PRIMARYKEY));
            DefaultImages.Add(IMAGE_FOREIGNKEY, IconManager.GetImage(IMAGE_FOREIGNKEY));
            DefaultImages.Add(IMAGE_FOREIGNKEYDATE, IconManager.GetImage(IMAGE_FOREIGNKEYDATE));
            DefaultImages.Add(IMAGE_PRIMARYANDFOREIGNKEY, IconManager.GetImage(IMAGE_PRIMARYANDFOREIGNKEY));
        }

        /// <summary>
        /// Key names into DefaultImages; the key constants also serve as icon names when passed to
        /// IconManager.
        /// </summary>
        const string ELEMENT_NAME = "Column";
        protected const string OBJECT_NAME = "Table";
        const string REF_OBJECT_NAME = "Ref";
        const string CHILD_OBJECT_NAME = "Child";
        protected const string OBJECT_FLAT_NAME = "TableFlat";
        const string REF_FLAT_OBJECT_NAME = "RefFlat";
        const string CHILD_FLAT_OBJECT_NAME = "ChildFlat";
        protected const string OBJECT_MERGED_NAME = "TableMerged";
        const string REF_MERGED_OBJECT_NAME = "RefMerged";
        const string CHILD_MERGED_OBJECT_NAME = "ChildMerged";
        private const string IMAGE_PRIMARYKEY = "PrimaryKey";
        private const string IMAGE_FOREIGNKEY = "ForeignKey";
        private const string IMAGE_FOREIGNKEYDATE = "ForeignKeyDate";
        private const string IMAGE_PRIMARYANDFOREIGNKEY = "PrimaryAndForeignKey";

        static Selmerel.Transfer.ITreeRenderer _DefaultRenderer;
        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public static Selmerel.Transfer.ITreeRenderer DefaultRenderer
        {
            get
            {
                if (_DefaultRenderer == null)
                {
                    _DefaultRenderer = new TreeRenderer();
                }

                return _DefaultRenderer;
            }
        }

        /// <summary>
        /// Static, so the values written by the latest constructor apply to every renderer.
        /// </summary>
        internal static Color DarkNoteColor = Colors.DarkGray;
        internal static Color MemberColor = Colors.Black;
        internal static Color NoteColor = Colors.Gray;

        protected Dictionary<string, ImageSource> DefaultImages { get; } = new Dictionary<string, ImageSource>();

        /// <summary>
        /// Chooses the icon from the member type; any other member type leaves Image unset. The
        /// text is the object's name.
        /// </summary>
        public virtual DisplayText GetDisplayText(IMetaObject meta, MemberType memberType)
        {
            DisplayText result = new DisplayText();
            switch (memberType)
            {
                case MemberType.Referenced:
                    result.Image = DefaultImages[REF_OBJECT_NAME];
                    break;
                case MemberType.Child:
                    result.Image = DefaultImages[CHILD_OBJECT_NAME];
                    break;
                case MemberType.Object:
                    result.Image = DefaultImages[OBJECT_NAME];
                    break;
            }

            var objToRetrieveNameFrom = meta;
            result.Text = objToRetrieveNameFrom?.Name;
            if (meta is IDescribeable describeable)
            {
                result.DescriptionText = describeable.Description;

                // Example: a table Orders with description "Sales" gets the tooltip "Orders
                // [Sales]"; with an empty description the tooltip is just "Orders".
                result.Tooltip = string.IsNullOrEmpty(result.DescriptionText) ?
                                    objToRetrieveNameFrom.Name :
                                    $"{objToRetrieveNameFrom.Name} [{result.DescriptionText}]";
            }
            else
            {
                result.Tooltip = $"{objToRetrieveNameFrom.Name}";
            }

            return result;
        }

        public RendererContext Context { get; set; }

        public virtual DisplayText GetDisplayText(IMetaElement element)
        {
            // Starts with the generic column icon and a tooltip holding the data type, for example
            // "Id (Int32)" or "Id [Key] (Int32)" when there is a description.
            DisplayText result = new DisplayText { Image = DefaultImages[ELEMENT_NAME], Text = element.Name };

            if (element is IDescribeable describeable && !string.IsNullOrEmpty(describeable.Description))
            {
                result.DescriptionText = describeable.Description;
                result.Tooltip = $"{element.Name} [{result.DescriptionText}] ({element.DataType})";
            }
            else
            {
                result.Tooltip = $"{element.Name} ({element.DataType})";
            }

            // Key flags replace the column icon: both keys take priority over primary key alone,
            // which takes priority over foreign key alone. Fields without either flag keep the
            // column icon.
            var fld = element as DbLayoutField;
            if (fld != null)
            {
                if (fld.IsPrimaryKey && fld.IsForeignKey)
                {
                    result.Image = DefaultImages[IMAGE_PRIMARYANDFOREIGNKEY];
                }
                else if (fld.IsPrimaryKey)
                {
                    result.Image = DefaultImages[IMAGE_PRIMARYKEY];
                }
                else if (fld.IsForeignKey)
                {
                    result.Image = DefaultImages[IMAGE_FOREIGNKEY];
                }
            }

            return result;
        }

        /// <summary>
        /// By default a REST object element is shown like any other element, and the object and
        /// item data are not used.
        /// </summary>
        public virtual DisplayText GetRestObjectDisplayText(IMetaObject ruleMeta, IMetaElement element,
            DataTransfer.REST.IRestProperties itemData)
        {
            return GetDisplayText(element);
        }

        /// <summary>
        /// Shows a plain object name with the table icon, using the name as both text and tooltip.
        /// </summary>
        public virtual DisplayText GetDisplayText(string objectName)
        {
            return new DisplayText() { Text = objectName, Tooltip = objectName, Image = DefaultImages[OBJECT_NAME] };
        }

        /// <summary>
        /// No status text by default; subclasses may override it.
        /// </summary>
        public virtual string StatusText => string.Empty;
    }

    /// <summary>
    /// Renderer context that also carries the diagram view being rendered.
    /// </summary>
    public class DiagramRendererContext : RendererContext
    {
        public DiagramViewBaseWPF View { get; set; }
    }
}
