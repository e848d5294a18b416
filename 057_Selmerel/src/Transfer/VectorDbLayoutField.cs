/*
 * Vector-database field whose role decides its direction. CanRead and CanWrite are computed from
 * VectorFieldRole through the extension methods below, so their setters ignore assigned values.
 * Verify adds an error when an Embedding field lacks a vector data type.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	public static class VectorDbFieldRoleExtensions
	{
		/// <summary>
		/// Only InputText and Passthrough accept mapped input; Embedding and any other role do not.
		/// </summary>
		public static bool CanMapInbound(this VectorDbFieldRole role) => role switch
		{
			VectorDbFieldRole.InputText or VectorDbFieldRole.Passthrough => true,
			VectorDbFieldRole.Embedding => false,
			_ => false
		};

		/// <summary>
		/// Every role can be mapped outbound.
		/// </summary>
		public static bool CanMapOutbound(this VectorDbFieldRole role) => role switch
		{
			_ => true
		};
	}

	[Serializable]
	public class VectorDbLayoutField : BaseField, ISourceLayout, IDestinationLayout
	{
		private VectorDbFieldRole _VectorFieldRole;

		public VectorDbLayoutField() { }

		public VectorDbLayoutField(NoSqlLayoutField other) : base(other) { }

		internal VectorDbLayoutField(IMetaElement element) : base(element) { }

		[XmlAttribute]
		public VectorDbFieldRole VectorFieldRole
		{
			get => _VectorFieldRole;
			set
			{
				_VectorFieldRole = value;
				OnPropertyChanged(nameof(VectorFieldRole));
			}
		}

		public override bool CanRead
		{
			get => VectorFieldRole.CanMapOutbound();
            // The setter does nothing, so assigning CanRead or CanWrite cannot override the
            // role-derived value.
            set { }
		}

		public override bool CanWrite
		{
			get => VectorFieldRole.CanMapInbound();
            set { }
		}

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);

            // The base checks run first, and this error is added on top of any they report.
            if (VectorFieldRole == VectorDbFieldRole.Embedding && !DataType.IsEmbeddingVectorType())
            {
                var message = string.Format(Localizable.Messages.EmbeddingFieldMustHaveAValidVectorDataType.Text, DataType);
                context.Errors.Add(new VerificationMessage(message, Name, contextIndex, contextType));
            }
        }
	}
}
