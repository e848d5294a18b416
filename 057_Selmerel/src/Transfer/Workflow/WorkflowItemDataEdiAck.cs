/*
 * Defines the built-in workflow item that produces an EDI acknowledgement for an input file, its
 * inbound and outbound mapping shapes, and a TypeConverter between strings and FilePath. Verify
 * checks that the output path, input path, transaction set and partner file are given, then loads
 * the partner file and its dialect provider to confirm that the transaction set is one of the
 * acknowledgement sets for the partner's version. Inbound mapping sets paths and strings by
 * element name, CreateTaskProcessor hands the item to an EdiAckProcessor, and CreateOutput copies
 * counts and status from EdiAckMonitoringInfo together with the acknowledgement path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("RunEdiAck")]
public class WorkflowItemDataEdiAck : WorkflowItemDataBuiltIn, IFlowItemDataEdiAck
{
    /// <summary>
    /// Element names accepted by ApplyInboundMapValues; they match the six property names of
    /// WorkflowItemDataEdiAckInbound.
    /// </summary>
    private const string STR_Partner = "Partner";
    private const string STR_InputFile = "InputFile";
    private const string STR_AcknowledgementTransactionSet = "AcknowledgementTransactionSet";
    private const string STR_InterchangeControlNumber = "InterchangeControlNumber";
    private const string STR_UsageIndicator = "UsageIndicator";
    private const string STR_AcknowledgementFilePath = "AcknowledgementFilePath";

    public WorkflowItemDataEdiAck()
    {
        InboundType = typeof(WorkflowItemDataEdiAckInbound);
        OutboundType = typeof(WorkflowItemDataEdiAckOutbound);
        // Verify reads UncPath and mapping calls SetPath on these three properties, so they start
        // as empty FilePath objects instead of null.
        AcknowledgementFilePath = new FilePath();
        InputFile = new FilePath();
        Partner = new FilePath();
    }

    /// <summary>
    /// Adds the item's three paths to those reported by the base class.
    /// </summary>
    public override IEnumerable<FilePath> FilePaths =>
        base.FilePaths.Concat(new[]
        {
            InputFile,
            Partner,
            AcknowledgementFilePath
        });

    [TypeConverter(typeof(FilePathConverter))]
    
    public FilePath Partner { get; set; }

    [TypeConverter(typeof(FilePathConverter))]
    
    public FilePath InputFile { get; set; }

    
    public string AcknowledgementTransactionSet { get; set; }

    
    public string InterchangeControlNumber { get; set; }

    
    public string UsageIndicator { get; set; }

    [TypeConverter(typeof(FilePathConverter))]
    
    public FilePath AcknowledgementFilePath { get; set; }

    public bool PrettyPrint { get; set; }
    public bool OmitBOM { get; set; }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        // Missing-field messages are collected together; only a missing partner path stops the
        // method, because the remaining check needs that file.
        if (String.IsNullOrWhiteSpace(AcknowledgementFilePath.UncPath))
        {
            verifier.AddMessage(name, Localizable.Messages.AcknowledgementOutputFilePathMustBeProvided.Text);
        }
        if (String.IsNullOrWhiteSpace(InputFile.UncPath))
        {
            verifier.AddMessage(name, Localizable.Messages.InputFilePathMustBeProvided.Text);
        }

        if (string.IsNullOrWhiteSpace(AcknowledgementTransactionSet))
        {
            verifier.AddMessage(name, Localizable.Messages.AcknowledgementTransactionSetMustBeProvided.Text);
        }

        if (string.IsNullOrWhiteSpace(Partner.UncPath))
        {
            verifier.AddMessage(name, Localizable.Messages.EDIPartnerFilePathMustBeProvided.Text);
            return;
        }

        // Load or lookup failures become a verification message naming the partner path, so this
        // block does not throw out of Verify.
        try
        {
            // Load the partner
            var partner = EdiPartner.Load(Partner.UncPath);

            // Get the dialect provider
            var dialectProvider = EdiDialectProvider.Create(partner.EdiDialectType.ToString());

            // Passes when any acknowledgement transaction set for the partner's dialect version
            // has an id equal to AcknowledgementTransactionSet, compared with case-sensitive
            // ordinal equality.
            if (!dialectProvider
                .GetAcknowledgementTransactionSets(partner.DialectSetting.Version)
                .Any(ts => ts.TransactionSetId == AcknowledgementTransactionSet))
            {
                verifier.AddMessage(name, string.Format(Localizable.Messages.AcknowledgementTransactionSetP0IsNotValidForVersionP1.Text, AcknowledgementTransactionSet, partner.DialectSetting.Version));
            }
        }
        catch (Exception ex)
        {
            verifier.AddMessage(name, string.Format(Localizable.Messages.ErrorLoadingPartnerFileP0_P1.Text, Partner.UncPath, ex.Message));
        }
    }

    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
    {
        return new EdiAckProcessor(context, this);
    }

    public override object CreateOutput(ITaskMonitoringInfo info)
    {
        return new WorkflowItemDataEdiAckOutbound(this, info);
    }

    public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> inboundMappedValues,
        IFlowRuntimeContext context = null)
    {
        foreach (var entry in inboundMappedValues.Keys)
        {
            var mappedValuePath = inboundMappedValues[entry];
            // Each entry is dispatched by its meta element name; an unknown name throws
            // TransferException, so entries after it are not applied. The (string) casts let null
            // through but throw InvalidCastException for any other type, and PrettyPrint and
            // OmitBOM are never set here.
            switch (entry.MetaElement.Name)
            {
                case STR_Partner:
                    Partner.SetPath((string)mappedValuePath, true);
                    break;
                case STR_InputFile:
                    InputFile.SetPath((string)mappedValuePath, true);
                    break;
                case STR_AcknowledgementTransactionSet:
                    AcknowledgementTransactionSet = (string)mappedValuePath;
                    break;
                case STR_AcknowledgementFilePath:
                    AcknowledgementFilePath.SetPath((string)mappedValuePath, true);
                    break;
                case STR_InterchangeControlNumber:
                    InterchangeControlNumber = (string)mappedValuePath;
                    break;
                case STR_UsageIndicator:
                    UsageIndicator = (string)mappedValuePath;
                    break;
                default:
                    throw new TransferException(
                        string.Format(Localizable.Messages.InvalidMappedPathP0.Text, entry), Name);
            }
        }
    }
}

public class WorkflowItemDataEdiAckInbound
{
    public string Partner { get; set; }
    public string InputFile { get; set; }
    public string AcknowledgementFilePath { get; set; }
    public string AcknowledgementTransactionSet { get; set; }
    public string InterchangeControlNumber { get; set; }
    public string UsageIndicator { get; set; }
}

public class WorkflowItemDataEdiAckOutbound : WorkflowOutboundBase
{
    /// <summary>
    /// Set only when the monitoring info is EdiAckMonitoringInfo; otherwise it stays null.
    /// </summary>
    private readonly EdiAckMonitoringInfo Info;

    public WorkflowItemDataEdiAckOutbound()
    {
    }

    public WorkflowItemDataEdiAckOutbound(WorkflowItemDataEdiAck ack, ITaskMonitoringInfo monitoringInfo) : base(
        monitoringInfo)
    {
        // Without EdiAckMonitoringInfo the outbound object keeps its defaults: zero counts, null
        // paths and FileRejected false.
        if (monitoringInfo == null)
        {
            return;
        }

        if (monitoringInfo is not EdiAckMonitoringInfo)
        {
            return;
        }

        Info = (EdiAckMonitoringInfo)monitoringInfo;
        TotalFunctionalGroups = Info.TotalFunctionalGroups;
        FunctionalGroupsAccepted = Info.FunctionalGroupsAccepted;
        FunctionalGroupsRejected = Info.FunctionalGroupsRejected;
        TotalTransactionSets = Info.TotalTransactionSets;
        TransactionSetsAccepted = Info.TransactionSetsAccepted;
        TransactionSetsRejected = Info.TransactionSetsRejected;
        // Both path outputs carry the same UNC path of the item's acknowledgement file.
        AcknowledgementFilePath = ack.AcknowledgementFilePath.UncPath;
        // True only when the task status is Completed; any other status, including an error, gives
        // false.
        CompletedSuccessfully = Info.Status == JobStatus.Completed;
        FunctionalAcknowledgementFilePath = ack.AcknowledgementFilePath.UncPath;
        FileRejected = Info.FileRejected;
    }

    public string AcknowledgementFilePath { get; set; }
    public string FunctionalAcknowledgementFilePath { get; set; }

    public int TotalFunctionalGroups { get; set; }
    public int FunctionalGroupsAccepted { get; set; }
    public int FunctionalGroupsRejected { get; set; }
    public int TotalTransactionSets { get; set; }
    public int TransactionSetsRejected { get; set; }
    public int TransactionSetsAccepted { get; set; }
    public bool FileRejected { get; set; }
}

/// <summary>
/// Lets a FilePath property be edited or stored as text: a string becomes new FilePath(path, true),
/// and conversion to string returns the FilePath's Path value.
/// </summary>
public class FilePathConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(string))
        {
            return true;
        }

        return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
        if (value is string path)
        {
            return new FilePath(path, true);
        }

        return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value,
        Type destinationType)
    {
        // Returns Path rather than UncPath; a null value falls through to the base converter.
        if (destinationType == typeof(string) && value != null)
        {
            return ((FilePath)value).Path;
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}
