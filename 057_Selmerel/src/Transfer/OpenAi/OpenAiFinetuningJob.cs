/*
 * Holds a fine-tuning job's state and flattens it into the program's generic data objects.
 * BuildMeta declares the schema: the top-level job fields plus four referenced child schemas named
 * TrainingMetrics, ErrorInfo, ValidationResults and TrainingFiles. BuildOutput fills a data object
 * against such a schema and adds a child object only for nested parts that are non-null. The
 * element and child names used in BuildOutput must match those registered in BuildMeta, so a meta
 * built by BuildMeta is the expected input. Model and Status default to empty strings rather than
 * null.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Selmerel.Core;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels.FineTuneResponseModels;

namespace Selmerel.Transfer.OpenAi;

public class OpenAiFinetuningJob : IFinetuningJob
{
    public string Id { get; set; }

    [JsonPropertyName("fine_tuned_model")]
    public string FineTunedModel { get; set; }
    public string Model { get; set; } = string.Empty;

    public DateTime CreatedAt { get; set; }

    public DateTime? FinishedAt { get; set; }

    public TrainingMetrics TrainingMetrics { get; set; }

    public ErrorInfo Error { get; set; }

    public string Status { get; set; } = string.Empty;

    public ValidationResults ValidationResults { get; set; }

    public TrainingFiles TrainingFiles { get; set; }

    public decimal TrainingCost { get; set; }

    public CDataObject BuildOutput(IMetaObject meta)
    {
        var output = new CDataObject(meta);
        output.SetValue("Id", Id);
        output.SetValue("Model", Model);
        output.SetValue("Status", Status);
        output.SetValue("FineTunedModel", FineTunedModel);
        output.SetValue("CreatedAt", CreatedAt);
        // Nullable, so a job that has not finished writes a null FinishedAt.
        output.SetValue("FinishedAt", FinishedAt);

        if (TrainingMetrics != null)
        {
            // The lookup key must equal the child schema name registered in BuildMeta; the meta
            // passed in has to contain it.
            var trainingMetricsMeta = meta.Referenced["TrainingMetrics"];
            var trainingMetricsOutput = new CDataObject(trainingMetricsMeta);

            trainingMetricsOutput.SetValue("TrainingLoss", TrainingMetrics?.TrainingLoss);
            trainingMetricsOutput.SetValue("TrainingSequenceAccuracy", TrainingMetrics?.TrainingSequenceAccuracy);
            trainingMetricsOutput.SetValue("TrainingTokenAccuracy", TrainingMetrics?.TrainingTokenAccuracy);
            trainingMetricsOutput.SetValue("EpochCount", TrainingMetrics?.EpochCount);

            // Attaches the child under the child schema's own name, the same one used for the
            // lookup above.
            output.SetReferenced(trainingMetricsOutput, trainingMetricsMeta.Name);
        }

        if (Error != null)
        {
            var errorInfoMeta = meta.Referenced["ErrorInfo"];
            var errorInfoOutput = new CDataObject(errorInfoMeta);

            errorInfoOutput.SetValue("Code", Error?.Code);
            errorInfoOutput.SetValue("Message", Error?.Message);

            output.SetReferenced(errorInfoOutput, errorInfoMeta.Name);
        }

        if (ValidationResults != null)
        {
            var validationResultsMeta = meta.Referenced["ValidationResults"];
            var validationResultsOutput = new CDataObject(validationResultsMeta);

            // Each list is flattened into one string element with a newline delimiter, which
            // matches the String type BuildMeta declares; the lists start empty, so they are
            // non-null here.
            validationResultsOutput.SetValue("Warnings", ValidationResults?.Warnings.ToDelimitedString("\n"));
            validationResultsOutput.SetValue("Errors", ValidationResults?.Errors.ToDelimitedString("\n"));

            output.SetReferenced(validationResultsOutput, validationResultsMeta.Name);
        }

        if (TrainingFiles != null)
        {
            var trainingFileMeta = meta.Referenced["TrainingFiles"];
            var trainingFileOutput = new CDataObject(trainingFileMeta);

            trainingFileOutput.SetValue("TrainingFileId", TrainingFiles?.TrainingFileId);
            // A long file size goes into an element that BuildMeta declares as Integer.
            trainingFileOutput.SetValue("TrainingFileSize", TrainingFiles?.TrainingFileSize);

            output.SetReferenced(trainingFileOutput, trainingFileMeta.Name);
        }

        // Written after the child objects, which mirrors its position as the last element in
        // BuildMeta.
        output.SetValue("TrainingCost", TrainingCost);

        return output;
    }

    /// <summary>
    /// The name becomes the top-level schema name; BuildOutput then expects the four child schemas
    /// added below.
    /// </summary>
    public static MetaObject BuildMeta(string name)
    {
        var meta = new MetaObject(name);

        meta.AddElement("Id", DataType.String);
        meta.AddElement("Model", DataType.String);
        meta.AddElement("Status", DataType.String);
        meta.AddElement("FineTunedModel", DataType.String);
        meta.AddElement("CreatedAt", DataType.Date);
        meta.AddElement("FinishedAt", DataType.Date);

        var trainingMetricsMeta = new MetaObject("TrainingMetrics");
        // Declared as Integer to match the int properties of TrainingMetrics that BuildOutput
        // copies in.
        trainingMetricsMeta.AddElement("TrainingLoss", DataType.Integer);
        trainingMetricsMeta.AddElement("TrainingSequenceAccuracy", DataType.Integer);
        trainingMetricsMeta.AddElement("TrainingTokenAccuracy", DataType.Integer);
        trainingMetricsMeta.AddElement("EpochCount", DataType.Integer);

        meta.Referenced.Add(trainingMetricsMeta);

        var errorInfoMeta = new MetaObject("ErrorInfo");

        errorInfoMeta.AddElement("Code", DataType.String);
        errorInfoMeta.AddElement("Message", DataType.String);

        meta.Referenced.Add(errorInfoMeta);

        var validationResultsMeta = new MetaObject("ValidationResults");

        validationResultsMeta.AddElement("Warnings", DataType.String);
        validationResultsMeta.AddElement("Errors", DataType.String);

        meta.Referenced.Add(validationResultsMeta);

        var trainingFilesMeta = new MetaObject("TrainingFiles");

        trainingFilesMeta.AddElement("TrainingFileId", DataType.String);
        trainingFilesMeta.AddElement("TrainingFileSize", DataType.Integer);

        meta.Referenced.Add(trainingFilesMeta);

        // Added after the referenced child schemas, so it follows them in the element order.
        meta.AddElement("TrainingCost", DataType.Decimal);

        return meta;
    }
}

/// <summary>
/// Whole-number training statistics; BuildOutput copies each field into the TrainingMetrics child
/// object.
/// </summary>
public class TrainingMetrics
{
    public int TrainingLoss { get; set; }
    public int TrainingSequenceAccuracy { get; set; }
    public int TrainingTokenAccuracy { get; set; }
    public int EpochCount { get; set; }
}

public class ValidationResults
{
    /// <summary>
    /// Starts empty, so joining the warnings and errors in BuildOutput needs no null check.
    /// </summary>
    public List<string> Warnings { get; set; } = [];
    public List<string> Errors { get; set; } = [];
}

public class TrainingFiles
{
    public string TrainingFileId { get; set; }
    public long TrainingFileSize { get; set; }
}
