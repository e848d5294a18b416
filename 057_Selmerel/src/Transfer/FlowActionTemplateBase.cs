/*
 * Abstract base for flow action templates, holding toolbox, display, layout and licensing metadata
 * that a template loader reads and validates. Equality and hashing are based on the runtime type
 * plus Name. Unset text properties fall back along a chain: Description uses NamePrefix, and
 * NamePrefix uses Name. Assigning a Descriptor fills both from its Prefix and Description.
 * Subclasses must supply editor pages and may override verification and tree rendering, which
 * default to doing nothing and returning null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Packaging;
using Newtonsoft.Json;

namespace Selmerel.Transfer
{
	public abstract class FlowActionTemplateBase : NamedBase, IFlowActionTemplate, IProvidesContextCommand
	{
		public List<ICommand> ContextCommandTypes { get; } = new List<ICommand>();

		/// <summary>
		/// Every template starts in the "Built-In Tasks" category with a fresh NodeSizeInfo, which
		/// subclasses may override.
		/// </summary>
		protected FlowActionTemplateBase()
		{
			Category = "Built-In Tasks";
			NodeSizeInfo = new NodeSizeInfo();
		}

		private string _description;

		private FlowTemplateDesc _descriptor;
		public FlowTemplateDesc Descriptor
		{
			get => _descriptor;
			// Expects a non-null descriptor; it overwrites NamePrefix and Description, so setting
			// either one afterwards replaces the descriptor's value.
			set
			{
				_descriptor = value;
				NamePrefix = value.Prefix;
				Description = value.Description;
			}
		}

		public bool IsStateless { get; set; }
		public string LicenseCode => Name;
		public bool IsDeprecated { get; set; }
		public virtual bool ShowInToolbox => true;
		public bool HideConfigParamOptions { get; set; }
		public bool VirtualDataMode { get; set; }
		public bool HideGeneralOptions { get; set; }

		private string _namePrefix;

		/// <summary>
		/// Two templates are equal only if they have the same concrete type and the same Name, so
		/// instances of different subclasses with the same Name are not equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			return (obj != null && obj.GetType() == this.GetType() && ((FlowActionTemplateBase)obj).Name == this.Name);
		}

		public override int GetHashCode()
		{
			if (!string.IsNullOrEmpty(Name))
				return Name.GetHashCode();
			else
				return base.GetHashCode();
		}
		/// <summary>
		/// When no prefix is set, Name is used, so a template named "Copy" reports the prefix
		/// "Copy".
		/// </summary>
		public string NamePrefix
		{
			get { return _namePrefix ?? this.Name; }
			set { _namePrefix = value; }
		}

		public abstract Type[] GetEditorPages();

		public FlowActionTemplateType TemplateType { get; set; }

		public virtual void Verify(VerificationContext context, int contextInex, object contextType)
		{
		}

		/// <summary>
		/// Falls back to NamePrefix, and then to Name: with nothing set, a template named "Copy"
		/// has the description "Copy".
		/// </summary>
		public string Description { get => _description ?? NamePrefix; set => _description = value; }
		public Type ItemDataType { get; set; }
		public string Category { get; set; }
		public string DataFormatCategory { get; set; }
		public object Image { get; set; }
		public TagGroup GroupCategory { get; set; }
		public bool HasMappingGroups { get; set; }
		public bool IsSingletonAllowed { get; set; }
		public bool IsDefaultExpanded { get; set; }
		public bool IsDoubleTree { get; set; }

		public virtual ITreeRenderer GetRenderer(IFlowItemData itemData)
		{
			return null;
		}

		public NodeSizeInfo NodeSizeInfo { get; set; }
		public bool IgnoreInputOutputNodes { get; set; }
	}

	/// <summary>
	/// Used for any actionTemplate that accompanies the runtimeEngine.
	/// </summary>
	public abstract class FlowActionTemplateBaseBuiltIn : FlowActionTemplateBase, ILicensedFeature
	{
		protected FlowActionTemplateBaseBuiltIn()
		{
		}
	}
}
