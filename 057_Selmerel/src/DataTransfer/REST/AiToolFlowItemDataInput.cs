using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Wool;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.Transfer;
using NJsonSchema;

namespace Selmerel.DataTransfer.REST
{
	/// <summary>
	/// AI Tool Flow Item - Input (MCP Tool Server)
	/// Generates MCP tool dynamically from pipeline configuration
	/// </summary>
	[FlowTemplateName("AiToolInput")]
	public class AiToolFlowItemDataInput : DataflowItemDataValuesBase, 
		ISupportMcpTool,
		IHasLayout, 
		ICanAddMember, 
		IRefreshesLayout,
        ISupportsBuildingLayouts,
        ISupportsFieldEditor,
        ISupportsEmptyMeta,
        IFlowItemDataWithDualMetas
    {
		#region Constructors

		public AiToolFlowItemDataInput()
		{

		}

		#endregion

		/// <summary>
		/// it can be moved up if needed to DataflowItemData level
		/// </summary>
		/// <param name="context"></param>
		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			return new AiToolFlowItemDataInputProcessor(this, context);
		}

        public virtual FieldPropertyTypes[] SupportedFieldProperties => [
            FieldPropertyTypes.Name,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.ParameterDescription,
            FieldPropertyTypes.Required,
            FieldPropertyTypes.DefaultValue
        ];

        [XmlIgnore]
        public override IMetaObject Meta //By default, the meta will return the outbound meta, which for some items differs from the item meta
        {
            get
            {
                // Any read of Meta triggers the lazy Layout getter,
                // which creates the layout when it does not exist yet.
                var _ = Layout;
                return base.Meta;
            }
        }

        #region IsSmartObject
        [XmlIgnore]
        public IMetaObject DisplayMeta
        {
            get
            {
                // Use Layout.Meta if available, otherwise fall back to Meta
                return Layout?.Meta ?? Meta;
            }
        }

        [XmlIgnore]
        public IMetaObject OutboundMeta
        {
            get
            {
                // Use Layout.Meta if available, otherwise fall back to base Meta
                return Layout?.Meta ?? Meta;
            }
        }

        [XmlIgnore]
        public IMetaObject InboundMeta
        {
            get
            {
                // Use Layout.Meta if available
                return Layout?.Meta ?? Meta;
            }
        }
        #endregion

        #region Flow properties and methods

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SingleTransformation;
		
		protected override MetaUsage SingleMetaUsage => MetaUsage.Both;

        public override MetaUsage GetPathUsage(string objectPath)
        {
            if (string.IsNullOrEmpty(objectPath))
            {
                return SingleMetaUsage;
            }

            var itemLevelMeta = Layout?.Meta ?? Meta;
            var path = new ObjectPath(objectPath);
            if (!path.IsValid(itemLevelMeta))
            {
                // The path is validated against the layout meta when present, so a path unknown to
                // the tool fails with the item name.
                throw new TransferException(string.Format(Localizable.Messages.PathP0IsInvalid.Text, path), Name);
            }

            return GetPathUsage(path);
        }

        public virtual IReadOnlyList<DataType> SupportedDataTypes => SupportedTypes;

        public virtual bool IsDestination => false;

        public virtual bool RefreshEnabled => false;
        public virtual LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.None;

        public virtual bool RefreshDependent() => false;

        public virtual void RefreshItemDataLayout(IFlowContext context)
        {
            BuildLayout(context);
        }
        

        public virtual Task BuildLayoutAsync(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            BuildLayout(context, mode);
            return Task.CompletedTask;
        }
        #endregion

        #region IHasLayout

        public virtual bool SupportsTreeLayout => true; // Override to false to disable tree layout, each derived type can override this property

        [XmlElement("RecordLayout", typeof(RecordLayout))]
        public BaseLayout Layout 
        { 
            get
            {
                // The layout is created lazily only once Name is set, because the meta object is
                // named after the item; before that the getter returns null.
                if (_layout == null && !string.IsNullOrEmpty(Name))
                {
                    // Create default layout
                    _layout = new RecordLayout(new MetaObject(Name));
                    SyncParametersFromLayout();
                }
                return _layout;
            }
            set 
            { 
                _layout = value;
                if (_layout != null && !string.IsNullOrEmpty(Name))
                {
                    _layout.Name = Name;
                }

                // Always sync parameters when Layout is set (if we have a valid Layout with Fields)
                // This handles both deserialization (Name not yet set) and runtime updates (Name already set)
                SyncParametersFromLayout();
            }
        }

