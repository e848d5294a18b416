/*
 * Declares attributes that mark a class as a plugin action and mark its properties as roles or
 * editable parameters. PluginActionBase reads them by reflection.
 */
using System;

namespace Selmerel.Transfer.Plugin
{
	/// <summary>
	/// A subclass does not inherit this attribute, and PluginActionBase reads it without
	/// inheritance, so each concrete action class needs its own.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class PluginActionAttribute : Attribute
	{
		public PluginActionAttribute() { }
		public PluginActionAttribute(string templateName, string description, string category, FlowActionTemplateType templateType)
		{
			TemplateName = templateName;
			// The name prefix starts out equal to the template name.
			NamePrefix = templateName;
			Description = description;
			Category = category;
			TemplateType = templateType;
		}

		public string TemplateName { get; set; }
		public string Description { get; set; }
		public string Category { get; set; }
		public string NamePrefix { get; set; }
		public FlowActionTemplateType TemplateType { get; set; }
		public bool IsExpandedByDefault { get; set; }
		public bool IsStateless { get; set; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class ActionRoleAttribute : Attribute
	{
		public ActionRoleAttribute() { }
		public ActionRoleAttribute(ActionRoleTypes roleTypes)
		{
			RoleTypes = roleTypes;
		}

		public ActionRoleTypes RoleTypes { get; set; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class ActionParameterAttribute : Attribute
	{
		public ActionParameterAttribute()
		{
		}

		public ActionParameterAttribute(ActionParameterType parameterType)
		{
			ParameterType = parameterType;
		}

		/// <summary>
		/// Parameters are mappable unless the attribute sets this to false.
		/// </summary>
		public bool IsMappable { get; set; } = true;
		/// <summary>
		/// Defaults to SingleValue, so a bare [ActionParameter] produces a single-value parameter.
		/// </summary>
		public ActionParameterType ParameterType { get; set; } = ActionParameterType.SingleValue;

		public string Description { get; set; }
	}
}
