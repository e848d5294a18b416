/*
 * Creates, edits, removes and lists the fields of a region in the report that the shared
 * operations object returns as current. The public edit, create, remove, list and auto-create
 * methods turn any exception into an error RmAgentServiceResponse. Each of them resolves the
 * region from a path and checks its inputs. It then changes the report through the document's
 * EditField, AddField, DeleteField or RenameItem calls. Position lookups by sample value go
 * through the field position service, whose TokenPosition result supplies the coordinates. After
 * most changes the field's values are read back from the layout viewer's lines, and batch create
 * and remove fold their per-item responses into one summary object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls.TextReport;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Works only through the report and viewer that the operations object hands out on each call,
    /// so every method acts on whatever report is current at that moment.
    /// </summary>
    public class FieldService
    {
        /// <summary>
        /// Supplies the current report, the layout viewer, region lines, field lookup, name and
        /// path validation and the region-not-found response used by every method here.
        /// </summary>
        private readonly ReportMinerMcpOperations _operations;
        /// <summary>
        /// Locates a field from sample text. On success its response Data is a TokenPosition, and
        /// both creation and position-by-value edits test for that type before using the result.
        /// </summary>
        private readonly FieldPositionService _fieldPositionService;

        public FieldService(ReportMinerMcpOperations operations, FieldPositionService fieldPositionService)
        {
            _operations = operations;
            _fieldPositionService = fieldPositionService;
        }

        /// <summary>
        /// Validation runs before the report is loaded, so a descriptor that lacks the member its
        /// operation needs is rejected without any lookup. The region must then resolve, and the
        /// field must exist in it, before the switch picks a handler.
        /// </summary>
        public RmAgentServiceResponse EditField(
            string fieldName,
            string regionPath,
            FieldEditOperationDescriptor editOperation)
        {
            try
            {
                // Validate parameters first
                var validationResponse = ValidateEditFieldOperationParameters(
                    fieldName,
                    editOperation);

                if (!validationResponse.IsSuccess)
                {
                    return validationResponse;
                }

                var report = _operations.GetCurrentReport();
                var region = report.GetLayout(regionPath);

                // A null region and the report's root layout are both answered as not found, so
                // fields are only edited inside regions below the root.
                if (region == null || region == report.ReportLayout)
                    return _operations.RegionNotFound(regionPath);

                var field = _operations.FindField(region, fieldName);
                if (field == null)
                {
                    return RmAgentServiceResponse.Error(
                        "FIELD_NOT_FOUND", $"Field '{fieldName}' not found in region '{region.Name}'.");
                }

                // The .Value reads on nullable descriptor members depend on the validation above
                // having rejected a missing value for the same operation type. Calling a handler
                // without that check would throw InvalidOperationException, which the catch below
                // would report by its type name.
                switch (editOperation.OperationType)
                {
                    case FieldEditOperationType.RenameField:
                        return RenameField(report, region, field, editOperation.NewName, fieldName);

                    case FieldEditOperationType.ChangeDataType:
                        return UpdateFieldDataType(report, region, field, editOperation.DataType.Value, fieldName);

                    case FieldEditOperationType.ChangePositionByValue:
                        return UpdateFieldPositionByValue(report, region, field, editOperation, fieldName);

                    case FieldEditOperationType.ChangePositionByCoordinates:
                        return UpdateFieldPositionByCoordinates(report, region, field, editOperation, fieldName);

                    case FieldEditOperationType.ChangePositionType:
                        return UpdateFieldPositionType(report, region, field, editOperation.PositionType.Value, fieldName);

                    case FieldEditOperationType.ChangePrecedingString:
                        return UpdateFieldPrecedingString(report, region, field, editOperation.PrecedingString, editOperation.PositionType, fieldName);

                    case FieldEditOperationType.ChangeLength:
                        return UpdateFieldLength(report, region, field, editOperation.Length.Value, fieldName);

                    case FieldEditOperationType.ChangeHeight:
                        return UpdateFieldHeight(report, region, field, editOperation.Height.Value, fieldName);

                    case FieldEditOperationType.ChangeAllProperties:
                        return UpdateAllFieldProperties(report, region, field, editOperation, fieldName);

                    // The error lists every name of FieldEditOperationType so the caller can see
                    // which operations exist.
                    default:
                        return RmAgentServiceResponse.Error(
                            "UNSUPPORTED_OPERATION",
                            $"Unsupported operation type '{editOperation.OperationType}'",
                            new { SupportedOperations = Enum.GetNames<FieldEditOperationType>() });
                }
            }
            catch (Exception ex)
            {
                // The exception's type name becomes the error code and its message the text, so
                // failures inside lookups or handlers still reach the caller as a response.
                return RmAgentServiceResponse.Error(
                    ex.GetType().Name, ex.Message);
            }
        }

        /// <summary>
        /// Checks only that the descriptor carries what its operation type needs. It does not look
        /// at the report, region or field, and it returns the first problem found. For example,
        /// ChangeLength with Length unset gives VALIDATION_ERROR before any other member is looked
        /// at.
        /// </summary>
        public RmAgentServiceResponse ValidateEditFieldOperationParameters(
            string fieldName,
            FieldEditOperationDescriptor editOperation)
        {
            // Null, empty and whitespace-only names are all rejected.
            if (string.IsNullOrWhiteSpace(fieldName))
            {
                return RmAgentServiceResponse.Error(
                    "VALIDATION_ERROR", "Field name is required.");
            }

            if (editOperation == null)
            {
                return RmAgentServiceResponse.Error(
                    "VALIDATION_ERROR", "Edit operation descriptor is required.");
            }

            switch (editOperation.OperationType)
            {
                case FieldEditOperationType.RenameField:
                    if (string.IsNullOrWhiteSpace(editOperation.NewName))
                        return RmAgentServiceResponse.Error("VALIDATION_ERROR", "New name is required for rename operation.");
                    break;

                case FieldEditOperationType.ChangeDataType:
                    if (!editOperation.DataType.HasValue)
                        return RmAgentServiceResponse.Error("VALIDATION_ERROR", "Data type is required for ChangeDataType operation.");
                    break;

                // Either a non-blank Value or a non-empty Values array passes here. Which of the
                // two is actually required depends on whether the region is a collection, and
                // UpdateFieldPositionByValue checks that later.
                case FieldEditOperationType.ChangePositionByValue:
                    if (string.IsNullOrWhiteSpace(editOperation.Value) && (editOperation.Values == null || editOperation.Values.Length == 0))
                        return RmAgentServiceResponse.Error("VALIDATION_ERROR", "Value or Values array is required for ChangePositionByValue operation.");
                    break;

                case FieldEditOperationType.ChangePositionByCoordinates:
                    // Both coordinates must be present. Length and height are not required because
                    // the coordinate handler keeps the field's current ones.
                    if (!editOperation.StartLine.HasValue || !editOperation.StartColumn.HasValue)
                        return RmAgentServiceResponse.Error("VALIDATION_ERROR", "StartLine and StartColumn are required for ChangePositionByCoordinates operation.");
                    break;

                case FieldEditOperationType.ChangePositionType:
                    if (!editOperation.PositionType.HasValue)
                        return RmAgentServiceResponse.Error("VALIDATION_ERROR", "Position type is required for ChangePositionType operation.");
                    break;

                case FieldEditOperationType.ChangePrecedingString:
                    // Only null is rejected, so an empty preceding string passes and is stored on
                    // the field.
                    if (editOperation.PrecedingString == null)
                        return RmAgentServiceResponse.Error("VALIDATION_ERROR", "Preceding string is required for ChangePrecedingString operation.");
                    break;

                case FieldEditOperationType.ChangeLength:
                    if (!editOperation.Length.HasValue)
                        return RmAgentServiceResponse.Error("VALIDATION_ERROR", "Length is required for ChangeLength operation.");
                    break;

                case FieldEditOperationType.ChangeHeight:
                    if (!editOperation.Height.HasValue)
                        return RmAgentServiceResponse.Error("VALIDATION_ERROR", "Height is required for ChangeHeight operation.");
                    break;

                case FieldEditOperationType.ChangeAllProperties:
                    // Counts the seven optional members that UpdateAllFieldProperties applies.
                    // NewName, Value and Values do not count, since that handler ignores them.
                    bool hasAnyProperty = editOperation.DataType.HasValue ||
                                          editOperation.PositionType.HasValue ||
                                          editOperation.PrecedingString != null ||
                                          editOperation.Length.HasValue ||
                                          editOperation.Height.HasValue ||
                                          editOperation.StartLine.HasValue ||
                                          editOperation.StartColumn.HasValue;
                    if (!hasAnyProperty)
                        return RmAgentServiceResponse.Error("VALIDATION_ERROR", "At least one property must be provided for ChangeAllProperties operation.");
                    break;

                default:
                    // Any operation type outside the cases above stops here with its own error
                    // code.
                    return RmAgentServiceResponse.Error("UNSUPPORTED_OPERATION_TYPE", $"Unsupported operation type: {editOperation.OperationType}");
            }

            return RmAgentServiceResponse.Success();
        }

        /// <summary>
        /// Renames through the document rather than by setting the name directly. The new name is
        /// checked again here, and a name already used in the same region is refused.
        /// </summary>
        private RmAgentServiceResponse RenameField(
            UdDocument report,
            ReportLayout region,
            ReportLayoutField field,
            string newName,
            string oldName)
        {
            if (string.IsNullOrWhiteSpace(newName))
            {
                return RmAgentServiceResponse.Error(
                    "MISSING_NEW_NAME",
                    "New name is required for rename operation, Provide a valid new name for the field");
            }

            // Looks up the new name in the same region only, so a name used in another region does
            // not block the rename.
            if (_operations.FindField(region, newName) != null)
            {
                return RmAgentServiceResponse.Error(
                    "FIELD_ALREADY_EXISTS", $"Field '{newName}' already exists in region '{region.Name}'.");
            }

            // The item path combines the region's path from the root layout with the field's
            // stored name, which is the form RenameItem expects for locating the field.
            var path = new ObjectPath(ObjectPath.GetPathForObject(report.ReportLayout, region), field.Name);
            report.RenameItem(path, newName);

            return RmAgentServiceResponse.Success(
                $"Field '{oldName}' renamed to '{newName}' successfully.",
                new { OldName = oldName, NewName = newName });
        }

        /// <summary>
        /// Every property update follows the same order: clone the field through XML serialization,
        /// change the live field, then pass both to report.EditField. Cloning after the assignment
        /// would make the old and new states equal.
        /// </summary>
        private RmAgentServiceResponse UpdateFieldDataType(
            UdDocument report,
            ReportLayout region,
            ReportLayoutField field,
            DataType dataType,
            string fieldName)
        {
            var oldField = XmlConverter.CloneWithXmlSerialization(field);
            field.DataType = dataType;
            report.EditField(region, field, oldField);

            return RmAgentServiceResponse.Success(
                $"Field '{fieldName}' data type updated to '{dataType}' successfully.", new { FieldName = fieldName, DataType = dataType });
        }

        /// <summary>
        /// Finds a new position from sample text. Collection regions need the Values array, and
        /// other regions need the single Value. When the needed input is missing, the error carries
        /// region text to pick from: five instances for a collection region and one otherwise.
        /// </summary>
        private RmAgentServiceResponse UpdateFieldPositionByValue(
            UdDocument report,
            ReportLayout region,
            ReportLayoutField field,
            FieldEditOperationDescriptor editOperation,
            string fieldName)
        {
            var oldField = XmlConverter.CloneWithXmlSerialization(field);

            // Parser for searching for field position
            var path = ObjectPath.GetPathForObject(report.ReportLayout, region).ToString();
            var viewer = _operations.GetUdLayoutViewer();
            // Always replaced by one of the two branches below, so this empty response is never
            // returned.
            RmAgentServiceResponse result = new();
            if (region.IsCollection())
            {
                if (editOperation.Values == null || editOperation.Values.Length == 0)
                {
                    return RmAgentServiceResponse.Error(
                        "MISSING_VALUES_ARRAY",
                        "Values array is required for tabular regions when updating position by value, Provide a values array from region text.",
                        new { RegionText = GetRegionText(path, 1, 5) });
                }

                //find position in collection region
                result = _fieldPositionService.FindFieldPositionInCollectionRegion(fieldName, null,
                    editOperation.Values, region, report, viewer);
            }
            else
            {
                if (string.IsNullOrWhiteSpace(editOperation.Value))
                {
                    return RmAgentServiceResponse.Error(
                        "MISSING_VALUE",
                        "Value is required for non-tabular regions when updating position by value, Provide a value for non-collection regions",
                        new { RegionText = GetRegionText(path, 1, 1) });
                }

                //find positin in text region
                var lines = _operations.GetRegionLines(viewer, report, region);
                // Text regions are searched line by line with an empty preceding string. For
                // example, Value "INV-001" is looked up in the region's lines with no anchor text.
                result = _fieldPositionService.FindFieldPositionInText(fieldName, editOperation.Value,
                    string.Empty, lines);
            }

            // Any response whose Data is not a TokenPosition, including lookup errors, is returned
            // unchanged. Only the clone exists at that point, so the report is untouched.
            if (result.Data is not TokenPosition tokenData)
                return result;

            // Start, length and line count all come from the found token. The position type is
            // then set to Specified rather than taken from tokenData.FieldPositionType, which is
            // what field creation uses.
            field.StartColumn = tokenData.StartColumn;
            field.StartLine = tokenData.StartLine;
            field.Length = tokenData.Length;
            field.LineCount = tokenData.LineCount;
            field.PositionType = FieldPositionType.Specified;

            // Commits the change and passes the clone as the previous state.
            report.EditField(region, field, oldField);

            var updatedValues = GetFieldValues(region, field);
            return RmAgentServiceResponse.Success(
                "Field '" + fieldName + "' position updated by value successfully.",
                new { FieldName = fieldName, OperationType = "ChangePositionByValue", ExtractedValues = updatedValues });
        }

        /// <summary>
        /// Moves only the start line and column. Length, line count and data type stay as they are,
        /// and the position type becomes Specified.
        /// </summary>
        private RmAgentServiceResponse UpdateFieldPositionByCoordinates(
            UdDocument report,
            ReportLayout region,
            ReportLayoutField field,
            FieldEditOperationDescriptor editOperation,
            string fieldName)
        {
            // Repeats the validation check so this method stands on its own. The error echoes the
            // field's current coordinates so the caller can adjust from them.
            if (!editOperation.StartLine.HasValue || !editOperation.StartColumn.HasValue)
            {
                return RmAgentServiceResponse.Error(
                    "MISSING_COORDINATES",
                    "StartLine and StartColumn are required for coordinate-based positioning, Provide both StartLine and StartColumn values",
                    new { CurrentCoordinates = new { StartLine = field.StartLine, StartColumn = field.StartColumn } });
            }

            var oldField = XmlConverter.CloneWithXmlSerialization(field);

            field.StartLine = editOperation.StartLine.Value;
            field.StartColumn = editOperation.StartColumn.Value;
            field.PositionType = FieldPositionType.Specified;

            report.EditField(region, field, oldField);

            var updatedValues = GetFieldValues(region, field);
            return RmAgentServiceResponse.Success(
                $"Field '{fieldName}' position updated to coordinates ({editOperation.StartLine.Value}, {editOperation.StartColumn.Value}) successfully.",
                new { FieldName = fieldName, StartLine = editOperation.StartLine.Value, StartColumn = editOperation.StartColumn.Value, ExtractedValues = updatedValues });
        }

        /// <summary>
        /// Changes only how the field is positioned. The stored coordinates and preceding string
        /// are left as they are.
        /// </summary>
        private RmAgentServiceResponse UpdateFieldPositionType(
            UdDocument report,
            ReportLayout region,
            ReportLayoutField field,
            FieldPositionType positionType,
            string fieldName)
        {
            var oldField = XmlConverter.CloneWithXmlSerialization(field);
            field.PositionType = positionType;

            report.EditField(region, field, oldField);

            // Values are read after EditField, so they reflect the new position type.
            var updatedValues = GetFieldValues(region, field);
            return RmAgentServiceResponse.Success(
                $"Field '{fieldName}' position type updated to '{positionType}' successfully.",
                new { FieldName = fieldName, PositionType = positionType, ExtractedValues = updatedValues });
        }

        /// <summary>
        /// Sets the anchor text and the position type together so the new string is actually used.
        /// </summary>
        private RmAgentServiceResponse UpdateFieldPrecedingString(
            UdDocument report,
            ReportLayout region,
            ReportLayoutField field,
            string precedingString,
            FieldPositionType? positionType,
            string fieldName)
        {
            var oldField = XmlConverter.CloneWithXmlSerialization(field);
            field.PrecedingString = precedingString;

            // When no position type is given it defaults to UsePrecedingString. For example,
            // PrecedingString "Total:" with no PositionType yields UsePrecedingString, while an
            // explicit Specified keeps Specified.
            field.PositionType = positionType ?? FieldPositionType.UsePrecedingString;

            report.EditField(region, field, oldField);

            var updatedValues = GetFieldValues(region, field);
            return RmAgentServiceResponse.Success("Field '" + fieldName + "' preceding string updated successfully.",
                new { FieldName = fieldName, PrecedingString = precedingString, ExtractedValues = updatedValues });
        }

        /// <summary>
        /// Sets the field width to the given value, with no range check here. Any limits are left
        /// to EditField and the value read-back.
        /// </summary>
        private RmAgentServiceResponse UpdateFieldLength(
            UdDocument report,
            ReportLayout region,
            ReportLayoutField field,
            long length,
            string fieldName)
        {
            var oldField = XmlConverter.CloneWithXmlSerialization(field);
            field.Length = length;

            report.EditField(region, field, oldField);

            var updatedValues = GetFieldValues(region, field);
            return RmAgentServiceResponse.Success(
                $"Field '{fieldName}' length updated to {length} successfully.",
                new { FieldName = fieldName, Length = length, ExtractedValues = updatedValues });
        }

        /// <summary>
        /// Height is stored as the field's LineCount. For example, a height of 3 makes the field
        /// span three lines from its start line.
        /// </summary>
        private RmAgentServiceResponse UpdateFieldHeight(
            UdDocument report,
            ReportLayout region,
            ReportLayoutField field,
            int height,
            string fieldName)
        {
            var oldField = XmlConverter.CloneWithXmlSerialization(field);
            field.LineCount = height;

            report.EditField(region, field, oldField);

            var updatedValues = GetFieldValues(region, field);
            return RmAgentServiceResponse.Success(
                $"Field '{fieldName}' height updated to {height} lines successfully.",
                new { FieldName = fieldName, Height = height, ExtractedValues = updatedValues });
        }

        /// <summary>
        /// Applies only the members that were supplied and keeps the rest. Everything goes into one
        /// EditField call against a single clone, so the whole set is recorded as one edit.
        /// </summary>
        private RmAgentServiceResponse UpdateAllFieldProperties(
            UdDocument report,
            ReportLayout region,
            ReportLayoutField field,
            FieldEditOperationDescriptor editOperation,
            string fieldName)
        {
            var oldField = XmlConverter.CloneWithXmlSerialization(field);

            // Update each provided property
            if (editOperation.DataType.HasValue)
            {
                field.DataType = editOperation.DataType.Value;
            }

            // Unlike the coordinate operation, giving StartLine or StartColumn here does not force
            // the position type to Specified. The type changes only when PositionType is supplied.
            if (editOperation.PositionType.HasValue)
            {
                field.PositionType = editOperation.PositionType.Value;
            }

            if (editOperation.PrecedingString != null)
            {
                field.PrecedingString = editOperation.PrecedingString;
            }

            if (editOperation.Length.HasValue)
            {
                field.Length = editOperation.Length.Value;
            }

            if (editOperation.Height.HasValue)
            {
                field.LineCount = editOperation.Height.Value;
            }

            if (editOperation.StartLine.HasValue)
            {
                field.StartLine = editOperation.StartLine.Value;
            }

            if (editOperation.StartColumn.HasValue)
            {
                field.StartColumn = editOperation.StartColumn.Value;
            }

            report.EditField(region, field, oldField);

            var updatedValues = GetFieldValues(region, field);
            return RmAgentServiceResponse.Success("Field '" + fieldName + "' properties updated successfully.",
                new { FieldName = fieldName, OperationType = "ChangeAllProperties", ExtractedValues = updatedValues });
        }

        /// <summary>
        /// Removes each named field from one region and always reports success for the batch.
        /// Per-name outcomes are carried in the summary.
        /// </summary>
        public RmAgentServiceResponse RemoveField(
            string[] fieldNames,
            string regionPath)
        {
            try
            {
                var report = _operations.GetCurrentReport();
                var region = regionPath == null ? report.ReportLayout : report.GetLayout(regionPath);

                // As in EditField, the root layout counts as not found.
                if (region == null || region == report.ReportLayout)
                    return _operations.RegionNotFound(regionPath);

                if (fieldNames == null || fieldNames.Length == 0)
                {
                    // The error lists the region's current field names so the caller can choose
                    // from them.
                    return RmAgentServiceResponse.Error(
                        "VALIDATION_ERROR",
                        "At least one field name is required.",
                        new
                        {
                            RegionFieldName = region.Fields.GetNames()
                        });
                }

                // ToList makes every removal run now, in array order. Each TryRemoveField catches
                // its own exception, so one failure does not stop the rest. A repeated name is
                // found the first time and reported as FIELD_NOT_FOUND the second time.
                var results = fieldNames.Select(fieldName => TryRemoveField(fieldName, region, report))
                    .ToList();
                var summary = GenerateSummary(fieldNames.Length, results);

                return RmAgentServiceResponse.Success(
                    "Field removal operation completed.", summary);
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error(
                    ex.GetType().Name, ex.Message);
            }
        }

        /// <summary>
        /// Handles one name and returns a response instead of throwing, so the batch can count it
        /// as failed.
        /// </summary>
        private RmAgentServiceResponse TryRemoveField(string name, ReportLayout region, UdDocument report)
        {
            try
            {
                var field = _operations.FindField(region, name);
                if (field == null)
                {
                    // The not-found error carries the region's remaining field names, which
                    // reflect any removals already made earlier in the same batch.
                    return RmAgentServiceResponse.Error(
                        "FIELD_NOT_FOUND", $"Field not found in region '{region.Name}'.", new
                        {
                            RegionFieldName = region.Fields.GetNames()
                        });
                }

                report.DeleteField(region, field);
                return RmAgentServiceResponse.Success(
                    $"Field '{name}' removed successfully from region '{region.Name}'.",
                    new { FieldName = name, RegionName = region.Name });
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error(ex.GetType().Name,
                    "Error removing field '" + name + "': " + ex.Message);
            }
        }

        /// <summary>
        /// Lists field settings for a region. This method accepts any path that validates and
        /// resolves, including the root layout, which EditField and CreateFields refuse. A blank
        /// fieldName returns every field, and a given name must match exactly.
        /// </summary>
        public RmAgentServiceResponse GetFieldInfos(
            string regionPath,
            string fieldName)
        {
            try
            {
                var validatePath = _operations.ValidateRegionPath(regionPath);
                if (!validatePath.IsSuccess)
                {
                    return validatePath;
                }

                var report = _operations.GetCurrentReport();
                var region = report.GetLayout(regionPath);

                if (region == null)
                    return _operations.RegionNotFound(regionPath);

                List<ReportFieldDescriptor> fieldDescriptors;
                IEnumerable<BaseField> fields;
                if (!string.IsNullOrWhiteSpace(fieldName))
                {
                    // If no field matches, the result is an empty list and still a success, for
                    // example "Retrieved 0 field(s)".
                    fields = region.Fields.ToArray().Where(field => field.Name == fieldName);
                }
                else
                {
                    fields = region.Fields.ToArray();
                }

                // Cast throws InvalidCastException if the region holds a field of another
                // BaseField type. The catch below turns that into an error for the whole call.
                fieldDescriptors = fields.Cast<ReportLayoutField>().Select(field => new ReportFieldDescriptor
                {
                    Name = field.Name,
                    DataType = field.DataType,
                    PositionType = field.PositionType,
                    PrecedingString = field.PrecedingString,
                    Length = field.Length,
                    Height = field.LineCount,
                    StartLine = field.StartLine,
                    StartColumn = field.StartColumn
                }).ToList();

                return RmAgentServiceResponse.Success(
                    $"Retrieved {fieldDescriptors.Count} field(s) from region '{regionPath}'",
                    fieldDescriptors);
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error(
                    ex.GetType().Name, ex.Message);
            }
        }

        /// <summary>
        /// Creates several fields in one region. The path is validated before the field array is
        /// checked. Each descriptor is then tried on its own, and the results are returned as a
        /// summary.
        /// </summary>
        public RmAgentServiceResponse CreateFields(
            ReportFieldCreateDescriptor[] fields,
            string regionPath)
        {
            try
            {
                var regionResponse = _operations.ValidateRegionPath(regionPath);
                if (!regionResponse.IsSuccess)
                {
                    return regionResponse;
                }

                if (fields == null || fields.Length == 0)
                {
                    return RmAgentServiceResponse.Error("VALIDATION_ERROR", "At least one field name is required.");
                }

                var report = _operations.GetCurrentReport();
                var region = report.GetLayout(regionPath);

                // The root layout is refused, so fields are only created inside regions below the
                // root.
                if (region == null || region == report.ReportLayout)
                    return _operations.RegionNotFound(regionPath);

                var results = fields
                    .Select(fieldDef => TryCreateField(fieldDef, region, report))
                    .ToList();

                var summary = GenerateSummary(fields.Length, results);

                return RmAgentServiceResponse.Success(
                    "Field creation completed.", summary);
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error(
                    ex.GetType().Name, ex.Message);
            }
        }

        /// <summary>
        /// Builds one field from a name and sample text. It validates the name and sample, refuses
        /// duplicates, locates the sample, then builds the field from the found TokenPosition.
        /// After guessing a data type it adds the field to the report and reads back the values it
        /// now extracts.
        /// </summary>
        private RmAgentServiceResponse TryCreateField(ReportFieldCreateDescriptor fieldDef, ReportLayout region,
            UdDocument report)
        {
            try
            {
                var isCollection = region.IsCollection();

                // In a collection region only the first entry of Values is validated, otherwise
                // Value is. A null Values in a collection region makes FirstOrDefault throw, and
                // the catch turns that into an error for this field alone.
                var validationResponse = ValidateCreateFieldParameters(fieldDef.Name,
                    region.IsCollection() ? fieldDef.Values.FirstOrDefault() : fieldDef.Value);
                if (!validationResponse.IsSuccess)
                {
                    return validationResponse;
                }

                if (_operations.FindField(region, fieldDef.Name) != null)
                {
                    return RmAgentServiceResponse.Error(
                        "FIELD_ALREADY_EXISTS", $"Field '{fieldDef.Name}' already exists in region '{region.Name}'.");
                }

                var viewer = _operations.GetUdLayoutViewer();
                var lines = _operations.GetRegionLines(viewer, report, region);

                RmAgentServiceResponse fieldPositionResponse;

                if (isCollection)
                {
                    // Collection regions search with both Value and the Values array. Text regions
                    // use Value together with the preceding string.
                    fieldPositionResponse = _fieldPositionService.FindFieldPositionInCollectionRegion(fieldDef.Name,
                        fieldDef.Value, fieldDef.Values, region, report, viewer);
                }
                else
                {
                    fieldPositionResponse = _fieldPositionService.FindFieldPositionInText(fieldDef.Name, fieldDef.Value,
                        fieldDef.PrecedingString, lines);
                }

                // A failed or non-position lookup is returned as this field's result, and nothing
                // is added to the report.
                if (fieldPositionResponse.Data is not TokenPosition tokenData)
                {
                    return fieldPositionResponse;
                }

                // Unlike position-by-value edits, the position type here comes from the lookup
                // result. The caller's preceding string is stored as given.
                var field = new ReportLayoutField
                {
                    Name = fieldDef.Name,
                    PositionType = tokenData.FieldPositionType,
                    PrecedingString = fieldDef.PrecedingString,
                    StartColumn = tokenData.StartColumn,
                    StartLine = tokenData.StartLine,
                    Length = tokenData.Length,
                    LineCount = tokenData.LineCount
                };

                // The data type is guessed from the same samples used for positioning: the Values
                // array for a collection region, or a one-element array holding Value.
                FileLayoutBuilder.GuessFieldDataType(field, isCollection ? fieldDef.Values : [fieldDef.Value]);

                // A guessed type that is unsupported or unknown falls back to String, so the
                // created field always has a usable data type.
                if (!ReportLayoutField.IsDataTypeSupported(field.DataType) || field.IsDataTypeUnknown)
                {
                    field.DataType = DataType.String;
                }

                report.AddField(field, region);

                var values = GetFieldValues(region, field);

                return RmAgentServiceResponse.Success("Field '" + fieldDef.Name + "' created successfully",
                    new
                    {
                        FieldName = fieldDef.Name,
                        RegionName = region.Name,
                        DataType = field.DataType,
                        ExtractedValues = values
                    });
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error(
                    ex.GetType().Name, $"Failed to create field '{fieldDef.Name}': {ex.Message}");
            }
        }

        /// <summary>
        /// Reads every value the field extracts, one entry per matching range. For example, a
        /// collection region with three rows gives three strings. Ranges are matched by field name,
        /// so this must run after the rename, edit or add has been committed.
        /// </summary>
        public string[] GetFieldValues(ReportLayout layout, ReportLayoutField field)
        {
            var tokenParser = _operations.GetUdLayoutViewer();
            // Ranges are computed over the viewer's current lines. The reader is built over the
            // same lines, starting at index 0, so each range can be read back as text.
            var layoutRanges = tokenParser.Report.GetLayoutRanges(layout, tokenParser.Lines, true);
            var reader = new Selmerel.DataProvider.ReportFile.ReportArrayReader(tokenParser.Lines, 0);
            return layoutRanges.SelectMany(item => item.FieldRanges).Where(fr => fr.Field.Name == field.Name)
                .Select(range => layout.GetValueStr(reader, range)).ToArray();
        }

        /// <summary>
        /// Name rules are left to the operations object. The sample value only has to be non-blank,
        /// and the error points the caller to GetRegionText.
        /// </summary>
        public RmAgentServiceResponse ValidateCreateFieldParameters(string fieldName, string fieldValue)
        {
            var nameValidation = _operations.ValidateName(fieldName, "Field Name");
            if (!nameValidation.IsSuccess)
            {
                return nameValidation;
            }

            if (string.IsNullOrWhiteSpace(fieldValue))
            {
                return RmAgentServiceResponse.Error(
                    "VALIDATION_ERROR", "Field value is required, Use 'GetRegionText' to retrieve relevant value.");
            }

            return RmAgentServiceResponse.Success();
        }

        /// <summary>
        /// totalFields is the input count, while successful and failed are counted from the
        /// per-item responses. The full responses are included so each failure keeps its own code
        /// and message.
        /// </summary>
        private object GenerateSummary(int totalFields, List<RmAgentServiceResponse> results)
        {
            return new
            {
                totalFields,
                successful = results.Count(r => r.IsSuccess),
                failed = results.Count(r => !r.IsSuccess),
                results = results.ToArray()
            };
        }

        /// <summary>
        /// Takes a region object rather than a path and lets the document create fields from the
        /// viewer's lines.
        /// </summary>
        public RmAgentServiceResponse AutoCreateFields(ReportLayout region)
        {
            try
            {
                var viewer = _operations.GetUdLayoutViewer();
                var report = _operations.GetCurrentReport();
                report.AutoCreateFields(viewer.Lines, region);
                // The counts are the region's total field count after auto-creation, including any
                // fields it already had. failed is always zero, and the results entry is one
                // sentence listing every field name.
                var excludedField = new
                {
                    totalFields = region.Fields.Count,
                    successful = region.Fields.Count,
                    failed = 0,
                    results =
                        $"Fields (i.e. {string.Join(", ", region.Fields.GetNames())}) Created Successfully for {region.Name}."
                };

                return RmAgentServiceResponse.Success(
                    $"Auto-created {region.Fields.Count} fields for region '{region.Name}'",
                    excludedField);
            }
            catch (Exception ex)
            {
                return RmAgentServiceResponse.Error(ex.GetType().Name, ex.Message);
            }
        }

        /// <summary>
        /// Creates a new RegionService on each call and returns its lines. Any response whose Data
        /// is not a List&lt;string&gt;, including an error, becomes an empty array, so the error
        /// payloads above never fail because of missing region text.
        /// </summary>
        public string[] GetRegionText(string regionPath, int startAt, int instanceCount)
        {
            var regionService = new RegionService(_operations);
            var response = regionService.GetRegionContent(regionPath, startAt, instanceCount);
            if (response.Data is List<string> list)
                return list.ToArray();
            return [];
        }
    }
}
