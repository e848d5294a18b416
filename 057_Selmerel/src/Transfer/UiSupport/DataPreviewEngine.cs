/*
 * Supplies the caption and preview row limit for record previews, built on the shared view engine.
 * Constructing it from a transfer setting restores the saved view type and falls back to Source.
 * The base setter then writes that type back into the setting. The protected constructor skips
 * both steps for subclasses that have no setting. GetData returns null here, and visualization is
 * not supported.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using System.Globalization;

namespace Selmerel.Transfer.UiSupport;

public class DataPreviewEngine : DataViewEngineBase
{
    protected int PreviewReferencedIndex = -1;
    public PreviewColumnOptions PreviewColumnOptions;
    /// <summary>
    /// Read from the client once, when the engine is built, so later client changes do not reach an
    /// existing engine.
    /// </summary>
    public int MaxDisplayTextLength { get; set; } = JaldaLinContext.Client.MaxPreviewCellDisplayTextLength;

    public DataPreviewEngine(TransferSetting setting) : base(setting)
    {
        if (CurrentViewType == DataViewType.Unknown)
        {
            CurrentViewType = DataViewType.Source;
        }
    }

    protected DataPreviewEngine()
    {
    }

    protected override string CustomPropertyName => "CurrentPreviewType";

    public override string Caption
    {
        get
        {
            var text = CurrentViewType.GetDescription();

            text += string.Format(CultureInfo.CurrentCulture, Messages.TotalP0Records_P1RecordsWithErrors_DurationP2.Text, TotalRecords.ToString("###,###,###,###"),
                RecordsWithErrors.ToString("###,###,###,###"), Duration);

            return text;
        }
    }

    public string CurrentField { get; set; }
    protected int TotalRecords { get; set; }
    public int RecordsWithErrors { get; set; }

    protected override string GetVisualizeData() => throw new NotSupportedException();

    public virtual int PreviewRecordCount
    {
        get
        {
            // Starts at 50, and a stored value that parses wins: "200" gives 200, while an empty
            // value or text like "abc" gives 50. The reset below is needed because a failed
            // TryParse leaves value at 0.
            var value = 50;
            var tagStringValue = GetDefault("PreviewCountTag");
            if (!string.IsNullOrEmpty(tagStringValue) && !int.TryParse(tagStringValue, out value))
            {
                value = 50;
            }

            return value;
        }
    }

    protected override AObject GetData()
    {
        return null;
    }

    private static string GetDefault(string tag)
    {
        if (string.IsNullOrEmpty(tag))
        {
            return string.Empty;
        }

        return JaldaLinContext.Client.UserContext.Retrieve(tag);
    }
}
