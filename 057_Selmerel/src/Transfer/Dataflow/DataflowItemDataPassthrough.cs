#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selmerel.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using NJsonSchema;

#endregion

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	///     Represents the transformation which moves items from inbound stream to outbound stream
	/// </summary>
	[FlowTemplateName("Passthru")]
	public class DataflowItemDataPassthrough : DataflowItemDataExpressionListBase, ICanAddMember, ISupportsLineage, IUsesReferencedForPreview, ISupportsInboundMetaTransform, ISupportMcpTool, IRemovesMappedMemberRecordsWithAllNullValues
	{
		/// <summary>
		/// Transform types offered for inbound nodes of this step.
		/// </summary>
		public MetaObjectTransformType[] AllowedTransformations { get; } =
		{
			MetaObjectTransformType.Merge,
			MetaObjectTransformType.Route,
			MetaObjectTransformType.RouteMultiple,
			MetaObjectTransformType.Flatten,
			MetaObjectTransformType.Hide,
			MetaObjectTransformType.None
		};

		/// <summary>
		/// -1 means no referenced item is selected for preview.
		/// </summary>
		internal int PreviewIndex = -1;

		public ActionMetaTransform InboundTransform { get; set; } = new();

		/// <summary>
		/// Records to skip; zero skips none.
		/// </summary>
		public long SkipCount { get; set; }

		/// <summary>
		/// Records to pass on at most; zero means no limit.
		/// </summary>
		public long TopCount { get; set; }

		public bool RemoveMappedMemberRecordsWithAllNullValues { get; set; }

		public DataflowItemDataPassthrough()
		{
			Layout = new RecordLayout();
		}

		public override bool SupportsTreeLayout => true;

		protected override MetaUsage SingleMetaUsage => MetaUsage.Both;

		public override FieldPropertyTypes[] SupportedFieldProperties
			=> DataflowItemDataRecordTransformation.StandardFieldProperties;

		public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			return new PassthroughProcessor(context, this);
		}

		public override bool CanAddElement(string objectPath)
		{
			return true;
		}

		public override int PreviewReferencedIndex => PreviewIndex;

		protected override void OnRenamed(string oldName, string newName)
		{
			base.OnRenamed(oldName, newName);
			InboundTransform?.Renamed(oldName, newName);
		}

		public override void ActionModified(DesignerContext context)
		{
			base.ActionModified(context);
			// Drops inbound transforms that no longer match the layout after a design change.
			InboundTransform?.RemoveInvalid(InboundRawMeta);
		}


		#region ISupportsInboundMetaTransform implementation

		public IMetaObject InboundRawMeta => Layout;
		public string InboundPathPrefix => null;
		/// <summary>
		/// Inbound and outbound metadata are the same layout, so inbound transforms apply directly
		/// to it.
		/// </summary>
		public bool IsInboundMetaSameAsOutbound => true;

		#endregion

		#region ISupportMcpTool/AI State Management Methods

		/// <summary>
		/// Gets the JSON schema of Action.
		/// </summary>
		public virtual string GetSchemaForAction()
		{
			JsonSchema schema = JsonSchema.FromType<PassthroughActionState>();
			return schema.ToJson();
		}

		/// <summary>
		/// Validates and normalizes a path string for consistency
		/// </summary>
		/// <param name="pathString">The path string to validate</param>
		/// <param name="normalizedPath">The normalized ObjectPath</param>
		/// <returns>The normalized path string</returns>
		/// <exception cref="ArgumentException">Thrown when path is invalid</exception>
		private string ValidateAndNormalizePath(string pathString, out ObjectPath normalizedPath)
		{
			if (string.IsNullOrWhiteSpace(pathString))
			{
				throw new ArgumentException("Path cannot be empty or null");
			}

			var path = new ObjectPath(pathString);

			// Check if path is empty after parsing
			if (path.Nodes.Count == 0)
			{
				throw new ArgumentException("Path cannot be empty");
			}

			// Normalize: if path doesn't start with layout name, prepend it
			if (path.FirstNode.Name != Layout.Name)
			{
				var fullPath = $"{Layout.Name}.{pathString}";
				normalizedPath = new ObjectPath(fullPath);
				return fullPath;
			}

			normalizedPath = path;
			return pathString;
		}

		/// <summary>
		/// Gets the current state of Action.
		/// </summary>
		public virtual object GetState()
		{
			var metaTransformStates = new List<MetaTransformState>();

			// Process only MetaObjectNodeTransform instances from inbound transforms
			foreach (var transform in InboundTransform.Transforms.OfType<MetaObjectNodeTransform>())
			{
				var elementStates = new List<MetaElementTransformState>();

				// Process only MetaElementTransform instances from elements
				foreach (var element in transform.Elements.OfType<MetaElementTransform>())
				{
					elementStates.Add(new MetaElementTransformState
					{
						Name = element.Name,
						TransformType = element.TransformType,
						Expression = element.Expression ?? string.Empty,
						AllowInboundMapping = element.AllowInboundMapping
					});
				}

				var transformState = new MetaTransformState
				{
					Path = transform.Path ?? string.Empty,
					TransformationType = transform.TransformationType,
					ItemCount = transform.ItemCount,
					IsFlattened = transform.IsFlattened,
					PreFlattenedPath = transform.PreFlattenedPath ?? string.Empty,
					FilterExpression = transform.FilterExpression ?? string.Empty,
					DistinctExpression = transform.DistinctExpression ?? string.Empty,
					IsCaseSensitive = transform.IsCaseSensitive,
					Elements = elementStates
				};

				// Add route conditions for Route and RouteMultiple transformation types
				var routeConditionStates = new List<RouteConditionState>();
				foreach (DataflowRouteCondition routeCondition in transform.RouteConditions)
				{
					var routeConditionState = new RouteConditionState
					{
						Description = routeCondition.Description ?? string.Empty,
						ExpressionText = routeCondition.ExpressionText ?? string.Empty
					};
					routeConditionStates.Add(routeConditionState);
				}
				transformState.RouteConditions = routeConditionStates;

				// Add sort keys
				var sortKeyStates = new List<SortKeyState>();
				foreach (SortKey sortKey in transform.SortKeys.OfType<SortKey>())
				{
					var sortKeyState = new SortKeyState
					{
						FieldName = sortKey.FieldName ?? string.Empty,
						SortOrder = sortKey.SortOrder
					};
					sortKeyStates.Add(sortKeyState);
				}
				transformState.SortKeys = sortKeyStates;

				metaTransformStates.Add(transformState);
			}

			return new PassthroughActionState
			{
				InboundTransforms = metaTransformStates
			};
		}


		/// <summary>
		/// Sets the state of Action.
		/// </summary>
		/// <param name="state">The state string.</param>
		public virtual McpSetStateResponse SetState(string state)
		{
			try
			{
				var jsonSettings = new JsonSerializerSettings
				{
					MissingMemberHandling = MissingMemberHandling.Error,
				};

				// Empty input and a JSON "null" both end up as a null state and are reported as a
				// schema failure.
				var passthroughState = string.IsNullOrWhiteSpace(state)
					? null
					: JsonConvert.DeserializeObject<PassthroughActionState>(state, jsonSettings);

				if (passthroughState == null)
				{
					return McpSetStateResponse.CreateFailure(new
					{
						ErrorCode = "ValidationError",
						Message = "SetState failed: The provided state does not follow the required schema.",
						Details = "State object is null or could not be deserialized"
					}, McpStateErrorType.Schema);
				}

				// Clear existing transforms
				InboundTransform.Transforms.Clear();

				// Track success metrics
				var validationErrors = new List<string>();
				var createdFields = new List<string>();
				var createdPaths = new List<string>();

				// Apply inbound transforms
				if (passthroughState.InboundTransforms != null)
				{
					foreach (var transformState in passthroughState.InboundTransforms)
					{
						// Invalid entries are recorded and skipped so the rest of the state is
						// still applied.
						if (string.IsNullOrWhiteSpace(transformState.Path))
						{
							validationErrors.Add("Transform path cannot be empty");
							continue;
						}

						ObjectPath path;

						try
						{
							// Validate and normalize path
							var normalizedPath = ValidateAndNormalizePath(transformState.Path, out path);
							// Written back so the stored transform key, messages and created-field
							// names all use the full path.
							transformState.Path = normalizedPath; // Update to normalized path

							// Ensure the complete path structure exists by creating all missing intermediate paths
							if (!path.IsValid(Layout, Layout.Name, true))
							{
								CreatePathStructure(path);
								createdPaths.Add(transformState.Path);
							}
						}
						catch (ArgumentException ex)
						{
							validationErrors.Add($"Invalid path '{transformState.Path}': {ex.Message}");
							continue;
						}
						catch (Exception ex)
						{
							validationErrors.Add($"Failed to create path structure for '{transformState.Path}': {ex.Message}");
							continue;
						}

						// Two entries with the same normalized path share one transform, and the
						// later entry overwrites the earlier one.
						var transform = InboundTransform.Transforms.GetOrCreate(transformState.Path);
						transform.TransformationType = transformState.TransformationType;
						transform.ItemCount = transformState.ItemCount;
						transform.IsFlattened = transformState.IsFlattened;
						transform.PreFlattenedPath = transformState.PreFlattenedPath ?? string.Empty;
						transform.FilterExpression = transformState.FilterExpression ?? string.Empty;
						transform.DistinctExpression = transformState.DistinctExpression ?? string.Empty;
						transform.IsCaseSensitive = transformState.IsCaseSensitive;

						// Clear existing elements
						transform.Elements.Clear();

						// Apply elements
						if (transformState.Elements != null)
						{
							foreach (var elementState in transformState.Elements)
							{
								if (string.IsNullOrWhiteSpace(elementState.Name))
								{
									validationErrors.Add("Element name cannot be empty in transform");
									continue;
								}

								// Check if field exists, if not create it
								try
								{
									// Resolves the path each time so path.Meta points at the
									// layout that receives the new field.
									path.Validate(Layout);
									var targetLayout = (BaseLayout)path.Meta;

									// A missing target field is created with a data type guessed
									// from the element expression.
									if (!targetLayout.Fields.Contains(elementState.Name))
									{
										// Determine data type from expression (basic heuristic)
										var dataType = DetermineDataTypeFromExpression(elementState.Expression);

										var newField = targetLayout.CreateField();
										newField.Name = elementState.Name;
										newField.DataType = dataType;
										targetLayout.Fields.Add(newField);

										createdFields.Add($"{transformState.Path}.{elementState.Name}");
									}
								}
								catch (Exception ex)
								{
									validationErrors.Add($"Failed to create element '{elementState.Name}' in path '{transformState.Path}': {ex.Message}");
									continue;
								}

								var element = new MetaElementTransform
								{
									Name = elementState.Name,
									TransformType = elementState.TransformType,
									Expression = elementState.Expression ?? string.Empty,
									AllowInboundMapping = elementState.AllowInboundMapping
								};
								transform.Elements.Add(element);
							}
						}

						transform.RouteConditions.Clear();
						if (transformState.RouteConditions != null)
						{
							foreach (var routeConditionState in transformState.RouteConditions)
							{
								if (string.IsNullOrWhiteSpace(routeConditionState.ExpressionText))
								{
									validationErrors.Add("Route condition expression cannot be empty");
									continue;
								}

								var routeCondition = new DataflowRouteCondition
								{
									Description = routeConditionState.Description ?? string.Empty,
									ExpressionText = routeConditionState.ExpressionText ?? string.Empty
								};
								transform.RouteConditions.Add(routeCondition);
							}
						}

						transform.SortKeys.Clear();
						if (transformState.SortKeys != null)
						{
							// Sort keys do not create fields: an unknown field name is reported
							// and the key skipped.
							foreach (SortKeyState sortKeyState in transformState.SortKeys)
							{
								if (string.IsNullOrWhiteSpace(sortKeyState.FieldName))
								{
									validationErrors.Add("Sort key field name cannot be empty");
									continue;
								}

								// Check if the field exists in the target layout before creating the sort key
								// The field should exist since we validated the path above and created missing fields
								try
								{
									path.Validate(Layout);
									var targetLayout = (BaseLayout)path.Meta;

									if (!targetLayout.Fields.Contains(sortKeyState.FieldName))
									{
										// Sort keys might reference fields that do not exist
										validationErrors.Add($"Sort key field '{sortKeyState.FieldName}' does not exist in path '{transformState.Path}'");
										continue;
									}
								}
								catch (Exception ex)
								{
									validationErrors.Add($"Failed to validate sort key field '{sortKeyState.FieldName}' in path '{transformState.Path}': {ex.Message}");
									continue;
								}

								// Ascending is only the constructor value; the initializer sets
								// the requested order.
								var sortKey = new SortKey(sortKeyState.FieldName ?? string.Empty, SortOrder.Ascending)
								{
									SortOrder = sortKeyState.SortOrder
								};
								transform.SortKeys.Add(sortKey);
							}
						}
					}
				}

				var successMessage = BuildSuccessMessage(createdPaths, createdFields, validationErrors.Count);

				// Partial success is reported as a failure that still lists what was created,
				// because applied changes are kept.
				return validationErrors.Any()
					? McpSetStateResponse.CreateFailure(new
					{
						ErrorCode = "ValidationError",
						Message = $"SetState completed with {validationErrors.Count} validation errors",
						Details = successMessage,
						CreatedPaths = createdPaths.ToArray(),
						CreatedFields = createdFields.ToArray(),
						ValidationErrors = validationErrors.ToArray()
					}, McpStateErrorType.Properties)
					: McpSetStateResponse.CreateSuccess(new
					{
						Message = successMessage,
						CreatedPaths = createdPaths.ToArray(),
						CreatedFields = createdFields.ToArray()
					});
			}
			catch (Exception ex)
			{
				return McpSetStateResponse.CreateFailure(new
				{
					ErrorCode = "DeserializationError",
					Message = "SetState failed: The provided state does not follow the required schema. " + ex.Message,
					Details = ex.ToString()
				}, McpStateErrorType.Schema);
			}
		}

		/// <summary>
		/// Creates the complete path structure by building missing intermediate nodes
		/// </summary>
		/// <param name="path">The ObjectPath to create</param>
		private void CreatePathStructure(ObjectPath path)
		{
			BaseLayout currentLayout = Layout;
			var currentPath = string.Empty;

			// Process each node in the path
			for (int i = 0; i < path.Nodes.Count; i++)
			{
				var node = path.Nodes[i];
				// Builds the prefix one node at a time, checking each prefix of "A.B.C" in turn:
				// "A", "A.B", then "A.B.C".
				var testPath = i == 0 ? node.Name : $"{currentPath}.{node.Name}";

				// Check if the current path exists
				var testObjectPath = new ObjectPath(testPath);
				// When the first node is missing it is added as a child of the root layout, not as
				// the root itself.
				if (!testObjectPath.IsValid(Layout, Layout.Name, true))
				{
					// Path doesn't exist, create it
					var newLayout = currentLayout.CreateLayout();
					newLayout.Name = node.Name;

					// Add to the appropriate parent
					if (i == path.Nodes.Count - 1)
					{
						// This is the final node, add it to current layout
						currentLayout.Children.Add(newLayout);
					}
					else
					{
						// This is an intermediate node, add it and continue
						currentLayout.Children.Add(newLayout);
						currentLayout = newLayout;
					}
				}
				else
				{
					// Path exists, move to it for next iteration
					testObjectPath.Validate(Layout);
					// Existing nodes are stepped into so later missing nodes are added under the
					// right parent.
					currentLayout = (BaseLayout)testObjectPath.Meta;
				}

				currentPath = testPath;
			}
		}

		/// <summary>
		/// Basic heuristic to determine data type from expression
		/// </summary>
		/// <param name="expression">The expression to analyze</param>
		/// <returns>The determined data type</returns>
		private DataType DetermineDataTypeFromExpression(string expression)
		{
			if (string.IsNullOrWhiteSpace(expression))
			{
				return DataType.String;
			}

			// Simple heuristics
			if (expression.Contains("Sum(") || expression.Contains("Count(") || expression.Contains("Avg("))
			{
				return DataType.Decimal;
			}

			if (expression.Contains("Date(") || expression.Contains("DateTime("))
			{
				return DataType.Date;
			}

			// Any "==" or "True"/"False" text, even inside a string literal, makes the field
			// Boolean.
			if (expression.Contains("True") || expression.Contains("False") || expression.Contains("=="))
			{
				return DataType.Boolean;
			}

			if (expression.Contains("'") || expression.Contains("\""))
			{
				return DataType.String;
			}

			// Digits with a dot only; "1.2.3" also matches here.
			if (expression.Contains(".") && expression.All(c => char.IsDigit(c) || c == '.'))
			{
				return DataType.Decimal;
			}

			// Digits only, so a leading minus sign falls through to String.
			if (expression.All(char.IsDigit))
			{
				return DataType.Integer;
			}

			return DataType.String; // Default fallback
		}

		/// <summary>
		/// Builds a success message describing what was created
		/// </summary>
		/// <param name="createdPaths">List of created paths</param>
		/// <param name="createdFields">List of created fields</param>
		/// <param name="errorCount">Number of validation errors</param>
		/// <returns>Formatted success message</returns>
		private string BuildSuccessMessage(List<string> createdPaths, List<string> createdFields, int errorCount)
		{
			var messageParts = new List<string>();

			if (createdPaths.Any())
			{
				messageParts.Add($"Created {createdPaths.Count} path structure(s): {string.Join(", ", createdPaths)}");
			}

			if (createdFields.Any())
			{
				messageParts.Add($"Created {createdFields.Count} field(s): {string.Join(", ", createdFields)}");
			}

			if (errorCount > 0)
			{
				messageParts.Add($"{errorCount} validation error(s) occurred");
			}

			// The message only summarises; its counts come from the lists and errorCount passed
			// in.
			return messageParts.Any()
				? string.Join("; ", messageParts)
				: "State applied successfully with no changes required";
		}

		#endregion
	}
}
