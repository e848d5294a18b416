using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.DataTransfer.REST
{
	/// <summary>
	/// Holds the AS2 endpoint, partner and certificate settings; only the From and To values are
	/// checked by validation.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(AS2ConnectInfo))]
    public class AS2ConnectInfo : IVerifiable, INamed, IValidateAS2
	{
		//FilePath
		public FilePath EDIFilePath { get; set; } = new FilePath();
		public FilePath PartnerCertificateFilePath { get; set; } = new FilePath();
		public FilePath SenderCertificateFilePath { get; set; } = new FilePath();

        //String
		public string SenderCertificatePassword { get; set; } = string.Empty;
		public string PartnerServerUrl { get; set; } = string.Empty;
		public string AS2From { get; set; } = string.Empty;
		public string AS2To { get; set; } = string.Empty;
        public string Partner { get; set; } = string.Empty;

        //List
        public List<string> Partners { get; set; } = new List<string>();

		public string Name { get; set; } = string.Empty;

		public AS2ConnectInfo() { }

		/// <summary>
		/// Partner, Partners and Name are not copied and keep their defaults.
		/// </summary>
		public AS2ConnectInfo(IFlowItemDataAS2Task flowItemData)
		{
	        EDIFilePath                 = flowItemData.EDIFilePath;
			PartnerCertificateFilePath  = flowItemData.PartnerCertificateFilePath;
			SenderCertificateFilePath   = flowItemData.SenderCertificateFilePath;
			SenderCertificatePassword   = flowItemData.SenderCertificatePassword;
			PartnerServerUrl            = flowItemData.PartnerServerUrl;
			AS2From                     = flowItemData.AS2From;
			AS2To                       = flowItemData.AS2To;
		}

		/// <summary>
		/// Verify the entities belonging to the DataflowItemData
		/// </summary>
		/// <param name="context">Contains errors and warnings</param>
		/// <param name="contextIndex">For example, index of a source or a lookup in context Task.</param>
		/// <param name="contextType">The context of the verification, i.e. the type that contains this connection.</param>
		public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			// Only the first failing field's message is added to the errors.
			var (result, message) = Validate();
			if (!result)
				context.Errors.Add(Localizable.Strings.RestApiConnection, message);
		}

        public bool IsPartnerChosen { get; set; }

        public bool UserModified { get; set; }

		/// <summary>
		/// defining fields on which validations are applied
		/// </summary>
		public FieldValidationInfo[] FieldsToValidate
        {
	        get
	        {
		        // The order sets which message is reported: a missing From is reported before a
		        // missing To.
		        return new FieldValidationInfo[]
		        {
			        new()
			        {
				        FieldValue = AS2From, ErrorMessage = Localizable.Strings.FromIsNotProvided
			        },
			        new()
			        {
				        FieldValue = AS2To,
				        ErrorMessage = Localizable.Strings.ToIsNotProvided
			        },
		        };
	        }
		}

		/// <summary>
        /// Method to validate presence of the AS2 From and AS2 To values
        /// </summary>
        /// <returns>Whether validation passed and the error message of the first failing field</returns>
		public (bool, string) Validate()
		{
			bool result = true;
			string message = string.Empty;

			AS2FieldValidator.ValidateFields(ref result, ref message, FieldsToValidate);

			return (result, message);
		}

        /// <summary>
        /// Builds a MetaObject for AS2ConnectInfo parameter.
        /// </summary>
        public MetaObject BuildAS2ConnectInfoParameterMetaObject(string name)
        {
            // Element names come from nameof, so renaming a property also renames its parameter
            // element.
            var parameterMetaObject = new MetaObject(name);
            parameterMetaObject.AddElement(nameof(EDIFilePath),                 DataType.String);
            parameterMetaObject.AddElement(nameof(PartnerServerUrl),            DataType.String);
            parameterMetaObject.AddElement(nameof(AS2From),                     DataType.String);
            parameterMetaObject.AddElement(nameof(AS2To),                       DataType.String);
            parameterMetaObject.AddElement(nameof(PartnerCertificateFilePath),  DataType.String);
            parameterMetaObject.AddElement(nameof(SenderCertificateFilePath),   DataType.String);
            parameterMetaObject.AddElement(nameof(SenderCertificatePassword),   DataType.String);

            return parameterMetaObject;
        }

        /// <summary>
        /// Compares the connection settings of the two objects.
        /// </summary>
        public bool IsSameConnection(AS2ConnectInfo other)
        {
            var params1 = ConnectionSettings();
            var params2 = other.ConnectionSettings();

            return params1.Equals(params2);
        }

        private (string, string, string, string, string, string, string) ConnectionSettings()
        {
            return (EDIFilePath?.ToString(), PartnerServerUrl, AS2From, AS2To,
                PartnerCertificateFilePath?.ToString(), SenderCertificateFilePath?.ToString(),
                SenderCertificatePassword);
        }
    }
}
