/*
 * Base for plugin actions that take their template type and editable parameters from attributes by
 * reflection. The class's PluginActionAttribute supplies the template type, which is cached after
 * the first read. GetParameters builds an entry for each public instance property that carries
 * ActionParameterAttribute, chooses a parameter kind from its ParameterType and seeds the entry
 * with the property's current value. UpdateParameters writes modified entries back to properties
 * of the same name and traces each one. GetType(roles) returns the type of the first property
 * whose ActionRoleAttribute shares a flag with the requested roles.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Plugin
{
	public abstract class PluginActionBase : FlowItemDataBase
	{
		private PluginActionAttribute _PluginAttribute;
		private FlowActionTemplateType _TemplateType;
		[XmlIgnore]
		private PluginActionAttribute PluginAttribute
		{
			get
			{
				if (_PluginAttribute != null) return _PluginAttribute;
				var attributes = GetType().GetCustomAttributes(false);
				foreach (var attribute in attributes)
				{
					if (attribute is PluginActionAttribute pluginActionAttribute) return _PluginAttribute = pluginActionAttribute;
				}
				// A class without the attribute cannot report a template type; every read of
				// TemplateType then throws.
				throw new TransferException(string.Format(Localization.Localizable.Messages.TypeP0IsNotAPluginAction.Text, GetType().FullName));
			}
		}

		public override FlowActionTemplateType TemplateType
		{
			get
			{
				// Unknown doubles as "not cached yet", so an attribute whose type is Unknown is
				// consulted again on each read.
				if (_TemplateType == FlowActionTemplateType.Unknown) _TemplateType = PluginAttribute.TemplateType;
				return _TemplateType;
			}
		}

		private void AddParameter(ActionParameterInfo api, PropertyInfo propertyInfo)
		{
			var parameter = CreateParameter(propertyInfo, out var value);
			// Properties with no parameter attribute, or with an unrecognised kind, are left out.
			if (parameter == null) return;

			var currentValue = propertyInfo.GetValue(this, null);
			// The property name is stored so SetParameterValue can find the same property again
			// later.
			parameter.Name = propertyInfo.Name;
			parameter.SetCurrentValue(currentValue);

			api.Parameters.Add(parameter);
		}

		private ParameterInfoBase CreateParameter(PropertyInfo propertyInfo, out string description)
		{
			description = null;
			var parameterType = GetParameterType(propertyInfo, out description);

			if (parameterType == ActionParameterType.None) return null;

			switch (parameterType)
			{
				case ActionParameterType.SingleValue:
					// The data type is derived from the property's .NET type.
					var singleValue = new ParameterInfoSingleValue(null, propertyInfo.PropertyType.GetDataTypeForNetType());
					return singleValue;
				case ActionParameterType.FilePathInput:
				case ActionParameterType.FilePathOutput:
					var filePath = new ParameterInfoFilePath
					{
						Name = propertyInfo.Name,
						FileUsage = parameterType == ActionParameterType.FilePathInput ? FileUsage.Read : FileUsage.Write
					};
					return filePath;

				case ActionParameterType.DirectoryPath:
					return new ParameterInfoDirectoryPath();

				case ActionParameterType.DbInfo:
					return new ParameterInfoDbInfo();

				case ActionParameterType.FtpConnectInfo:
					return new ParameterInfoFtpConnectInfo();

				case ActionParameterType.WebConnectInfo:
					return new ParameterInfoWebConnectInfo();

				case ActionParameterType.RestApiConnectInfo:
					return new ParameterRestApiConnectInfo();

                case ActionParameterType.AS2ConnectInfo:
                    return new ParameterInfoAS2ConnectInfo();

				default:
					return null;
			}
		}

		private void SetParameterValue(ParameterInfoBase pib)
		{
			var pi = GetType().GetProperty(pib.Name);
			// A missing property is ignored. NewValue is assigned as-is, so it must fit the
			// property type or reflection throws.
			if (pi != null) pi.SetValue(this, pib.NewValue, null);
		}

		protected Type GetType(ActionRoleTypes roleTypes)
		{
			foreach (var pi in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				// Returns the first match in reflection order, or null when no property matches.
				if (IsActionRole(pi, roleTypes)) return pi.PropertyType;
			}
			return null;
		}

		private bool IsActionRole(PropertyInfo propertyInfo, ActionRoleTypes roleTypes)
		{
			var attributes = propertyInfo.GetCustomAttributes(true);
			foreach (var attribute in attributes)
			{
				if (attribute is ActionRoleAttribute actionRoleAttribute)
				{
					// Only the first ActionRoleAttribute on a property is considered.
					return IsActionRole(actionRoleAttribute, roleTypes);
				}
			}
			return false;
		}

		private bool IsActionRole(ActionRoleAttribute actionRoleAttribute, ActionRoleTypes roleTypes)
		{
			// Matches on any shared flag: an attribute with A|B matches a request for B.
			return (actionRoleAttribute.RoleTypes & roleTypes) != 0;
		}

		public ActionParameterType GetParameterType(PropertyInfo propertyInfo, out string name)
		{
			// The property name is the default label, replaced by the attribute's Description when
			// that is not empty.
			name = propertyInfo.Name;
			var attributes = propertyInfo.GetCustomAttributes(true);
			foreach (var attribute in attributes)
			{
				if (attribute is ActionParameterAttribute actionParameterAttribute)
				{
					if (!string.IsNullOrEmpty(actionParameterAttribute.Description))
					{
						name = actionParameterAttribute.Description;
					}
					return actionParameterAttribute.ParameterType;
				}
			}
			return ActionParameterType.None;
		}

		public ActionParameterInfo GetParameters()
		{
			ActionParameterInfo api = new ActionParameterInfo();
			// Inherited public properties are included as well.
			var pis = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
			foreach (var propertyInfo in pis)
			{
				AddParameter(api, propertyInfo);
			}
			return api;
		}

		public void UpdateParameters(ActionParameterInfo parameters)
		{
			var modifiedParameters = parameters.ModifiedParameters;
			foreach (var param in modifiedParameters)
			{
				SetParameterValue(param);
				parameters.AddTrace(param.Name, param.NewValue);
			}
		}
	}
}
