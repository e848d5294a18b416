/*
 * Adds attribute-driven checks to workflow actions. Verify walks every public instance property by
 * reflection and, for each one marked Required, applies a string, file path or object check that
 * reports to the verifier under the item's Name. The helper checks stop at the first failure and
 * pass a value on to VerifyParameteredString only once it is present. The class also accepts only
 * the Skip action role by default, makes inbound mapping a no-op, and ties a debugger view to the
 * type.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Selmerel.Transfer.Workflow
{
    [DebuggerTypeProxy(typeof(WorkflowItemDataDebugView))]
    public abstract class WorkflowItemDataBuiltIn
		: WorkflowItemDataBase, IWorkflowTaskWithInboundMap, INeedsDestinationPaths, ISupportsActionRoleChange
	{
		#region Verify
		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
			base.Verify(name, verifier);

			var properties = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);

			foreach (var property in properties)
			{
				var attrs = property.GetCustomAttributes(typeof(RequiredAttribute), true);

				if (attrs.Length >= 1)
				{
					var propValue = property.GetValue(this, null);

					// Types are compared exactly, so any property type other than these three goes
					// to the object check.
					if (property.PropertyType == typeof(string))
						VerifyRequiredStringProperty(property.Name, (string)propValue, verifier);

					else if (property.PropertyType == typeof(FilePath) ||
					         property.PropertyType == typeof(SharedResourceFilePath))
						VerifyRequiredFilePathProperty(property.Name, (FilePath)propValue, verifier, true, false);

					else VerifyRequiredObjectProperty(property.Name, propValue, verifier);
				}
			}
		}

		private void VerifyRequiredObjectProperty(string propertyName, object value, FlowDocumentVerifier verifier)
		{
			// Besides null, a property named SubmissionId in any letter case fails when its value,
			// cast to int, is zero.
			if (value == null || (propertyName.ToLower() == "submissionid" && (int)value == default(int)))
			{
				verifier.AddMessage(Name, $"{propertyName.BuildDescriptionFromCamelCase(true)} must be provided.",
					MessageType.Error);
			}
		}

		protected void VerifyRequiredStringProperty(string propertyName, string value, FlowDocumentVerifier verifier)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				verifier.AddMessage(Name, $"{propertyName.BuildDescriptionFromCamelCase(true)} must be provided.",
					MessageType.Error);
                return;
			}
			verifier.VerifyParameteredString(Name, value, propertyName);
		}

        protected void VerifyRequiredFilePathProperty(string propertyName, FilePath value,
            FlowDocumentVerifier verifier, bool checkExists = false, bool isDirectory = false)
        {
            // An error is raised only when both Path and UncPath are blank. ?? then picks UncPath
            // only when Path is null, so a blank but non-null Path is passed on as it is.
            if (string.IsNullOrWhiteSpace(value?.Path))
            {
                if (string.IsNullOrWhiteSpace(value?.UncPath))
                {
                    verifier.AddMessage(Name, $"{propertyName.BuildDescriptionFromCamelCase(true)} must be provided.",
                        MessageType.Error);
                    return;
                }
            }

            verifier.VerifyParameteredString(Name, value.Path ?? value.UncPath, propertyName);
        }

        /// <summary>
        /// Checks a number held as text in three steps, stopping at the first failure. A blank
        /// value must be provided, "abc" fails long.TryParse, and "0" or "-3" fails the
        /// greater-than-zero rule; "12" goes on to VerifyParameteredString.
        /// </summary>
        protected void VerifyRequiredLongProperty(string propertyName, string value, FlowDocumentVerifier verifier)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				verifier.AddMessage(Name, $"{propertyName.BuildDescriptionFromCamelCase(true)} must be provided.",
					MessageType.Error);
				return;
			}

			if (!long.TryParse(value, out long longValue))
			{
				verifier.AddMessage(Name, $"{propertyName.BuildDescriptionFromCamelCase(true)} must be valid number.",
					MessageType.Error);
				return;
			}

			if (longValue < 1)
			{
				verifier.AddMessage(Name, $"{propertyName.BuildDescriptionFromCamelCase(true)} must be greater than 0.",
					MessageType.Error);
				return;
			}

			verifier.VerifyParameteredString(Name, value, propertyName);
		}
		#endregion

		public override void AppendDescriptor(StringBuilder sb)
		{
			sb.AppendLine($"Flow Action type: {TemplateType}");
		}

		public virtual void ProcessDestinationPaths(IEnumerable<ObjectPath> paths)
		{
		}

		public FlowActionRole ActionRole { get; set; }

		public virtual bool IsActionRoleAllowed(FlowActionRole role)
		{
			// Skip is the only role accepted here; the method is virtual so a subclass can accept
			// more.
			return role == FlowActionRole.Skip;
		}

		public virtual void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> mappedPaths,
			IFlowRuntimeContext context = null)
		{
		}
	}

	public class WorkflowItemDataDebugView 
	{
		public readonly WorkflowItemDataBuiltIn itemData;

		public WorkflowItemDataDebugView(WorkflowItemDataBuiltIn itemData)
		{
			this.itemData = itemData;
		}

		public string Name => itemData.Name;

		public string ActionTemplateName => itemData.GetTemplateName();

		public IMetaObject OutboundMeta => itemData.OutboundMeta;

		public IMetaObject InboundMeta => itemData.GetInboundMeta();

		/// <summary>
		/// Shows only single-value parameters in the debugger, sorted by name.
		/// </summary>
		public ParameterInfoSingleValue[] Parameters => itemData.GetParameters().Parameters.OfType<ParameterInfoSingleValue>().OrderBy(item => item.Name).ToArray();

		public FlowActionTemplateType TemplateType => itemData.TemplateType;
	}
}
