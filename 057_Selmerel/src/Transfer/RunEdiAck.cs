/*
 * Builds the record meta for EDI acknowledgement steps. Partner, input file, acknowledgement file
 * path and acknowledgement transaction set are inputs defaulted from the step's settings, and the
 * interchange control number is an input with no default. The read-only outputs hold the
 * functional acknowledgement path, integer counts of functional groups and transaction sets, a
 * boolean rejection flag, and Success with ErrorMessage. The step's processor is expected to fill
 * these outputs.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    internal static class RunEdiAck
    {

        public const string STR_Partner = "Partner";           
        public const string STR_InputFile = "InputFile";       
        public const string STR_AcknowledgementFilePath = "AcknowledgementFilePath";
        public const string STR_AcknowledgementTransactionSet = "AcknowledgementTransactionSet";  
        public const string STR_InterchangeControlNumber = "InterchangeControlNumber";
        public const string STR_UsageIndicator = "UsageIndicator";


        public const string STR_FunctionalAcknowledgementFilePath = "FunctionalAcknowledgementFilePath ";

        public const string STR_TotalFunctionalGroups = "TotalFunctionalGroups ";
        public const string STR_FunctionalGroupsAccepted = "FunctionalGroupsAccepted ";
        public const string STR_FunctionalGroupsRejected = "FunctionalGroupsRejected ";
        public const string STR_TotalTransactionSets = "TotalTransactionSets ";
        public const string STR_TransactionSetsRejected = "TransactionSetsRejected";
        public const string STR_TransactionSetsAccepted = "TransactionSetsAccepted";

        public const string STR_FileRejected = "FileRejected";

        public static MetaObject BuildMeta(this IFlowItemDataEdiAck data)
        {
            var retVal = new MetaObject()
            {
                Name = data.Name
            };

            retVal.AddElementWithDefault(STR_Partner, data.Partner.UncPath);
            retVal.AddElementWithDefault(STR_InputFile, data.InputFile.UncPath);
            retVal.AddElementWithDefault(STR_AcknowledgementFilePath, data.AcknowledgementFilePath.UncPath);
            retVal.AddElementWithDefault(STR_AcknowledgementTransactionSet, data.AcknowledgementTransactionSet);
            // Unlike the inputs above, this one is added with only a type, so the step's
            // InterchangeControlNumber setting does not become its default here.
            retVal.AddElement(STR_InterchangeControlNumber, DataType.String);

            // These outputs are marked read-only in the meta and get no default; this class gives
            // them no values.
            retVal.AddReadOnlyElement(STR_FunctionalAcknowledgementFilePath, DataType.String);
            retVal.AddReadOnlyElement(STR_TotalFunctionalGroups, DataType.Integer);
            retVal.AddReadOnlyElement(STR_FunctionalGroupsAccepted, DataType.Integer);
            retVal.AddReadOnlyElement(STR_FunctionalGroupsRejected, DataType.Integer);
            retVal.AddReadOnlyElement(STR_TotalTransactionSets, DataType.Integer);
            retVal.AddReadOnlyElement(STR_TransactionSetsAccepted, DataType.Integer);
            retVal.AddReadOnlyElement(STR_TransactionSetsRejected, DataType.Integer);
            retVal.AddReadOnlyElement(STR_FileRejected, DataType.Boolean);

            retVal.AddReadOnlyElement("Success", DataType.Boolean);
            retVal.AddReadOnlyElement("ErrorMessage", DataType.String);

            return retVal;
        }
    }
}
