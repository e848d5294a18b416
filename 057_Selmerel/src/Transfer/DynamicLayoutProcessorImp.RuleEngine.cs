/*
 * Creates the interpreters that evaluate dynamic map conditions. The design-time interpreter
 * declares Source and Target against the flat field meta so expressions can be compiled. The
 * runtime interpreters bind Source and Target to data objects filled from field info.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public partial class DynamicLayoutProcessorImp
    {
        public static NetInterpreter CreateDesignTimeInterpreter()
        {
            var interpreter = new NetInterpreter();
            interpreter.Declare("Source", FieldMeta, true);
            interpreter.Declare("Target", FieldMeta);
            return interpreter;
        }

        private RuntimeInterpreter CreateRuntimeInterpreter(BaseField sourceField, IMetaObject target,
            FlowDocumentItemMap map, BaseField targetField = null)
        {
            CDataObject CreateFieldObject(BaseField field)
            {
                var fieldObj = new CDataObject(FieldMeta);
                var info = new DynamicMapFieldInfo(field);
                MetaObjectBuilder.SetFlatValues(info, fieldObj);
                return fieldObj;
            }

            // When no target field is passed, it is taken from the target meta element named by
            // the last node of the map's end. If there is no target meta, an empty field is used.
            targetField ??= target == null
                ? new BaseField()
                : new BaseField(target.Elements[map.End.GetLastNode()]);

            var interpreter = new RuntimeInterpreter();
            interpreter.Declare("Source", CreateFieldObject(sourceField), true);
            interpreter.Declare("Target", CreateFieldObject(targetField));
            return interpreter;
        }

        private static readonly MetaObject FieldMeta = MetaObjectBuilder.BuildFlat(typeof(DynamicMapFieldInfo));
        private static readonly MetaObject MapMeta = MetaObjectBuilder.BuildFlat(typeof(DynamicMapInfo));
    }
}
