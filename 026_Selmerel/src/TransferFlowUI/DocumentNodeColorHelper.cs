/*
 * Works out the two colors of a flow item's header: a main color and a gradient color. Both are
 * looked up by key in FlowColors.DiagramSkin.Headers. A key is a base name, then "H" for the
 * header or "G" for the gradient, then the darkColor suffix the caller passes. Source,
 * set-transformation, analytics and testing items are further split by the type of their ItemData
 * or by their template name. GetSkipColor returns a separate gray pair and picks its keys from the
 * IDE's theme through IsDark, not from a caller's suffix.
 */
using System.Windows.Media;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE.WPF;
using Selmerel.Transfer;
using Selmerel.TransferControls;


namespace Selmerel.TransferFlowUI;

public class DocumentNodeColorHelper
{
    /// <summary>
    /// Only GetSkipColor reads this; GetColors relies on the darkColor suffix its caller supplies.
    /// </summary>
    public static bool IsDark => IdeForm.VisualColorSchemaType == IDE.VisualThemes.DarkMode;
    /// <summary>
    /// Returns (header, gradient). For example, a Destination item with darkColor "Dark" looks up
    /// "HeaderDestinationHDark" and "HeaderDestinationGDark".
    /// </summary>
    public static (Color, Color) GetColors(FlowDocumentItemAction _Item, string darkColor)
    {
       

        Color color;
        Color colorGradient;
        switch (_Item.TemplateType)
        {
            case FlowActionTemplateType.Source:
                // Source passes fully suffixed keys, and GetSourceColor uses them exactly as
                // given.
                color = GetSourceColor(_Item, "HeaderSourceH" + darkColor, "HeaderSingleTransformationH" + darkColor);
                colorGradient = GetSourceGradientColor(_Item,"HeaderSourceG" + darkColor, "HeaderSingleTransformationG"+ darkColor);
                break;
            case FlowActionTemplateType.WorkflowAction:
                color = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderWorkflowActionH"+ darkColor].BackgroundColor);
                colorGradient = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderWorkflowActionG" + darkColor].BackgroundColor);
                break;
            case FlowActionTemplateType.Destination:
                color = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderDestinationH" + darkColor].BackgroundColor);
                colorGradient = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderDestinationG" + darkColor].BackgroundColor);
                break;
            case FlowActionTemplateType.SetTransformation:
                // The set-transformation helpers append darkColor themselves, so only the base
                // name, without suffix, is passed here.
                color = GetHeaderColorSetTransfromation(_Item, "HeaderSetTransformationH" , darkColor);
                colorGradient = GetHeaderGradientColorSetTransfromation(_Item, "HeaderSetTransformationG", darkColor);
                break;
            case FlowActionTemplateType.SingleTransformation:
                color = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderSingleTransformationH"+ darkColor].BackgroundColor);
                colorGradient = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderSingleTransformationG" + darkColor].BackgroundColor);
                break;
            case FlowActionTemplateType.Profile:
                color = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderProfileH" + darkColor].BackgroundColor);
                colorGradient = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderProfileG" + darkColor].BackgroundColor);
                break;
            case FlowActionTemplateType.Resource:
                color = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderResourceH" + darkColor].BackgroundColor);
                colorGradient = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderResourceG" + darkColor].BackgroundColor);
                break;
            // This type uses fixed colors that bypass the skin, so darkColor has no effect on it.
            case FlowActionTemplateType.PostgreSQLCopyToCSV:
                color = Color.FromArgb(255, 255, 242, 171);
                colorGradient = Colors.Black;
                break;
            // Analytics uses the same keys and REST/ApplyQueryParams overrides as
            // SetTransformation.
            case FlowActionTemplateType.Analytics:
                color = GetHeaderColorSetTransfromation(_Item, "HeaderSetTransformationH", darkColor);
                colorGradient = GetHeaderGradientColorSetTransfromation(_Item, "HeaderSetTransformationG", darkColor);
                break;
            // Testing and TestingResult share one case and use the analytics-testing keys, but
            // they still go through the same overrides.
            case FlowActionTemplateType.Testing:
            case FlowActionTemplateType.TestingResult:
                color = GetHeaderColorSetTransfromation(_Item, "HeaderAnalyticsTestingH", darkColor);
                colorGradient = GetHeaderGradientColorSetTransfromation(_Item, "HeaderAnalyticsTestingG", darkColor);
                break;
            case FlowActionTemplateType.Visualization:
                color = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderVisualizationH" + darkColor].BackgroundColor);
                colorGradient = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderVisualizationG" + darkColor].BackgroundColor);
                break;
            // Any template type not listed above, including ones added to the enum later, gets the
            // default header keys.
            default:
                color = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderDefaultH" + darkColor].BackgroundColor);
                colorGradient = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderDefaultG" + darkColor].BackgroundColor);
                break;
        }

        return (color, colorGradient);
        
    }