        public virtual BaseLayout GetLayout(string objectPath)
        {
            if (Layout == null)
            {
                BuildLayout(null);
            }

            if (SupportsTreeLayout && Layout != null)
            {
                // Handle tree layout scenario
                var path = new ObjectPath(objectPath);
                path.Validate(Layout);
                return (BaseLayout)path.Meta;
            }
            
            return Layout;
        }

        public virtual void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            // Don't override existing Layout if it already exists (e.g. from deserialization)
            if (Layout != null)
            {
                return;
            }

            var meta = new MetaObject(Name);
            Layout = new RecordLayout(meta);
        }
        #endregion

        #region Flow item data specific methods

        public virtual bool CanAddElement(string objectPath) => true;
        public virtual IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
        {
            var layout = GetLayout(objectPath);
            var newField = new RecordField
            {
                Name = layout.GetUniqueName(prefix == null ? template.Name : $"{prefix}{template.Name}"),
                DataType = template.DataType,
                Header = template.Name // Default header to parameter name
            };

            layout.Fields.Add(newField);
            SyncParametersFromLayout();
            return newField;
        }

        public virtual void RemoveElement(string elementPath)
        {
            var path = new ObjectPath(elementPath);
            var layout = GetLayout(elementPath);

            // A field name not present in the layout is ignored rather than raising.
            var fieldIndex = layout.Fields.IndexOf(path.LastNode.Name);
            if (fieldIndex >= 0)
            {
                layout.Fields.RemoveAt(fieldIndex);
                SyncParametersFromLayout();
            }
        }

        public virtual void RemoveAllElements(string objectPath)
        {
            var layout = GetLayout(objectPath);
            // Removes from the end so indices stay valid while the list shrinks.
            for (int i = layout.Fields.Count - 1; i >= 0; i--)
            {
                layout.Fields.RemoveAt(i);
            }
            SyncParametersFromLayout();
        }

        public virtual void AddElements(IMetaObject sourceMeta, ObjectPath endPath, string prefix = null)
        {
            var layout = GetLayout(endPath.ToStringWithoutDefault());
            
            foreach (var element in sourceMeta.Elements.Cast<IMetaElement>())
            {
                AddElement(endPath.ToStringWithoutDefault(), element, prefix);
            }
        }

        public virtual void ClearLayout(string objectPath)
        {
            var layout = GetLayout(objectPath);
            layout.ClearFields();
            layout.Children.Clear();
            layout.Referenced.Clear();
            SyncParametersFromLayout();
        }

        public virtual bool CanAddObject(string containerPath)
        {
            // AI Tool supports nested objects based on its current meta structure
            return SupportsTreeLayout;
        }

        public virtual IMetaObject AddObject(string containerPath, IMetaObject sourceMeta, AddObjectOptions options)
        {
            var container = GetLayout(containerPath);
            
            // Create new child/referenced layout based on source meta
            var childLayout = new RecordLayout(new MetaObject(sourceMeta.Name));
            
            // Handle naming with options
            string newName = string.IsNullOrWhiteSpace(options.NewName) 
                ? (options.NamePrefix ?? "") + sourceMeta.Name 
                : options.NewName;
            // The name is made unique within the container, so an existing name gets a different
            // one, not a replacement.
            childLayout.Name = container.GetUniqueName(newName);
            
            // Copy elements from source
            foreach (var element in sourceMeta.Elements.Cast<IMetaElement>())
            {
                var childField = new RecordField
                {
                    Name = element.Name,
                    DataType = element.DataType,
                };
                childLayout.Fields.Add(childField);
            }
            
            // Add to appropriate collection
            if (options.IsCollection)
            {
                container.Children.Add(childLayout);
            }
            else
            {
                container.Referenced.Add(childLayout);
            }

            return childLayout;
        }

        public virtual void RemoveObject(string objectPath)
        {
            var path = new ObjectPath(objectPath);
            path.Validate(Layout);
            
            var parentPath = path.GetParentPath();
            // The root layout has no parent, so it is never removed.
            if (parentPath == null)
            {
                return;
            }
            
            var parentLayout = GetLayout(parentPath.ToString());
            if (path.IsChild)
            {
                var childIndex = parentLayout.GetChildIndex(path.LastNode.Name);
                parentLayout.Children.RemoveAt(childIndex);
            }
            else
            {
                var referencedIndex = parentLayout.GetReferencedIndex(path.LastNode.Name);
                parentLayout.Referenced.RemoveAt(referencedIndex);
            }
        }

        public virtual void MakeSingleInstance(string objectPath)
        {
            var layout = GetLayout(objectPath);
            if (layout?.Parent == null)
            {
                return;
            }

            var parentMeta = layout.Parent;
            // Only a child collection is moved to referenced; a layout that is already single is
            // left as is.
            var memberType = parentMeta.GetMemberType(layout.Name);
            
            if (memberType == MemberType.Child)
            {
                parentMeta.Children.Remove(layout);
                parentMeta.Referenced.Add(layout);
            }
        }
        
        public virtual void MakeCollection(string objectPath)
        {
            var layout = GetLayout(objectPath);
            if (layout?.Parent == null)
            {
                return;
            }

            var parentMeta = layout.Parent;
            var memberType = parentMeta.GetMemberType(layout.Name);
            
            // Only a referenced object is moved into the child collections; other member types are
            // left as is.
            if (memberType == MemberType.Referenced)
            {
                parentMeta.Referenced.Remove(layout);
                parentMeta.Children.Add(layout);
            }
        }

        /// <summary>
        /// Sets runtime values from request data onto the item data layout.
        /// This updates the layout's parameter values with actual request values.
        /// </summary>
        /// <param name="requestRecord">The request record with runtime values</param>
        public void SetRuntimeValues(RecordObject requestRecord)
        {
            if (requestRecord == null)
            {
                return;
            }

            // Ensure Layout is initialized
            // Access Layout property to trigger lazy initialization
            var _ = Layout;

            // Create runtime data object from the request record
            _runtimeDataObject = new CDataObject(Meta);
            
            // Copy values from request record to runtime data object
            foreach (MetaElement element in Meta.Elements)
            {
                var value = requestRecord.GetValue(element.Name);
                if (value != null)
                {
                    _runtimeDataObject.SetValue(element.Name, value);
                }
            }
        }

        #endregion

        private BaseLayout _layout;
        private CDataObject _runtimeDataObject; // Runtime data object with actual request values

        /// <summary>
        /// Override BuildDataObject to return runtime data object if available,
        /// otherwise the default behavior.
        /// This is used when creating DocumentRecordPreprocessor to provide MCP request values.
        /// </summary>
        public override CDataObject BuildDataObject()
        {
            // Values from the current request win over defaults built from Parameters; cleared
            // whenever the fields change.
            if (_runtimeDataObject != null)
            {
                return _runtimeDataObject;
            }

            return base.BuildDataObject();
        }

        /// <summary>
        /// Syncs _parameters collection from Layout.Fields.
        /// Populates the Parameters collection based on Layout.Fields.
        /// </summary>
        private void SyncParametersFromLayout()
        {
            if (_layout?.Fields == null)
            {
                return;
            }

            // Clear current parameters and rebuild from layout
            Parameters.Clear();

            // Clear cached data object so it gets rebuilt with new parameters
            ResetDataObject();
            // Runtime values were built against the old field set; dropping them makes
            // BuildDataObject fall back to the rebuilt default object.
            _runtimeDataObject = null;

            // Create a parameter for each field in the layout
            foreach (var field in _layout.Fields.Cast<RecordField>())
            {
                var parameter = new ParameterInfoSingleValue
                {
                    Name = field.Name,
                    DataType = field.DataType,
                    Direction = ParameterDirection.Input
                };

                // Set default value from layout field if available
                if (field.DefaultValue != null)
                {
                    parameter.SetCurrentValue(field.DefaultValue);
                }

                AddParameter(parameter);
            }
        }

        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);

            // When fields are modified via parameters window, ensure the Layout reflects those changes
            if (_layout != null)
            {
                SyncParametersFromLayout();
            }
        }

        /// <summary>
        /// Validates the JSON structure and field names in the parsed object.
        /// </summary>
        private void ValidateJsonStructure(string jsonString)
        {
            try
            {
                var jsonLayout = new JsonLayout();
                jsonLayout.BuildMetaObjectFromText(jsonString);
                jsonLayout.Name = Layout.Name;
                // The model may add McpToolCallReason alongside the arguments; it is dropped
                // before comparison so it is never counted as an extra field.
                if (jsonLayout.Fields.Contains("McpToolCallReason"))
                {
                    jsonLayout.Fields.Remove("McpToolCallReason"); // Remove the McpToolCallReason field if it exists, as it's not part of the expected structure
                }

                // Check for missing or extra fields/references/children
                if (!ValidateStructureMatch(Layout.Meta, jsonLayout.Meta))
                {
                    var expectedFields = string.Join(", ", Layout.Fields.Cast<BaseField>().Select(f=>f.Name));
                    var receivedFields = string.Join(", ", jsonLayout.Fields.Cast<BaseField>().Select(f => f.Name));
                    throw new InvalidOperationException($"LLM response structure mismatch.\n" +
                        $"Expected fields: [{expectedFields}]\n" +
                        $"Received fields: [{receivedFields}]\n" +
                        $"Expected {Layout.Referenced.Count} referenced objects, received {jsonLayout.Referenced.Count}.\n" +
                        $"Expected {Layout.Children.Count} child collections, received {jsonLayout.Children.Count}.");
                }
            }
            catch (Exception ex) when (ex is not InvalidOperationException)
            {
                throw new InvalidOperationException($"Failed to parse LLM response as valid JSON: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Validates that two meta objects have matching field names and structure.
        /// </summary>
        private static bool ValidateStructureMatch(IMetaObject expected, IMetaObject received)
        {
            // Counts are compared first so a cheap mismatch fails early; equal counts with sorted,
            // equal names then mean the field sets match regardless of order.
            if (expected.Elements.Count != received.Elements.Count ||
                expected.Referenced.Count != received.Referenced.Count ||
                expected.Children.Count != received.Children.Count)
            {
                return false;
            }

            // Check field names
            var expectedFieldNames = expected.Elements
                .Cast<IMetaElement>()
                .Select(e => e.Name)
                .OrderBy(n => n)
                .ToList();
            
            var receivedFieldNames = received.Elements
                .Cast<IMetaElement>()
                .Select(e => e.Name)
                .OrderBy(n => n)
                .ToList();

            if (!expectedFieldNames.SequenceEqual(receivedFieldNames))
            {
                return false;
            }

            // Recursively check referenced objects
            foreach (var expectedRef in expected.Referenced.Cast<IMetaObject>())
            {
                // Nested objects are matched by name, not position, and checked recursively; any
                // missing or differing nested object fails the whole match.
                var receivedRef = received.Referenced
                    .Cast<IMetaObject>()
                    .FirstOrDefault(r => r.Name == expectedRef.Name);
                
                if (receivedRef == null || !ValidateStructureMatch(expectedRef, receivedRef))
                {
                    return false;
                }
            }

            // Recursively check child objects
            foreach (var expectedChild in expected.Children.Cast<IMetaObject>())
            {
                var receivedChild = received.Children
                    .Cast<IMetaObject>()
                    .FirstOrDefault(c => c.Name == expectedChild.Name);
                
                if (receivedChild == null || !ValidateStructureMatch(expectedChild, receivedChild))
                {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Builds a RecordObject from the MCP request properties using the command's layout structure.
        /// </summary>
        /// <param name="request">The MCP request containing raw properties</param>
        /// <returns>RecordObject built from request properties</returns>
		public RecordObject BuildRequestRecord(AiToolCallRequest request)
		{
			// Parse the MCP request JSON into the command's layout structure (returns IDataObject)
			ValidateJsonStructure(request.FunctionDefinition.ParameterValuesRaw);
			var reader = new ObjectJsonReader(Layout.Meta, request.FunctionDefinition.ParameterValuesRaw);
			var dataObject = reader.ReadObject();

			// Convert IDataObject to RecordObject so Validate() can access it with proper types
			var requestRecord = dataObject is CDataObject cDataObject
				? new RecordObject(cDataObject)
				: null;
			requestRecord ??= new RecordObject(Layout);
			return requestRecord;
		}

		/// <summary>
		/// Gets the schema definition for AI tool input actions.
		/// The schema defines the structure expected when using AiToolInput actions.
		/// </summary>
		public virtual string GetSchemaForAction()
		{
			// Use NJsonSchema.JsonSchema to generate from AiToolInputActionState class
			var	schema = JsonSchema.FromType<AiToolInputActionState>();
			return schema.ToJson();
		}

		/// <summary>
		/// Gets the current state of the AI tool input action configuration.
		/// Returns the action state including all field definitions.
		/// </summary>
		public virtual object GetState()
		{
			var fields = Layout.Fields.Cast<RecordField>()
				.Select(field => new AiToolInputFieldState
				{
					Name = field.Name,
					DataType = field.DataType,
					ParameterDescription = field.ParameterDescription ?? string.Empty
				})
				.ToList();

			return new AiToolInputActionState
			{
				Fields = fields
			};
		}

		/// <summary>
		/// Sets the state of the AI tool input action configuration.
		/// Updates the action state with the provided field definitions.
		/// </summary>
		/// <param name="state">JSON string containing the action state definition</param>
		/// <returns>MCP set state response with success/failure status</returns>
		public virtual McpSetStateResponse SetState(string state)
		{
			try
			{
				// Parse the JSON state using Newtonsoft.Json
				var jsonSettings = new JsonSerializerSettings
				{
					MissingMemberHandling = MissingMemberHandling.Error
				};				
				AiToolInputActionState actionState = null;				
				if (!string.IsNullOrWhiteSpace(state))
				{
					actionState = JsonConvert.DeserializeObject<AiToolInputActionState>(state, jsonSettings);
				}

				if (actionState == null)
				{
					return McpSetStateResponse.CreateFailure(new Wool.Error("ValidationError", "SetState failed: The provided state does not follow the required schema.", "State object is null or could not be deserialized"), McpStateErrorType.Schema);
				}

				var validationErrors = new List<string>();

				// Validate and update action state - validate fields if present
				if (actionState.Fields != null && actionState.Fields.Count > 0)
				{
					// Clear existing fields and add new ones; the old fields are put back when any entry is invalid
					var originalFields = Layout.Fields.ToArray();
					Layout.Fields.Clear();

					foreach (var fieldState in actionState.Fields)
					{
						// Validate field name
						if (string.IsNullOrWhiteSpace(fieldState.Name))
						{
							validationErrors.Add("Field name cannot be empty.");
							continue;
						}

						if (!Core.Common.IsValidName(fieldState.Name))
						{
							validationErrors.Add(string.Format(Localizable.Messages.ConditionNameP0IsInvalid_AConditionNameMustBeginWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, fieldState.Name));
							continue;
						}

						// Validate parameter description
						if (string.IsNullOrWhiteSpace(fieldState.ParameterDescription))
						{
							validationErrors.Add($"Parameter description cannot be empty for field '{fieldState.Name}'.");
							continue;
						}

						// Create new field
						var newField = new RecordField
						{
							Name = fieldState.Name,
							DataType = fieldState.DataType,
							ParameterDescription = fieldState.ParameterDescription
						};

						Layout.Fields.Add(newField);
					}

					if (validationErrors.Any())
					{
						Layout.Fields.Clear();
						Layout.Fields.AddRange(originalFields);
					}

					// Sync the parameters after updating fields
					SyncParametersFromLayout();
				}

				if (validationErrors.Any())
				{
					return McpSetStateResponse.CreateFailure(new Wool.Errors("ValidationError", $"SetState completed with {validationErrors.Count} validation errors", validationErrors.ToArray()), McpStateErrorType.Properties);
				}

				return McpSetStateResponse.CreateSuccess();
			}
			catch (Exception e)
			{
				return McpSetStateResponse.CreateFailure(new Wool.Error("DeserializationError", $"SetState failed: The provided state does not follow the required schema. {e.Message}", e.ToString()), McpStateErrorType.Schema);
			}
			
		}

		private static readonly IReadOnlyList<DataType> SupportedTypes = new[]
									{
										DataType.String,
										DataType.Integer,
										DataType.Integer,
										DataType.Decimal,
										DataType.Boolean,
										DataType.Date,
										DataType.DateOnly,
										DataType.TimeOnly,
										DataType.DateTimeWithOffset,
										DataType.ByteArray
									};

        /// <summary>
        /// Override the verification method of AI Tool Input flow item to add additional checks
        /// </summary>
        /// <param name="name"></param>
        /// <param name="verifier"></param>
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // Preview documents skip the description check so incomplete tools can still be
            // previewed.
            if(verifier.DocumentContext.IsPreviewDocument)
            {
                return;
            }

            foreach (RecordField field in Layout.Fields.Cast<RecordField>())
            {
                // Every field must carry a description, since it becomes the text the model sees
                // for that argument.
                if (string.IsNullOrEmpty(field.ParameterDescription))
                {
                    verifier.AddError(Name, "Parameter description cannot be empty in {0}.", field.Name);
                }
            }
        }

        public bool AllowEmptyInboundMeta => true;
		public bool AllowEmptyOutboundMeta => true;
	}
}
