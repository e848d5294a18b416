using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
	[DebuggerTypeProxy(typeof(BaseFieldDebugView))]
	public class RecordField : FileField, IMetaElementWithCoreDbType, IMetaElementWithDbDataTypeName, IHasScale
	{
		public RecordField()
		{
		}

		public RecordField(RecordField field) : base(field)
		{
		}

		public RecordField(IMetaElement element) : base(element)
		{
			Init(element);
		}

		private void Init(IMetaElement element)
		{
			DataType = element.DataType;
			DbProviderType = (element as IHasDbProvider)?.DbProviderType ?? DataProviderType.NullProvider;
			// Elements of other types start with zero length and decimals and an undefined core
			// type.
			Length = (element as BaseField)?.Length ?? 0;
			DecimalLength = (element as DbLayoutFieldBase)?.DecimalLength ?? 0;
			CoreDbType = (element as IMetaElementWithCoreDbType)?.CoreDbType ?? CoreDbType.Undefined;
			DbDataTypeName = (element as IMetaElementWithDbDataTypeName)?.DbDataTypeName ?? string.Empty;
		}

		public RecordField(string name, DataType dataType) : this()
		{
			Name = name;
			DataType = dataType;
		}
		
		/// <summary>
		/// Gets or sets the value indicating type of Rest Parameter.
		/// </summary>
		public RestParameterLocationType ParameterType
		{
			get => (RestParameterLocationType)GetValueTypeValue(nameof(ParameterType));
			set => SetPropertyValue(nameof(ParameterType), value);
		}
		/// <summary>
		/// Gets or sets the value indicating type of pagination field.
		/// </summary>
		public PaginationFieldType PaginationFieldType
		{
			get => (PaginationFieldType)GetValueTypeValue(nameof(PaginationFieldType));
			set => SetPropertyValue(nameof(PaginationFieldType), value);
		}

		/// <summary>
		/// Gets or sets the value indicating whether this rest parameter is required or not.
		/// </summary>
		public bool IsRequired
		{
			get => (bool)GetValueTypeValue(nameof(IsRequired));
			set => SetPropertyValue(nameof(IsRequired), value);
		}

		/// <summary>
		/// Gets or sets the value indicating whether value of header parameter should be sent as plain text.
		/// </summary>
		public bool SendValueAsPlaintext
		{
			get => (bool)GetValueTypeValue(nameof(SendValueAsPlaintext));
			set => SetPropertyValue(nameof(SendValueAsPlaintext), value);
		}

		/// <summary>
		/// Gets or sets the value indicating the content type of this field
		/// </summary>
		public string ContentType
		{
			get => GetValueTypeValue(nameof(ContentType)) as string;
			set => SetPropertyValue(nameof(ContentType), value);
		}

		/// <summary>
		/// Gets or sets the value indicating the description of rest parameter.
		/// </summary>
		public string ParameterDescription
		{
			get => GetValueTypeValue(nameof(ParameterDescription)) as string;
			set => SetPropertyValue(nameof(ParameterDescription), value);
		}

		/// <summary>
		/// Gets or sets the value indicating whether this rest parameter is required or not.
		/// </summary>
		public bool RestParameterRequired
		{
			get => (bool)GetValueTypeValue(nameof(RestParameterRequired));
			set => SetPropertyValue(nameof(RestParameterRequired), value);
		}

		/// <summary>
		/// Gets or sets the value indicating parameter key for shared connections.
		/// </summary>
		public string ParameterKey
		{
			get => GetValueTypeValue(nameof(ParameterKey)) as string;
			set => SetPropertyValue(nameof(ParameterKey), value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether this parameter is inherited from a shared REST connection
		/// </summary>
		public bool IsSharedConnectionParameter
		{
			get => (bool)GetValueTypeValue(nameof(IsSharedConnectionParameter));
			set => SetPropertyValue(nameof(IsSharedConnectionParameter), value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether this parameter is a resource parameter or not
		/// </summary>
		public bool IsResourceParameter
		{
			get => (bool)GetValueTypeValue(nameof(IsResourceParameter));
			set => SetPropertyValue(nameof(IsResourceParameter), value);
		}

		/// <summary>
		/// Used by Shared REST Connections to indicate whether the value of a shared parameter is to be overriden or not
		/// </summary>
		public string InheritedParameter
		{
			// Shown to the user as "Yes" or "No"; any other text is stored as false.
			get => IsSharedConnectionParameter ? "Yes" : "No";
			set => IsSharedConnectionParameter = value == "Yes";
		}

		/// <summary>
		/// Gets or sets a value indicating whether this parameter is to override value of shared connection or not.
		/// </summary>
		public bool OverrideInheritedParameter
		{
			get => (bool)GetValueTypeValue(nameof(OverrideInheritedParameter));
			set => SetPropertyValue(nameof(OverrideInheritedParameter), value);
		}

		/// <summary>
		/// Gets or sets the permission to access the file
		/// </summary>
		public FileAccessPermission AccessPermission
		{
			get => (FileAccessPermission)GetValueTypeValue(nameof(AccessPermission));
			set => SetPropertyValue(nameof(AccessPermission), value);
		}

		/// <summary>
		/// Gets or sets the time-to-live for a file, in minutes
		/// </summary>
		public int TimeToLive
		{
			get => (int)GetValueTypeValue(nameof(TimeToLive));
			set => SetPropertyValue(nameof(TimeToLive), value);
		}

		/// <summary>
		/// Gets or sets the value of respective REST connection parameter. e.g. zipCode = 10003
		/// </summary>
		public string Content
		{
			get => GetValueTypeValue(nameof(Content)) as string;
			set => SetPropertyValue(nameof(Content), value);
		}

		/// <summary>
		/// Set a destination folder for files associated with these rest parameters. 
		/// </summary>
		public string DestinationFolder
		{
			get => GetValueTypeValue(nameof(DestinationFolder)) as string;
			set => SetPropertyValue(nameof(DestinationFolder), value);
		}

		/// <summary>
		/// Gets or sets the default name of this field's content.
		/// </summary>
		[XmlIgnore]
		public string DefaultName
		{
			get => GetValueTypeValue(nameof(DefaultName)) as string;
			set => SetPropertyValue(nameof(DefaultName), value);
		}

		[XmlAttribute]
		public CoreDbType CoreDbType
		{
			get => (CoreDbType) GetValueTypeValue(nameof(CoreDbType));
			set => SetPropertyValue(nameof(CoreDbType), value);
		}

		[XmlAttribute]
		public string DbDataTypeName
		{
			get => GetValueTypeValue(nameof(DbDataTypeName)) as string;
			set => SetPropertyValue(nameof(DbDataTypeName), value);
		}

		[XmlAttribute("DecimalLength")]
		public int DecimalLength
		{
			// Falls back to 0 when no int is stored, where the other value-type getters cast
			// directly.
			get => GetValueTypeValue(nameof(DecimalLength)) as int? ?? 0;
			set => SetPropertyValue(nameof(DecimalLength), value);
		}

		protected override void VerifyName(LayoutVerificationContext context, int contextIndex = -1, object contextType = null)
		{
			base.VerifyName(context, contextIndex, contextType);

			// REST OpenAPI items also check path parameters, while REST connections and publishing
			// items check only the name.
			if (context.ItemData is DataflowItemDataRestOpenApi restDataFlowItem)
			{
				VerifyRestParamName(context, contextIndex, contextType);
				VerifyRestParamField(context, restDataFlowItem);
			}
			else if (context.IsRestConnection || context.ItemData is DataflowItemDataApiPublishingBase)
			{
				VerifyRestParamName(context, contextIndex, contextType);
			}
		}

		private void VerifyRestParamField(LayoutVerificationContext context, DataflowItemDataRestOpenApi itemData)
		{
			var paths = new List<RestParameterProperties>();
			
			// Request items use the resource-path parser, edit commands the parser that does not
			// throw, and the rest the URL parser, which throws only outside safe mode.
			if (context.ItemData is DataflowItemDataRestRequest)
			{
				paths = RestApiHelper.GetUrlParametersFromApiResourcePath(itemData.BaseUrl, itemData.Resource);
			}
			else if (itemData is CommandEditRestOpenApi)
			{
				paths = RestApiHelper.GetUrlParametersFromApiUrlWithoutException(itemData.BaseUrl, itemData.Resource);
			}
			else
			{
				paths = RestApiHelper.GetUrlParametersFromApiUrl(itemData.BaseUrl, itemData.Resource, !context.IsSafeMode);
			}
			
			// A Path parameter must appear in the URL, except on request and response items.
			if (context.ItemData is not DataflowItemDataRestResponse && 
			    context.ItemData is not DataflowItemDataRestRequest && 
			    ParameterType == RestParameterLocationType.Path)
			{
				if (!paths.Select(p => p.Name).Contains(Name))
					context.Errors.Add(new VerificationMessage(Messages.UrlParamsShouldOnlyBeSetFromPath.Text));
			}
		}

		private void VerifyRestParamName(LayoutVerificationContext context, int contextIndex, object contextType)
		{
			if (!CoreCommon.IsValidNameForRest(Name))
			{
				var msg = string.Format(Messages.InvalidFieldNameP0.Text, Name);
				context.Errors.Add(new VerificationMessage(msg, "", contextIndex, contextType));
			}
		}

		/// <summary>
		/// Values equal to their defaults are left out of the XML: FormUrlEncoded, None, Private, a
		/// time-to-live of 1, false, and empty text.
		/// </summary>
		public bool ShouldSerializeParameterType() => ParameterType != RestParameterLocationType.FormUrlEncoded;
		public bool ShouldSerializePaginationFieldType() => PaginationFieldType != PaginationFieldType.None;
		/// <summary>
		/// IsRequired is written only when false, unlike the other flags.
		/// </summary>
		public bool ShouldSerializeIsRequired() => !IsRequired;
		public bool ShouldSerializeSendValueAsPlaintext() => SendValueAsPlaintext;
		public bool ShouldSerializeParameterDescription() => !string.IsNullOrEmpty(ParameterDescription);
		public bool ShouldSerializeRestParameterRequired() => RestParameterRequired;
		public bool ShouldSerializeParameterKey() => !string.IsNullOrEmpty(ParameterKey);
		public bool ShouldSerializeIsSharedConnectionParameter() => IsSharedConnectionParameter;
		public bool ShouldSerializeIsResourceParameter() => IsResourceParameter;
		public bool ShouldSerializeOverrideInheritedParameter() => OverrideInheritedParameter;
		public bool ShouldSerializeAccessPermission() => AccessPermission != FileAccessPermission.Self;
		public bool ShouldSerializeTimeToLive() => TimeToLive != 1;
		public bool ShouldSerializeContent() => !string.IsNullOrEmpty(Content);
		public bool ShouldSerializeDestinationFolder() => !string.IsNullOrEmpty(DestinationFolder);
		public bool ShouldSerializeContentType() => !string.IsNullOrEmpty(ContentType);
		public bool ShouldSerializeDefaultName() => !string.IsNullOrEmpty(DefaultName);
		public bool ShouldSerializeInheritedParameter() => IsSharedConnectionParameter;
	}
}
