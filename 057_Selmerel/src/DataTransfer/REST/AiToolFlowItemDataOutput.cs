/*
 * Defines an AI tool output action whose layout is a flat list of fields, each with a name, data
 * type and parameter description. An external tool client reads the JSON schema from
 * GetSchemaForAction and the current fields from GetState, then replaces them through SetState,
 * which accepts the whole list or changes nothing. At run time, CreateProcessor hands the item to
 * AiToolFlowItemDataOutputProcessor, which reads Layout.Meta when it has to build an empty
 * response.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.DataTransfer.REST;

[FlowTemplateName("AiToolOutput")]
public class AiToolFlowItemDataOutput : DataflowItemDataWithLayout, ISupportsActionRoleChange, ISupportMcpTool
{
	private IMetaObject _displayMeta;
	public override bool SupportsTreeLayout => true;
	protected override MetaUsage SingleMetaUsage => MetaUsage.Both;

	public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

	public override FieldPropertyTypes[] SupportedFieldProperties =>
	[
		FieldPropertyTypes.Name,
		FieldPropertyTypes.DataType,
		FieldPropertyTypes.ParameterDescription
	];

	public override IReadOnlyList<DataType> SupportedDataTypes
	{
		get
		{
			return new[]
			{
				DataType.Boolean,
				DataType.Integer,
				DataType.Date,
				DataType.Date,
				DataType.Decimal,
				DataType.Real,
				DataType.Real,
				DataType.Guid,
				DataType.Integer,
				DataType.String,
			};
		}
	}

	public AiToolFlowItemDataOutput()
	{
		Layout = new RecordLayout();
	}

	public override IMetaObject DisplayMeta
	{
		get
		{
			// The first read calls BuildLayout(null); because the constructor already set Layout,
			// this keeps that layout and only caches its Meta.
			if (_displayMeta == null)
				BuildLayout(null);

			return _displayMeta;
		}
	}

	public override IProcessor CreateProcessor(DataflowRuntimeContext context)
	{
		var processor = new AiToolFlowItemDataOutputProcessor(this, context);
		return processor;
	}

	public override bool CanAddElement(string objectPath) => true;
	public override bool CanAddObject(string containerPath) => true;

	public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
	{
		var meta = new MetaObject(Name);
		// An existing Layout is kept as it is; a new layout over a meta named after the item is
		// created only when Layout is null.
		var layout = Layout ?? new RecordLayout(meta);

		Layout = layout;
		_displayMeta = Layout.Meta;
	}

	public FlowActionRole ActionRole { get; set; }

	/// <summary>
	/// Only the Tool and Transformation roles are accepted for this action.
	/// </summary>
	public bool IsActionRoleAllowed(FlowActionRole role) => role is FlowActionRole.Tool or FlowActionRole.Transformation;

	public virtual string GetSchemaForAction()
	{
		// The schema is generated from the same AiToolOutputActionState type that SetState
		// deserializes, so clients describe fields in the shape it expects.
		var schema = NJsonSchema.JsonSchema.FromType<AiToolOutputActionState>();
		return schema.ToJson();
	}

	public virtual object GetState()
	{
		// Every layout field is cast to RecordField, so a field of another type makes Cast throw;
		// a null description is returned as an empty string.
		var fieldStates = Layout
			.Fields
			.Cast<RecordField>()
			.Select(field => new AiToolOutputFieldState
			{
				Name = field.Name,
				DataType = field.DataType,
				ParameterDescription = field.ParameterDescription ?? string.Empty
			})
			.ToList();

		var state = new AiToolOutputActionState
		{
			Fields = fieldStates
		};

		return state;
	}

	public virtual McpSetStateResponse SetState(string state)
	{
		try
		{
			// With MissingMemberHandling.Error, JSON carrying an unknown property throws; the
			// catch block below turns this into a Schema failure.
			var deserializerSettings = new JsonSerializerSettings
			{
				MissingMemberHandling = MissingMemberHandling.Error,
			};

			AiToolOutputActionState parsedState = null;

			if (!string.IsNullOrWhiteSpace(state))
			{
				parsedState = JsonConvert
					.DeserializeObject<AiToolOutputActionState>(state, deserializerSettings);
			}

			// A null or whitespace state, or the JSON literal null, leaves parsedState null and is
			// reported as a Schema error.
			if (parsedState == null)
			{
				return McpSetStateResponse.CreateFailure(
					new
					{
						Error = "ValidationError",
						Message = "SetState failed: The provided state does not follow the required schema.",
						Details = "State object is null or could not be deserialized"
					}, McpStateErrorType.Schema);
			}

			var originalState = GetState();

			var errors = new List<string>();

			// A missing or empty Fields list leaves the layout untouched and falls through to a
			// success response.
			if (parsedState.Fields is { Count: > 0 })
			{
				// Fields are cleared before validation and put back when any entry is invalid.
				var originalFields = Layout.Fields.ToArray();
				Layout.Fields.Clear();

				foreach (var field in parsedState.Fields)
				{
					// Bad entries are skipped but the loop keeps going, so every error is
					// collected; for example "a", "" and "1x" give two errors, and the layout is
					// then restored.
					if (string.IsNullOrWhiteSpace(field.Name))
					{
						errors.Add("Field name cannot be empty.");
						continue;
					}

					if (!Common.IsValidName(field.Name))
					{
						errors.Add(string.Format(Localization.Localizable.Messages.ConditionNameP0IsInvalid_AConditionNameMustBeginWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, field.Name));
						continue;
					}

					var newField = new RecordField
					{
						Name = field.Name,
						DataType = field.DataType,
						ParameterDescription = field.ParameterDescription ?? string.Empty
					};

					Layout.Fields.Add(newField);
				}

				// Restoring the saved fields means any invalid entry leaves the layout exactly as
				// it was before the call.
				if (errors.Any())
				{
					Layout.Fields.Clear();
					Layout.Fields.AddRange(originalFields);
				}
			}

			if (errors.Any())
			{
				return McpSetStateResponse.CreateFailure(
					new
					{
						Error = "ValidationError",
						Message = $"SetState completed with {errors.Count} validation errors",
						Errors = errors.ToArray()
					}, McpStateErrorType.Properties);
			}

			return McpSetStateResponse.CreateSuccess(null);
		}
		catch (Exception e)
		{
			// Any exception thrown inside the try block, not only a JSON parse error, is reported
			// as a DeserializationError of the Schema type.
			return McpSetStateResponse.CreateFailure(
				new
				{
					Error = "DeserializationError",
					Message = "SetState failed: The provided state does not follow the required schema. " + e.Message,
					Details = e.ToString()
				}, McpStateErrorType.Schema);
		}
	}
}
