/*
 * Maps one field of a flow document item map straight from a source record to a destination
 * record. The map constructor copies the start and end paths and marks the mapper verified without
 * a Verify pass. For data links it also picks a metadata transform (field name, header or data
 * type) from the map's value type. Process gets the source object and reads either that metadata
 * or the element value. It converts the value to the destination field type when needed and writes
 * it, then copies matching messages from source to destination unless ClearErrorMessages is set.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class FlowFieldMapper : DirectFieldMapper
    {
        public FlowFieldMapper()
        {
        }

        /// <summary>
        /// Used by Clone; the base copy constructor handles the inherited members and only
        /// ClearErrorMessages is copied here.
        /// </summary>
        private FlowFieldMapper(FlowFieldMapper source) : base(source)
        {
            ClearErrorMessages = source.ClearErrorMessages;
        }

        public FlowFieldMapper(FlowDocumentItemMap map, bool clearMessage)
        {
            SourceFieldPath = map.Start;
            SourcePath = map.StartPath;

            DestinationFieldPath = map.End;
            DestinationPath = map.EndPath;

            ClearErrorMessages = clearMessage;

            // The mapper is marked verified and validated at construction rather than through a
            // Verify pass.
            VerificationStatus = VerificationStatus.VerifiedSuccessfully;
            IsValidated = true;
            MapType = map.MapLinkType;

            // Plain values and non-data links keep no transform function; for example, a Data link
            // whose value type is FieldHeader gets _FieldHeader.
            if (map.MapValueType == MapValueType.Value || map.MapLinkType != MapType.Data)
                return;

            switch (map.MapValueType)
            {
                case MapValueType.FieldName:
                    TransformFunctionName = TransformationFunction._FieldName;
                    break;
                
                case MapValueType.FieldHeader:
                    TransformFunctionName = TransformationFunction._FieldHeader;
                    break;
                
                case MapValueType.FieldDataType:
                    TransformFunctionName = TransformationFunction._FieldDataType;
                    break;
                
                default:
                    TransformFunctionName = TransformFunctionName;
                    break;
            }

            // A TransformationFunction is created only when a name was chosen, and it is given the
            // TransformExpressionText the mapper already holds.
            if (!string.IsNullOrEmpty(TransformFunctionName))
                TransformationFunction = new TransformationFunction(this, TransformFunctionName, TransformExpressionText);
        }

        public MapType MapType { get; set; }
        public bool ClearErrorMessages { get; set; }

        public override object Clone()
        {
            return new FlowFieldMapper(this);
        }

        /// <summary>
        /// Returns the SourcePaths property as it stands and does not consult the context or the
        /// interpreter.
        /// </summary>
        public override ObjectPath[] GetSourcePaths(IMapContext context, RulesEngine.NetInterpreter interpreter)
        {
            return SourcePaths;
        }

        public override void Process(IDataflowTask args, IDataObject obj = null)
        {
            // When no object is passed in, the source object is taken from the task; if that is
            // null, processing ends with nothing written.
            obj ??= GetSourceObject(args);

            if (obj == null)
                return;

            // A transform name switches from the element's stored value to metadata about the
            // element itself.
            var value = !string.IsNullOrWhiteSpace(TransformFunctionName)
                ? GetTransformFunctionValue(obj)
                : obj.GetValue(ElementIndex);

            // Null and values already of FieldType are stored as they are, and BlobKey values also
            // skip conversion; everything else goes through ChangeType.
            if (value == null || value.GetType() == FieldType)
            {
                args.Destination[DestinationFieldIndex] = value;
            }
            else
            {
                args.Destination[DestinationFieldIndex] = value is BlobKey
                    ? value
                    : ChangeType(args.Destination, value, args.Destination);
            }

            ProcessMessages(obj, args);
        }

        /// <summary>
        /// Looks up the source element's meta at ElementIndex and returns its name, its header (the
        /// name for non-BaseField elements), its length as a long (0 when it is not a BaseField) or
        /// its data type text; any other name throws TransferException.
        /// </summary>
        private object GetTransformFunctionValue(IDataObject obj)
        {
            var meta = obj.Meta.Elements[ElementIndex];

            return TransformFunctionName switch
            {
                TransformationFunction._FieldName => meta.Name,
                TransformationFunction._FieldHeader => meta is BaseField headerField ? headerField.Header : meta.Name,
                TransformationFunction._FieldLength => (meta as BaseField)?.Length ?? 0L,
                TransformationFunction._FieldDataType => meta.DataType.ToString(),
                _ => throw new TransferException(string.Format(Localization.Localizable.Messages.InvalidMapTypeP0.Text, TransformFunctionName))
            };
        }

        private void ProcessMessages(IDataObject obj, IDataflowTask args)
        {
            // With ClearErrorMessages set, no source messages are carried over.
            if (ClearErrorMessages)
                return;

            if (obj is IDataObjectWithMessages objectWithMessages)
            {
                if (!objectWithMessages.HasMessages)
                    return;

                var destinationObject = args.Destination as IDataObjectWithMessages;
                
                // Nothing is copied when the destination record does not hold messages.
                if (destinationObject == null)
                    return;

                // A message is copied when its FieldIndex equals the source element's index or is
                // -99. Each copy is renamed and reindexed to the destination element, so a message
                // on source field 3 mapped to destination field 7 is added with FieldIndex 7.
                var sourceIndex = SourcePath.ElementIndex;
                
                for (int i = 0; i < objectWithMessages.Messages.Count; i++)
                {
                    var msg = objectWithMessages.Messages[i];

                    if (msg.FieldIndex == sourceIndex || msg.FieldIndex == -99)
                    {
                        var newMessage = new LogMessageInfo(msg)
                        {
                            FieldName = DestinationPath.MetaElement.Name,
                            FieldIndex = DestinationPath.ElementIndex
                        };

                        destinationObject.Messages.Add(newMessage);
                    }
                }
            }
        }
    }
}
