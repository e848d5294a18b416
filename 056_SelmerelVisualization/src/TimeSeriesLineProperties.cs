/*
 * Time series line settings that expect four mapped fields, with the data at position 1 and lower
 * and upper bounds at 2 and 3.
 */
using Selmerel.Localization;

namespace Selmerel.Visualization
{
    public class TimeSeriesLineProperties : PlotPropertiesBase
    {
        public int DataIndex = 1;
        public int LowerBoundIndex = 2;
        public int UpperBoundIndex = 3;

        public TimeSeriesLineProperties()
        {
            Title = "TimeSeriesLine";
            plotType = PlotType.TimeSeriesLine;
        }

        public override bool SupportsInverted => false;

        public override int MinimumRequiredFields => 4;

        /// <summary>
        /// The count 4 is passed into the localized text so the message states the same number as
        /// MinimumRequiredFields.
        /// </summary>
        public override string MinimumRequiredFieldsMessage => string.Format(
            Localizable.Messages.VisualizationNeedToMapAtleastP0Fields.Text, 4);
    }
}
