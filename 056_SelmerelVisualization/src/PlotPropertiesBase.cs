/*
 * Shared plot settings that the plot property classes derive from: public fields for title, index,
 * record and data set counts, min and max tracking and error state, plus virtual capability flags
 * that subclasses override to say whether a plot supports inversion, sorting, nulls, legends,
 * zoom, aggregation or scaling. The XmlInclude list names the derived types so the XML serializer
 * can write and read them through a base-typed reference. CheckMapping compares a mapped field
 * count against MinimumRequiredFields and returns the matching message, so subclasses change the
 * requirement by overriding those two members.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    [Serializable]
    [XmlInclude(typeof(ScatterWithLineProperties))]
    [XmlInclude(typeof(ScatterProperties))]
    [XmlInclude(typeof(PieProperties))]
    [XmlInclude(typeof(LineProperties))]
    [XmlInclude(typeof(HistogramProperties))]
    [XmlInclude(typeof(BoxProperties))]
    [XmlInclude(typeof(BarProperties))]
    [XmlInclude(typeof(FrequencyPolygonProperties))]
    [XmlInclude(typeof(SymmetryProperties))]
    [XmlInclude(typeof(SpikeProperties))]
    [XmlInclude(typeof(CategoricalPlotProperties))]
    [XmlInclude(typeof(NestedPieProperties))]
    [XmlInclude(typeof(RadarProperties))]
    [XmlInclude(typeof(TreeProperties))]
    [XmlInclude(typeof(SeasonalPlotProperties))]
    [XmlInclude(typeof(DecompositionPlotProperties))]
    [XmlInclude(typeof(AutocorrelationPlotProperties))]
    [XmlInclude(typeof(HeatMapProperties))]
    [XmlInclude(typeof(HeatMapWithSliderProperties))]
    [XmlInclude(typeof(TimeSeriesLineProperties))]
    [XmlInclude(typeof(StackedBarProperties))]
    [XmlInclude(typeof(ImageFileProperties))]
    [XmlInclude(typeof(StackedBarDataPrepProperties))]
    [XmlInclude(typeof(CustomStackBarProperties))]
    public class PlotPropertiesBase : ISupportsAxisLabels, ISupportsDataZoom, INeedsMinimumFields, ISupportsAggregate,
        ISupportsMappedDataType, ISupportsScaling
    {
        public bool DataPrep;
        public List<string> Dimensions = new List<string>();

        public int DataSetCount;

        public bool Error;
        public string ErrorMessage = string.Empty;
        public bool IsInverted;

        public bool IsLarge;
        public bool IsGraphForAnalytics;

        public bool IsGraphForAutoML;
        /// <summary>
        /// Max is seeded at the lowest double and Min at the highest, so any finite value is at
        /// least Max and at most Min.
        /// </summary>
        public double Max = double.MinValue;
        public double Min = double.MaxValue;

        public string Note = string.Empty;
        public int Index;

        public PlotType plotType;

        public int RecordCount;

        public string Subtitle = string.Empty;
        public string Title;

        public PlotPropertiesBase()
        {
        }

        public virtual string PngPath { get; set; } = string.Empty;

        /// <summary>
        /// Frequency is the default aggregate; TreeProperties and StackedBarProperties raise their
        /// minimum field count when it is set to anything else.
        /// </summary>
        public virtual AggregateType AggregateType { get; set; } = AggregateType.Frequency;

        public virtual bool SupportsInverted => true;

        public virtual bool CanAddMember => true;

        public virtual bool NeedsSorting => false;

        public virtual bool AllowsNull => false;

        public virtual bool SupportsLegends => false;

        public virtual bool IsDecisionTree { get; set; } = false;
        public virtual bool IsGLM { get; set; } = false;

        public virtual bool NeedsScriptProcessing => false;

        /// <summary>
        /// With the default minimum of 1, n = 1 passes and n = 0 fails; message is set whether or
        /// not the check passes.
        /// </summary>
        public bool CheckMapping(int n, out string message)
        {
            message = MinimumRequiredFieldsMessage;
            return n >= MinimumRequiredFields;
        }

        /// <summary>
        /// Defaults to false here; TreeProperties overrides it to report true.
        /// </summary>
        public virtual bool SupportsAggregateType { get; set; }

        public virtual bool SupportsMappedDataType { get; set; }

        public MappedDataType DataType { get; set; } = MappedDataType.Continuous;

        /// <summary>
        /// Zoom and zoom scaling default to on; plots that cannot zoom, such as radar and tree,
        /// override SupportsDataZoom with false.
        /// </summary>
        public virtual bool SupportsDataZoom { get; set; } = true;

        public bool EnableDataZoom { get; set; }

        public bool FilterZoom { get; set; }

        public virtual bool SupportsZoomScaling { get; set; } = true;

        public virtual bool ScaleAxes { get; set; } = false;

        public virtual bool HasXLabels { get; set; } = true;

        public virtual bool ShowXAxisLabel { get; set; } = true;

        public virtual bool HasYLabels { get; set; } = true;

        public virtual bool ShowYAxisLabel { get; set; } = true;

        public string XAxisLabel { get; set; } = string.Empty;
        public string YAxisLabel { get; set; } = string.Empty;

        public virtual int MinimumRequiredFields { get; set; } = 1;

        /// <summary>
        /// The initializer reads the localized text once, when the instance is constructed, not on
        /// each access.
        /// </summary>
        public virtual string MinimumRequiredFieldsMessage { get; set; } =
            Localizable.Messages.NoIncomingMapsDefined_YouMustDefineAtLeastOneIncomingMap.Text;

        public virtual bool SupportsScaling { get; set; }
    }
}
