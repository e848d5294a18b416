/*
 * Supplies the node data for data model diagrams. Both constructors turn off the collapse button,
 * mapping ports and header, and set Category to "DataModel". DecorateMode then picks the header
 * colors and icon from the kind of the item's data. Colors come from
 * FlowColors.DiagramSkin.Headers by key: an "H" key gives the main color, a "G" key gives the
 * gradient, and the suffix "Dark" is added in dark mode. The checks run in order: date dimension
 * data first, then entity tables by EntityType, and a source-style fallback for anything else.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using IdeForm = Selmerel.IDE.WPF.IdeForm;

namespace Selmerel.TransferFlowUI
{
    public class DataModelNodeData : BaseNodeData
    {
        /// <summary>
        /// Creates node data from a task template and a name. It applies the same four settings as
        /// the constructor that takes an action, so either way of creating a node gives the same
        /// look.
        /// </summary>
        public DataModelNodeData(IFlowActionTemplate taskTemplate, string name, DiagramViewFlowBaseWpf view, bool workflowMaps = false)
            : base(taskTemplate, name, view, workflowMaps)
        {
            ShowCollapseButton = false;
            HideMappingPorts = true;
            ShowHeader = false;
            Category = "DataModel";
        }

        public DataModelNodeData(FlowDocumentItemAction action, DiagramViewFlowBaseWpf view, bool workflowMaps = false)
            : base(action, view, workflowMaps)
        {
            ShowCollapseButton = false;
            HideMappingPorts = true;
            ShowHeader = false;
            Category = "DataModel";
        }

        /// <summary>
        /// ShowHeader is reset before base.Init runs, so the base initialization already sees it
        /// turned off.
        /// </summary>
        public override void Init()
        {
            ShowHeader = false;
            base.Init();
        }

        protected override void DecorateMode()
        {
            // The base runs first, and HideMappingPorts is then forced back to true whatever the
            // base decoration set.
            base.DecorateMode();
            HideMappingPorts = true;
            AssignHeaderColor();
        }

        /// <summary>
        /// The order of the checks matters: date dimension data returns before the entity table
        /// check, and only data of neither kind reaches the fallback below.
        /// </summary>
        protected virtual void AssignHeaderColor()
        {
            var flowColors = FlowColors.Instance;
            var itemData = Item.ItemData;

            if (itemData is IDateTimeDimension)
            {
                AssignDateDimensionHeaderColor();
                return;
            }
            
            if (itemData is DataModelItemDataEntityTable)
            {
                AssignEntityTableHeaderColor();
                return;
            }

            // In the fallback the dark keys differ by suffix: for example "HeaderSourceHDark" in
            // dark mode and "HeaderSourceH" otherwise.
            if (IdeForm.VisualColorSchemaType == VisualThemes.DarkMode)
            {
                HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderSourceHDark"].BackgroundColor);
                HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderSourceGDark"].BackgroundColor);
            }
            else
            {
                HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderSourceH"].BackgroundColor);
                HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderSourceG"].BackgroundColor);
            }

            // Only the fallback takes its icon from the task template's image. The date dimension
            // branch sets no icon at all.
            Image = (System.Windows.Media.ImageSource)TaskTemplate.Image;
        }

        private void AssignDateDimensionHeaderColor()
        {
            var itemData = Item.ItemData;
            var flowColors = FlowColors.Instance;
            // Either "Dark" or empty, and it is appended to each key. A month dimension in dark
            // mode therefore reads "HeaderCyanGrayHDark" and "HeaderCyanGrayGDark".
            var isDark = IdeForm.VisualColorSchemaType == VisualThemes.DarkMode ? "Dark" : string.Empty;

            // Month, week, quarter and year dimensions use cyan-gray. Any other date dimension
            // uses plain cyan.
            if (
                itemData is DataModelItemDataDateMonthDimension
                || itemData is DataModelItemDataDateWeekDimension
                || itemData is DataModelItemDataDateQuarterDimension
                || itemData is DataModelItemDataDateYearDimension)
            {
                HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderCyanGrayH" + isDark].BackgroundColor);
                HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderCyanGrayG" + isDark].BackgroundColor);
            }
            else
            {
                HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderCyanH" + isDark].BackgroundColor);
                HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderCyanG" + isDark].BackgroundColor);
            }
        }

        private void AssignEntityTableHeaderColor()
        {
            // This cast holds because the caller called this method only after the item data
            // passed an entity-table type check.
            var itemData = (DataModelItemDataEntityTable)(Item.ItemData);
            var flowColors = FlowColors.Instance;
            var isDark = IdeForm.VisualColorSchemaType == VisualThemes.DarkMode ? "Dark" : string.Empty;

            // Each branch sets both colors and an icon, then returns. A Fact in light mode, for
            // example, reads "HeaderOrangeH" and "HeaderOrangeG".
            switch (itemData.EntityType)
            {
                case DataModelEntityType.Fact:
                    HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderOrangeH" + isDark].BackgroundColor);
                    HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderOrangeG" + isDark].BackgroundColor);
                    Image = IconManager.GetImage(Localization.Localizable.Images.DataModelFact);
                    return;
                case DataModelEntityType.Dimension:
                    HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderBlueH" + isDark].BackgroundColor);
                    HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderBlueG" + isDark].BackgroundColor);

                    // Dimensions share the blue header but differ in icon: date, time, and then a
                    // generic dimension icon for every other DimensionType.
                    if (itemData.DimensionType == DimensionType.Date)
                    {
                        Image = IconManager.GetImage(Localization.Localizable.Images.DataModelDateDimension);
                        return;
                    }

                    if (itemData.DimensionType == DimensionType.Time)
                    {
                        Image = IconManager.GetImage(Localization.Localizable.Images.DataModelTimeDimension);
                        return;
                    }

                    Image = IconManager.GetImage(Localization.Localizable.Images.DataModelDimension);
                    return;
                case DataModelEntityType.Aggregate:
                    HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderYellowGoldenH" + isDark].BackgroundColor);
                    HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderYellowGoldenG" + isDark].BackgroundColor);
                    Image = IconManager.GetImage(Localization.Localizable.Images.DataModelAggregate);
                    return;
                case DataModelEntityType.Master:
                    HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderRedH" + isDark].BackgroundColor);
                    HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderRedG" + isDark].BackgroundColor);
                    Image = IconManager.GetImage(Localization.Localizable.Images.DataModelMaster);
                    return;
                case DataModelEntityType.Transaction:
                    HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderPurpleH" + isDark].BackgroundColor);
                    HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderPurpleG" + isDark].BackgroundColor);
                    Image = IconManager.GetImage(Localization.Localizable.Images.DataModelTransaction);
                    return;
                case DataModelEntityType.General:
                    HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderCyanH" + isDark].BackgroundColor);
                    HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderCyanG" + isDark].BackgroundColor);
                    Image = IconManager.GetImage(Localization.Localizable.Images.DataModelGeneral);
                    return;
                // Shares the orange header with Fact, and the icon with Transaction.
                case DataModelEntityType.Transformation:
                    HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderOrangeH" + isDark].BackgroundColor);
                    HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderOrangeG" + isDark].BackgroundColor);
                    Image = IconManager.GetImage(Localization.Localizable.Images.DataModelTransaction);
                    return;
                case DataModelEntityType.StageEntity:
                    HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderDarkGreenH" + isDark].BackgroundColor);
                    HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderDarkGreenG" + isDark].BackgroundColor);
                    Image = IconManager.GetImage(Localization.Localizable.Images.CacheStatus16);
                    return;
                case DataModelEntityType.StageDimension:
                    HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderDarkGrayH" + isDark].BackgroundColor);
                    HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderDarkGrayG" + isDark].BackgroundColor);
                    Image = IconManager.GetImage(Localization.Localizable.Images.DataModelTimeDimension);
                    return;
                case DataModelEntityType.MasterJoin:
                    HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderRoyalBlueH" + isDark].BackgroundColor);
                    HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderRoyalBlueG" + isDark].BackgroundColor);
                    Image = IconManager.GetImage(Localization.Localizable.Images.Join);
                    return;
                // Intrinsic and NonIntrinsic differ only in header color (green and yellow) and
                // share the general icon.
                case DataModelEntityType.Intrinsic:
                    HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderGreenH" + isDark].BackgroundColor);
                    HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderGreenG" + isDark].BackgroundColor);
                    Image = IconManager.GetImage(Localization.Localizable.Images.DataModelGeneral);
                    return;
                case DataModelEntityType.NonIntrinsic:
                    HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderYellowH" + isDark].BackgroundColor);
                    HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderYellowG" + isDark].BackgroundColor);
                    Image = IconManager.GetImage(Localization.Localizable.Images.DataModelGeneral);
                    return;
                // Entity types without their own case use the SetTransformation header keys and
                // the general icon.
                default:
                    HeaderColorWin = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderSetTransformationH" + isDark].BackgroundColor);
                    HeaderGradientColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderSetTransformationG" + isDark].BackgroundColor);
                    Image = IconManager.GetImage(Localization.Localizable.Images.DataModelGeneral);
                    return;
            }
        }
    }
}
