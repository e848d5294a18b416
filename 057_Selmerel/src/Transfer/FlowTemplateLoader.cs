/*
 * Discovers and instantiates every class implementing IFlowActionTemplate, through a shared
 * singleton loader. Classes marked with FlowTemplateDoNotLoadAttribute are excluded. As each
 * template is instantiated, it is validated and then linked to the item-data type registered under
 * the same Name in ItemDataManager. Toolbox callers use GetTasks, which returns only licensed
 * templates that the given document accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Packaging;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	public class FlowTemplateLoader : LoaderAndInstantiatorBase<IFlowActionTemplate>
	{
		/// <summary>
		/// Shared instance, created when the type is initialized.
		/// </summary>
		public static FlowTemplateLoader Instance = new ();

		protected FlowTemplateLoader() : base()
		{
			ItemTypeName = Localizable.Strings.ActionTemplate;
		}

		/// <summary>
		/// The skip marker is checked without inheritance, matching its Inherited = false usage, so
		/// a subclass of a marked class is still loaded.
		/// </summary>
		protected override bool TypeMeetsCriteria(Type type)
		{
			if (type.IsDefined(typeof(FlowTemplateDoNotLoadAttribute), false))
				return false;

			return type.GetInterface("IFlowActionTemplate") != null;
		}

		public override IFlowActionTemplate Get(string name)
		{
			var task = base.Get(name);

			return task;
		}

		/// <summary>
		/// Validation runs first, so an invalid template throws before its ItemDataType is looked
		/// up.
		/// </summary>
		protected override void OnInstantiated(IFlowActionTemplate template)
		{
			ValidateTemplate(template);
			template.ItemDataType = ItemDataManager.Instance.GetType(template.Name);
		}

		/// <summary>
		/// The checks run in a fixed order, and the first missing value (Name, NamePrefix,
		/// Category, Description, Image, then a known TemplateType) throws a TransferException
		/// naming the template.
		/// </summary>
		private void ValidateTemplate(IFlowActionTemplate template)
		{
			if (string.IsNullOrWhiteSpace(template.Name))
			{
				throw new TransferException(string.Format(Localizable.Messages.TemplateNameNotProvidedInTemplateClassP0.Text, (template).GetType().FullName));
			}

			if (string.IsNullOrWhiteSpace(template.NamePrefix))
			{
				throw new TransferException(string.Format(Localizable.Messages.TemplateNamePrefixNotProvidedForFlowTemplateP0.Text, template.Name));
			}

			if (string.IsNullOrWhiteSpace(template.Category))
			{
				throw new TransferException(string.Format(Localizable.Messages.TemplateP0MustHaveACategoryName.Text, template.Name));
			}

			if (string.IsNullOrWhiteSpace(template.Description))
			{
				throw new TransferException(string.Format(Localizable.Messages.TemplateP0DoesNotHaveADescrption.Text, template.Name));
			}

			if (template.Image == null)
			{
				throw new TransferException(string.Format(Localizable.Messages.TemplateP0MustSpecifyImage.Text, template.Name));
			}

			if (template.TemplateType == FlowActionTemplateType.Unknown)
			{
				throw new TransferException(string.Format(Localizable.Messages.TemplateP0HasAnInvalidTemplateTypeP1.Text, template.Name, template.TemplateType));
			}
		}
		/// <summary>
		/// Both filters are applied lazily to the loaded items, each time the sequence is
		/// enumerated.
		/// </summary>
		public IEnumerable<IFlowActionTemplate> GetTasks(ISupportsToolbox document) =>
			Items
				.Where(IsLicensed)
				.Where(document.IsTemplateAllowedInDesigner);

		private bool IsLicensed(IFlowActionTemplate task)
		{
			var licenseManager = JaldaLinContext.Client.LicenseManager;

			// Only built-in templates are checked against the current license package; every other
			// template counts as licensed.
			return task is not FlowActionTemplateBaseBuiltIn builtIn || licenseManager.CurrentPackage.IsItemLicensed(builtIn);
		}
	}
}
