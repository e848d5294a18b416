/*
 * Describes an AS2 send step in a workflow: it holds the EDI file, partner URL, AS2 identities and
 * certificate paths, checks them, and hands itself to an As2Processor to run. Values come from the
 * designer, from AS2Task's parameter round trip, or at run time from ApplyInboundMapValues, which
 * overwrites fields from a WorkflowItemDataAs2Inbound map. Two checks read the same fields. Verify
 * reports document errors through the verifier, while Validate returns a flag and reason built
 * from FieldsToValidate and a certificate check. Both use PartnerChosen, so the Partner rule is
 * the same in each.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.DataContracts;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow
{
    [FlowTemplateName("AS2Task")]
    public class WorkflowItemDataAs2 : WorkflowItemDataBuiltIn, IFlowItemDataAS2Task, IValidateAS2
    {
        [Parameterize(16)]
        public FilePath EDIFilePath { get; set; } = new();

        [Parameterize(18)]
        public string PartnerServerUrl { get; set; } = string.Empty;

        [Parameterize(20)]
        public string AS2From { get; set; } = string.Empty;

        [Parameterize(22)]
        public string AS2To { get; set; } = string.Empty;

        [Parameterize(24)]
        public FilePath PartnerCertificateFilePath { get; set; } = new();

        [Parameterize(26)]
        public FilePath SenderCertificateFilePath { get; set; } = new();

        /// <summary>
        /// Unlike the other strings this one has no initializer, so it starts as null; it feeds
        /// both FieldsToValidate and the CertificateInfo built in Validate.
        /// </summary>
        [Parameterize(28)]
        public string SenderCertificatePassword { get; set; }

        /// <summary>
        /// Partner, Partners and IsPartnerChosen carry no Parameterize attribute. Because
        /// IsPartnerChosen starts true, by default the Partner requirement depends only on how many
        /// entries Partners holds.
        /// </summary>
        public string Partner { get; set; } = string.Empty;
        public List<string> Partners { get; set; } = new();
        public bool IsPartnerChosen { get; set; } = true;
        public bool UserModified { get; set; }

        /// <summary>
        /// Built fresh on every read. The fixed fields always appear in this order, and Partner is
        /// appended last only while IsPartnerChosen is true and Partners has more than one entry.
        /// </summary>
        public FieldValidationInfo[] FieldsToValidate
        {
            get
            {
                var fieldsToValidate = new List<FieldValidationInfo>
                {
                    new()
                    {
                        // EDIFilePath is read without ?., so it must be set when this getter runs.
                        // The two certificate entries below use ?. and carry a null value when
                        // their FilePath is null.
                        FieldValue = EDIFilePath.Path,
                        ErrorMessage = Strings.EDIFileNotProvided
                    },
                    new()
                    {
                        FieldValue = AS2From,
                        ErrorMessage = Strings.FromIsNotProvided
                    },
                    new()
                    {
                        FieldValue = AS2To,
                        ErrorMessage = Strings.ToIsNotProvided
                    },
                    new()
                    {
                        FieldValue = PartnerServerUrl,
                        ErrorMessage = Strings.DestinationIsNotProvided
                    },
                    new()
                    {
                        FieldValue = SenderCertificatePassword,
                        ErrorMessage = Strings.PasswordIsNotProvided
                    },
                    new()
                    {
                        FieldValue = PartnerCertificateFilePath?.Path,
                        ErrorMessage = Strings.ReceipentIsNotProvided
                    },
                    new()
                    {
                        FieldValue = SenderCertificateFilePath?.Path,
                        ErrorMessage = Strings.SigningIsNotProvided
                    }
                };

                // Partner is required here only when IsPartnerChosen is set and Partners has more
                // than one entry, matching Verify.
                if (PartnerChosen())
                {
                    fieldsToValidate.Add(new FieldValidationInfo
                    {
                        FieldValue = Partner,
                        ErrorMessage = Strings.PartnerNotProvided
                    });
                }
                
                return fieldsToValidate.ToArray();
            }
        }

        /// <summary>
        /// ApplyInboundMapValues casts its mappedValue to the type set here.
        /// </summary>
        public WorkflowItemDataAs2()
        {
            InboundType = typeof(WorkflowItemDataAs2Inbound);
        }

        public override IEnumerable<FilePath> FilePaths =>
            base.FilePaths.Concat([EDIFilePath, SenderCertificateFilePath, PartnerCertificateFilePath]);

        public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context) 
            => new As2Processor(context, this);

        /// <summary>
        /// Checks AS2From, AS2To, the EDI path and, when PartnerChosen holds, Partner. URL,
        /// password and certificate paths are left to Validate through FieldsToValidate. Each
        /// missing value adds one error under name, with the shared required message and that
        /// field's label.
        /// </summary>
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            var requiredMessage = Strings.P0IsRequired;
            base.Verify(name, verifier);

            if (string.IsNullOrWhiteSpace(AS2From))
            {
                verifier.AddError(name, requiredMessage, Strings.AS2From);
            }

            if (string.IsNullOrWhiteSpace(AS2To))
            {
                verifier.AddError(name, requiredMessage, Strings.AS2To);
            }

            if (EDIFilePath is null || string.IsNullOrWhiteSpace(EDIFilePath.Path))
            {
                verifier.AddError(name, requiredMessage, Messages.FilePath1.Text);
            }

            if (PartnerChosen() && string.IsNullOrWhiteSpace(Partner))
            {
                verifier.AddError(name, requiredMessage, Strings.AS2Partner);
            }
        }

        /// <summary>
        /// Example: IsPartnerChosen true with Partners ["A","B"] gives true, so Partner is
        /// required. With only ["A"], or with IsPartnerChosen false, it gives false and Partner may
        /// stay empty.
        /// </summary>
        private bool PartnerChosen() => IsPartnerChosen && Partners.Count > 1;

        /// <summary>
        /// isValid starts true and reason empty. Both go by ref through the field check and then
        /// the sender certificate check, so either call can change them, and the tuple returns what
        /// they hold afterwards.
        /// </summary>
        public (bool valid, string reason) Validate()
        {
            bool isValid = true;
            string reason = string.Empty;

            AS2FieldValidator.ValidateFields(ref isValid, ref reason, FieldsToValidate);
            AS2FieldValidator.ValidateCertificate(ref isValid, ref reason,
                new CertificateInfo(SenderCertificateFilePath, SenderCertificatePassword));

            return (isValid, reason);
        }

        public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> inboundMappedValues,
            IFlowRuntimeContext context = null)
        {
            // The cast throws InvalidCastException when mappedValue is not a
            // WorkflowItemDataAs2Inbound.
            var inboundMappedValue = (WorkflowItemDataAs2Inbound)mappedValue;

            foreach (var mappedPath in inboundMappedValues.Keys)
            {
                // as string yields null for any non-string mapped value, and that null is then
                // stored or wrapped in a FilePath.
                var value = inboundMappedValues[mappedPath] as string;

                // Dispatch is on the mapped element's name, which must equal a property name
                // through nameof. Any other name throws a TransferException naming this item, and
                // keys handled earlier in the loop stay applied.
                switch (mappedPath.MetaElement.Name)
                {
                    case nameof(EDIFilePath):
                        EDIFilePath = new FilePath(value, true);
                        break;
                    case nameof(PartnerCertificateFilePath):
                        PartnerCertificateFilePath = new FilePath(value, true);
                        break;
                    case nameof(SenderCertificateFilePath):
                        SenderCertificateFilePath = new FilePath(value, true);
                        break;
                    case nameof(SenderCertificatePassword):
                        SenderCertificatePassword = value;
                        break;
                    case nameof(PartnerServerUrl):
                        PartnerServerUrl = value;
                        break;
                    case nameof(AS2From):
                        AS2From = value;
                        break;
                    case nameof(AS2To):
                        AS2To = value;
                        break;
                    default: throw new TransferException(
                        string.Format(Messages.InvalidMappedPathP0.Text, mappedPath), Name);
                }
            }
        }
    }

    /// <summary>
    /// Carries an AS2 task's connection settings out as an ActionParameterInfo and copies
    /// replacements back in; both directions use the key AS2ConnectInfo.
    /// </summary>
    public static class AS2Task
    {
        public static ActionParameterInfo GetParameters(this IFlowItemDataAS2Task data)
        {
            var as2Info = new AS2ConnectInfo(data);
            return new ActionParameterInfo(data.Name, nameof(AS2ConnectInfo), as2Info);
        }

        public static void UpdateParameters(this IFlowItemDataAS2Task data, ActionParameterInfo replaceInfo)
        {
            // A null result means no replacement under that key, and the data is left as it was.
            // Only the two certificate paths, the password and the two AS2 identities are copied;
            // the EDI path and partner URL are not touched.
            var as2Info = replaceInfo.GetNewAS2Info(nameof(AS2ConnectInfo));
            if (as2Info is null)
                return;

            data.PartnerCertificateFilePath = as2Info.PartnerCertificateFilePath;
            data.SenderCertificateFilePath = as2Info.SenderCertificateFilePath;
            data.SenderCertificatePassword = as2Info.SenderCertificatePassword;
            data.AS2From = as2Info.AS2From;
            data.AS2To = as2Info.AS2To;
        }
    }

    /// <summary>
    /// One entry for AS2FieldValidator.ValidateFields: the value to check and the message tied to
    /// it.
    /// </summary>
    public class FieldValidationInfo
    {
        public string FieldValue { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Pairs the sender certificate path with its password for
    /// AS2FieldValidator.ValidateCertificate.
    /// </summary>
    public struct CertificateInfo
    {
        public FilePath CertificateFilePath;
        public string CertificatePassword;

        public CertificateInfo(FilePath certificateFilePath, string certificatePassword)
        {
            CertificateFilePath = certificateFilePath;
            CertificatePassword = certificatePassword;
        }
    }

    /// <summary>
    /// String-typed shape of what an inbound map can supply. Its property names match the case
    /// labels in ApplyInboundMapValues, where the three path strings are wrapped into FilePath
    /// objects.
    /// </summary>
    public class WorkflowItemDataAs2Inbound
    {
        public string EDIFilePath { get; set; }
        
        [Parameterize(6)]
        public string PartnerServerUrl { get; set; }
        
        [Parameterize(8)]
        public string AS2From { get; set; }
        
        [Parameterize(10)]
        public string AS2To { get; set; }
        
        [Parameterize(12)]
        public string PartnerCertificateFilePath { get; set; }
        
        [Parameterize(14)]
        public string SenderCertificateFilePath { get; set; }
        
        [Parameterize(16)]
        public string SenderCertificatePassword { get; set; }
    }
}
