/*
 * Displays the attributes of one COBOL meta item in a WPF panel. Assigning CobolMetaBase stores
 * the item and calls RefreshView, which rebuilds the panel's children from scratch. The top group
 * is always added back. The conversion panel is added only for a CobolMetaElement, and the
 * redefine panel only when the item is a redefiner. The occurs and depending-on labels show only
 * for a CobolMetaObject. LocalizeStrings fills in the static captions.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer.Cobol;

namespace Selmerel.Controls;

public partial class CobolUserAttributesControlWPF : BaseUserControlWPF
{
    private Selmerel.Transfer.Cobol.CobolMetaBase _CobolMetaBase;

    public CobolUserAttributesControlWPF()
    {
        InitializeComponent();
    }

    public CobolMetaBase CobolMetaBase
    {
        get => _CobolMetaBase;
        // Assigning null stores it, but RefreshView then returns at once, so the panel keeps
        // showing the previous item.
        set
        {
            _CobolMetaBase = value;
            RefreshView();
        }
    }

    private void RefreshView()
    {
        if (CobolMetaBase == null)
        {
            return;
        }

        labelPath.Content = CobolMetaBase.UserAttributes.PathStr;
        // Clearing and re-adding sets the order: top group, then conversion, then redefine. Panels
        // added for a previous item do not linger when the new item does not need them.
        cobolUserPanel.Children.Clear();
        cobolUserPanel.Children.Add(groupBoxTop);
        groupBoxTop.Visibility = Visibility.Visible;

        if (CobolMetaBase is CobolMetaElement)
        {
            cobolUserPanel.Children.Add(panelConversion);
            cobolTypeConversion.CobolMetaElement = CobolMetaBase as CobolMetaElement;
            cobolTypeConversion.Visibility = Visibility.Visible;
        }

        if (CobolMetaBase.IsRedefiner)
        {
            cobolUserPanel.Children.Add(panelRedefine);
            cobolRedefine.Visibility = Visibility.Visible;
            cobolRedefine.Attributes = CobolMetaBase.UserAttributes;
        }

        labelOccurs.Visibility = labelOccursValue.Visibility = labelTimes.Visibility =
            labelDependingOn.Visibility = labelDependingOnFieldValue.Visibility = Visibility.Collapsed;

        // This is null when the item is not a CobolMetaObject, and that hides the occurs and
        // depending-on labels below.
        var metaObject = CobolMetaBase as CobolMetaObject;

        labelOccurs.Visibility = labelOccursValue.Visibility = labelTimes.Visibility =
            metaObject != null
                ? Visibility.Visible
                : Visibility.Collapsed;

        labelDependingOn.Visibility = labelDependingOnFieldValue.Visibility =
            metaObject != null
                ? Visibility.Visible
                : Visibility.Collapsed;

        // A count of zero or less shows as "1". For example, Occurs 0 shows "1" and Occurs 5 shows
        // "5".
        labelOccursValue.Content = metaObject != null && metaObject.Occurs > 0
            ? metaObject.Occurs.ToString()
            : "1";

        // A missing or empty depending-on name shows as an empty label rather than a caption.
        labelDependingOnFieldValue.Content = metaObject == null || string.IsNullOrEmpty(metaObject.OccursDependingOnName)
            ? string.Empty
            : metaObject.OccursDependingOnName;

        // Length and start position are shown for every kind of item, not just for meta objects.
        labelLength.Content = CobolMetaBase.Length.ToString();
        labelStartPosition.Content = CobolMetaBase.StartPosition.ToString();
    }

    protected override void LocalizeStrings()
    {
        // RefreshView also writes to labelPath, labelLength, labelStartPosition, labelOccursValue
        // and labelDependingOnFieldValue. Whichever of the two methods runs last decides what
        // those labels show.
        base.LocalizeStrings();

        groupBoxTop.Header = Localizable.Controls.CobolUserAttributesControl_groupBoxTop_Text;
        labelPath.Content = Localizable.Controls.CobolUserAttributesControl_labelPath_Text;
        label7.Content = Localizable.Controls.CobolUserAttributesControl_label7_Text;
        label1.Content = Localizable.Controls.CobolUserAttributesControl_label1_Text;
        labelLength.Content = Localizable.Controls.CobolUserAttributesControl_labelLength_Text;
        label10.Content = Localizable.Controls.CobolUserAttributesControl_label10_Text;
        labelStartPosition.Content = Localizable.Controls.CobolUserAttributesControl_labelStartPosition_Text;
        label5.Content = Localizable.Controls.CobolUserAttributesControl_label5_Text;
        labelTimes.Content = Localizable.Controls.CobolUserAttributesControl_labelTimes_Text;
        labelDependingOnFieldValue.Content = Localizable.Controls.CobolUserAttributesControl_labelDependingOnFieldValue_Text;
        labelDependingOn.Content = Localizable.Controls.CobolUserAttributesControl_labelDependingOn_Text;
        labelOccursValue.Content = Localizable.Controls.CobolUserAttributesControl_labelOccursValue_Text;
        labelOccurs.Content = Localizable.Controls.CobolUserAttributesControl_labelOccurs_Text;
    }
}
