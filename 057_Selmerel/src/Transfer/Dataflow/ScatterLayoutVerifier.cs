/*
 * Verifies and repairs the field choices of a scatter plot: the X and Y axes, plus optional
 * category and circle-size fields. Verify first demands distinct axes, then numeric axes, a string
 * category and a numeric size, and stops at the first clash between roles. LayoutChanged runs the
 * same name-then-index repair for each role: X and Y always, category or size only while that
 * option is on, so disabled roles keep what they held.
 */
using System.Runtime.CompilerServices;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public class ScatterLayoutVerifier : LayoutVerifierBase
{
    public ScatterLayoutVerifier(RecordLayout layout, PlotPropertiesBase plotProperties)
        : base(layout, plotProperties)
    {
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        // All four indexes are read up front, even when categories or size are off; the category
        // and size indexes are only compared when their option is set.
        int xAxisIndex = ((ScatterProperties)PlotProperties).XAxisIndex;
        int yAxisIndex = ((ScatterProperties)PlotProperties).YAxisIndex;
        int categoryIndex = ((ScatterProperties)PlotProperties).CategoryIndex;
        int circleSizeIndex = ((ScatterProperties)PlotProperties).CircleSizeIndex;

        // Identical axes give one warning and skip every other check, including the type checks.
        if (xAxisIndex == yAxisIndex)
        {
            // The role labels are passed as format arguments, so the message names the two
            // clashing roles.
            verifier.AddMessage(name, string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "X-Axis", "Y-Axis"), MessageType.Warning);
        }
        else
        {
            var dataType = Layout.Fields[xAxisIndex].DataType;
            if (!dataType.Equals(DataType.Integer) && !dataType.Equals(DataType.ByteArray))
            {
                var fieldName = Layout.Fields[xAxisIndex].Name;
                verifier.AddMessage(name, string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, fieldName), MessageType.Warning);
            }

            dataType = Layout.Fields[yAxisIndex].DataType;
            if (!dataType.Equals(DataType.Integer) && !dataType.Equals(DataType.ByteArray))
            {
                var fieldName = Layout.Fields[yAxisIndex].Name;
                verifier.AddMessage(name, string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, fieldName), MessageType.Warning);
            }

            // A category clash returns at once, so a size clash or a size type problem is not
            // reported in the same run.
            if (((ScatterProperties)PlotProperties).IncludeCategories)
            {
                if (categoryIndex == xAxisIndex)
                {
                    verifier.AddMessage(name, string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "X-Axis", "Category"), MessageType.Warning);
                    return;
                }

                if (categoryIndex == yAxisIndex)
                {
                    verifier.AddMessage(name, string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "Y-Axis", "Category"), MessageType.Warning);
                    return;
                }

                dataType = Layout.Fields[categoryIndex].DataType;
                // Categories must be strings. Any other type, including Integer and ByteArray,
                // adds the numeric-data warning.
                if (!dataType.Equals(DataType.String))
                {
                    var fieldName = Layout.Fields[categoryIndex].Name;
                    verifier.AddMessage(name, string.Format(Localizable.Messages.AnalyticsNumericData.Text, fieldName), MessageType.Warning);
                }
            }

            if (((ScatterProperties)PlotProperties).IncludeSize)
            {
                if (circleSizeIndex == xAxisIndex)
                {
                    verifier.AddMessage(name, string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "X-Axis", "Size"), MessageType.Warning);
                    return;
                }

                if (circleSizeIndex == yAxisIndex)
                {
                    verifier.AddMessage(name, string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "Y-Axis", "Size"), MessageType.Warning);
                    return;
                }

                // The size-versus-category clash only counts when categories are enabled; with
                // them off, size may share the stored category index.
                if (((ScatterProperties)PlotProperties).IncludeCategories && categoryIndex == circleSizeIndex)
                {
                    verifier.AddMessage(name, string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "Size", "Category"), MessageType.Warning);
                    return;
                }

                // Example: X 0, Y 1 and size 2, where field 2 is a string, gives one non-numeric
                // warning naming field 2.
                dataType = Layout.Fields[circleSizeIndex].DataType;
                if (!dataType.Equals(DataType.Integer) && !dataType.Equals(DataType.ByteArray))
                {
                    var fieldName = Layout.Fields[circleSizeIndex].Name;
                    verifier.AddMessage(name, string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, fieldName), MessageType.Warning);
                }
            }
        }
    }

    /// <summary>
    /// Each role follows the DataFieldLayoutVerifier pattern: a stored name is looked up again,
    /// otherwise an out-of-range index falls back to 0 and the name is cleared.
    /// </summary>
    public override void LayoutChanged()
    {
        string currentField = ((ScatterProperties)PlotProperties).XAxisFieldName;

        if (!string.IsNullOrEmpty(currentField))
        {
            // Example: X is named Price, and Price moved from position 1 to 3, so index 3 and name
            // Price are stored. If Price is gone, index 0 and the first field's name are stored.
            var result = GetFieldNameAndIndex(currentField);
            ((ScatterProperties)PlotProperties).XAxisIndex = result.index;
            ((ScatterProperties)PlotProperties).XAxisFieldName = result.name;
        }
        else
        {
            int xAxisIndex = ((ScatterProperties)PlotProperties).XAxisIndex;

            // Without a name, an index that is still in range is kept, even if a different field
            // now sits at that position.
            if (xAxisIndex >= Layout.Fields.Count)
            {
                ((ScatterProperties)PlotProperties).XAxisIndex = 0;
                ((ScatterProperties)PlotProperties).XAxisFieldName = string.Empty;
            }
        }

        // The Y axis is repaired on its own, so both axes can end up at index 0 and trigger the
        // same-axis warning in Verify.
        currentField = ((ScatterProperties)PlotProperties).YAxisFieldName;

        if (!string.IsNullOrEmpty(currentField))
        {
            var result = GetFieldNameAndIndex(currentField);
            ((ScatterProperties)PlotProperties).YAxisIndex = result.index;
            ((ScatterProperties)PlotProperties).YAxisFieldName = result.name;
        }
        else
        {
            int yAxisIndex = ((ScatterProperties)PlotProperties).YAxisIndex;

            if (yAxisIndex >= Layout.Fields.Count)
            {
                ((ScatterProperties)PlotProperties).YAxisIndex = 0;
                ((ScatterProperties)PlotProperties).YAxisFieldName = string.Empty;
            }
        }

        // Category and size are only repaired while their option is enabled.
        if (((ScatterProperties)PlotProperties).IncludeCategories)
        {
            currentField = ((ScatterProperties)PlotProperties).CategoryFieldName;

            if (!string.IsNullOrEmpty(currentField))
            {
                var result = GetFieldNameAndIndex(currentField);
                ((ScatterProperties)PlotProperties).CategoryIndex = result.index;
                ((ScatterProperties)PlotProperties).CategoryFieldName = result.name;
            }
            else
            {
                int categoryIndex = ((ScatterProperties)PlotProperties).CategoryIndex;

                if (categoryIndex >= Layout.Fields.Count)
                {
                    ((ScatterProperties)PlotProperties).CategoryIndex = 0;
                    ((ScatterProperties)PlotProperties).CategoryFieldName = string.Empty;
                }
            }
        }

        if (((ScatterProperties)PlotProperties).IncludeSize)
        {
            currentField = ((ScatterProperties)PlotProperties).CircleSizeFieldName;

            if (!string.IsNullOrEmpty(currentField))
            {
                var result = GetFieldNameAndIndex(currentField);
                ((ScatterProperties)PlotProperties).CircleSizeIndex = result.index;
                ((ScatterProperties)PlotProperties).CircleSizeFieldName = result.name;
            }
            else
            {
                int circleSizeIndex = ((ScatterProperties)PlotProperties).CircleSizeIndex;

                if (circleSizeIndex >= Layout.Fields.Count)
                {
                    ((ScatterProperties)PlotProperties).CircleSizeIndex = 0;
                    ((ScatterProperties)PlotProperties).CircleSizeFieldName = string.Empty;
                }
            }
        }
    }
}