    /// <summary>
    /// Any ItemData other than a REST request, including null, takes the first key. For Source, a
    /// REST request takes the single-transformation key instead.
    /// </summary>
    private static Color GetSourceColor(FlowDocumentItemAction action, string HeaderColor, string SecondHeaderColor)
    {
        if (action.ItemData is not DataflowItemDataRestRequest)
        {
            return FlowColors.GetColor(FlowColors.DiagramSkin.Headers[HeaderColor].BackgroundColor);
        }

        return FlowColors.GetColor(FlowColors.DiagramSkin.Headers[SecondHeaderColor].BackgroundColor);
    }
    private static Color GetSourceGradientColor(FlowDocumentItemAction action,string GradientName, string SecondGradientColor)
    {
        if (action.ItemData is not DataflowItemDataRestRequest)
        {
            return FlowColors.GetColor(FlowColors.DiagramSkin.Headers[GradientName].BackgroundColor);
        }
        return FlowColors.GetColor(FlowColors.DiagramSkin.Headers[SecondGradientColor].BackgroundColor);
    }

    /// <summary>
    /// Checks run in order. An "ApplyQueryParams" template or a REST request gives the
    /// single-transformation header. A REST response gives the default header. Anything else gives
    /// HeaderColor plus darkColor. For example, an Analytics item whose ItemData is a REST
    /// response, with darkColor "", resolves to "HeaderDefaultH".
    /// </summary>
    private static Color GetHeaderColorSetTransfromation(FlowDocumentItemAction action, string HeaderColor, string darkColor)
    {
        if (action.ActionTemplateName == "ApplyQueryParams" || action.ItemData is DataflowItemDataRestRequest)
        {
            return GetColorAccordingToTheme("HeaderSingleTransformationH" + darkColor);
        }
        else if (action.ItemData is DataflowItemDataRestResponse)
        {
            return GetColorAccordingToTheme("HeaderDefaultH" + darkColor);
        }
        return FlowColors.GetColor(FlowColors.DiagramSkin.Headers[HeaderColor + darkColor].BackgroundColor);
    }

    /// <summary>
    /// Mirrors GetHeaderColorSetTransfromation with the same conditions, using "G" keys so the
    /// gradient always matches the header chosen there.
    /// </summary>
    private static Color GetHeaderGradientColorSetTransfromation(FlowDocumentItemAction action, string GradientName, string darkColor)
    {
        if (action.ActionTemplateName == "ApplyQueryParams" || action.ItemData is DataflowItemDataRestRequest)
        {
            return GetColorAccordingToTheme("HeaderSingleTransformationG" + darkColor);

        }
        else if (action.ItemData is DataflowItemDataRestResponse)
        {
            return GetColorAccordingToTheme("HeaderDefaultG" + darkColor);
        }
        return FlowColors.GetColor(FlowColors.DiagramSkin.Headers[GradientName+darkColor].BackgroundColor);
    }
    /// <summary>
    /// Does the same skin lookup as GetGraddientAccordingToTheme; the key passed in must already
    /// carry any theme suffix.
    /// </summary>
    private static Color GetColorAccordingToTheme(string ColorName)
    {
        return FlowColors.GetColor(FlowColors.DiagramSkin.Headers[ColorName].BackgroundColor);
    }
    private static Color GetGraddientAccordingToTheme(string ColorName)
    {
        return FlowColors.GetColor(FlowColors.DiagramSkin.Headers[ColorName].BackgroundColor);
    }
    /// <summary>
    /// Picks the "Dark"-suffixed gray keys when the IDE theme is dark mode and the unsuffixed ones
    /// otherwise, so callers need not supply a suffix.
    /// </summary>
    public static (Color, Color) GetSkipColor()
    {
        Color headerColor;
        Color headerColorGradient;
        if (IsDark)
        {
            headerColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderDarkGrayHDark"].BackgroundColor);
            headerColorGradient = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderDarkGrayGDark"].BackgroundColor);
        }
        else
        {
            headerColor = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderDarkGrayH"].BackgroundColor);
            headerColorGradient = FlowColors.GetColor(FlowColors.DiagramSkin.Headers["HeaderDarkGrayG"].BackgroundColor);
        }

        return (headerColor, headerColorGradient);
    }
}
