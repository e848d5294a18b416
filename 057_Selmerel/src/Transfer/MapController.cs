/*
 * Backs an editor for the field maps of one source and destination meta object. MapUiController
 * classifies each map's Source text and wraps the map in a UI object of the matching kind, and it
 * adds or removes maps in the list it was given. Its interpreter is built once in the constructor,
 * with the source meta object declared under its own name. Each UI object keeps its field map, and
 * RefreshBackendObject writes the edited value back into that map's Source.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using System;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class MapUiController
    {
        public readonly IMetaObject Dest;
        /// <summary>
        /// This is the same list instance the caller passes in, so CreateMap and RemoveMap change
        /// the caller's maps directly.
        /// </summary>
        public readonly DataModelFieldMapList FieldMaps;
        public readonly IMetaObject Source;

        public const string STR_SourceName = "Source";
        public const string STR_DestinationName = "Destination";

        public MapUiController(IMetaObject source, IMetaObject dest, DataModelFieldMapList fieldMaps)
        {
            Source = source;
            Dest = dest;
            FieldMaps = fieldMaps;

            BuildInterpreter();
        }

        public NetInterpreter Interpreter { get; private set; }

        /// <summary>
        /// The archive comes from the current project controller, or is null when there is none; it
        /// is placed in a DataflowDocument that is used only to supply document functions to the
        /// interpreter.
        /// </summary>
        void BuildInterpreter()
        {
            var archive = (IProjectContext)JaldaLinContext.Client.ProjectController?.GetArchive();

            var doc = new DataflowDocument
            {
                Archive = archive
            };

            var interpreter = new NetInterpreter();

            interpreter.AddFunctionList(new DocumentFunctionList(doc, archive));

            interpreter.Declare(Source?.Name, Source);

            Interpreter = interpreter;
        }

        public string GetExpression(DataModelMapType type, string value)
        {
            return null;
        }

        public object GetValue(string expression, out DataModelMapType type)
        {
            type = DataModelMapType.Direct;

            return null;
        }

        public DataModelMapType GetMapType(string expression)
        {
            return DataModelFieldMap.GetMapType(expression, Interpreter);
        }

        /// <summary>
        /// Any exception while classifying falls back to Expression, so the raw text is still shown
        /// as an expression; Constant and Direct objects receive the Source text unchanged.
        /// </summary>
        public IMapUiObject GetMapUiObject(DataModelFieldMap fieldMap, DataType dataType)
        {
            IMapUiObject ui = null;

            DataModelMapType type;

            try
            {
                type = GetMapType(fieldMap.Source);
            }
            catch (Exception)
            {
                type = DataModelMapType.Expression;
            }

            switch (type)
            {
                case DataModelMapType.Constant:
                    ui = new MapUiObjectConstant { ConstantValue = fieldMap.Source };
                    break;

                case DataModelMapType.Direct:
                    ui = new MapUiObjectDirect { SourceFieldName = fieldMap.Source };
                    break;

                case DataModelMapType.Expression:
                    ui = new MapUiObjectExpression { ExpressionText = fieldMap.Source, Interpreter = Interpreter };
                    break;
            }

            ui.FieldDataType = dataType;

            ui.BackendObject = fieldMap;

            return ui;
        }

        /// <summary>
        /// Used when the kind is chosen explicitly: Constant and Direct objects start empty, while
        /// an Expression object starts from the map's current Source.
        /// </summary>
        public IMapUiObject CreateMapUiObject(DataModelFieldMap map, DataModelMapType mapType, DataType dataType)
        {
            IMapUiObject ui = null;

            switch (mapType)
            {
                case DataModelMapType.Constant:
                    ui = new MapUiObjectConstant();
                    break;

                case DataModelMapType.Direct:
                    ui = new MapUiObjectDirect();
                    break;

                case DataModelMapType.Expression:
                    ui = new MapUiObjectExpression { ExpressionText = map.Source, Interpreter = Interpreter };
                    break;
            }

            ui.FieldDataType = dataType;

            ui.BackendObject = map;

            return ui;
        }

        /// <summary>
        /// The name joins entity and field with a dot, so "Orders" and "Total" give "Orders.Total".
        /// Source stays unset, so the map classifies as None until a UI object writes it back.
        /// </summary>
        public DataModelFieldMap CreateMap(string entityName, string fieldName)
        {
            var ret = new DataModelFieldMap
            {
                Name = entityName + "." + fieldName
            };

            FieldMaps.Add(ret);

            return ret;
        }

        /// <summary>
        /// Null maps and maps not in the list are ignored.
        /// </summary>
        public void RemoveMap(DataModelFieldMap map)
        {
            if (map != null && FieldMaps.Contains(map))
                FieldMaps.Remove(map);
        }
    }

    public abstract class MapUiObjectBase : IMapUiObject
    {
        public DataType FieldDataType { get; set; }

        public DataModelFieldMap BackendObject { get; set; }
        public virtual DataModelMapType MapType => DataModelMapType.None;

        /// <summary>
        /// Does nothing here; each subclass copies its own edited value into BackendObject.Source,
        /// which must already be set, as both factory methods on MapUiController do.
        /// </summary>
        public virtual void RefreshBackendObject()
        {

        }
        /// <summary>
        /// Drops everything up to and including the first dot: "Orders.Total" gives "Total" and
        /// "A.B.C" gives "B.C". With no dot, IndexOf returns -1, so index becomes 0 and the text
        /// comes back whole.
        /// </summary>
        public string GetSource(string src)
        {
            var index = src.IndexOf(".");
            index++;
            src = src.Substring(index, src.Length - index);
            return src;
        }
    }

    public class MapUiObjectExpression : MapUiObjectBase
    {
        public string ExpressionText { get; set; }

        public NetInterpreter Interpreter { get; set; }

        public override DataModelMapType MapType => DataModelMapType.Expression;

        public override void RefreshBackendObject()
        {
            BackendObject.Source = ExpressionText;
        }
    }

    public class MapUiObjectDirect : MapUiObjectBase
    {
        public string SourceFieldName { get; set; }

        public override DataModelMapType MapType => DataModelMapType.Direct;

        public override void RefreshBackendObject()
        {
            BackendObject.Source = SourceFieldName;
        }
    }

    public class MapUiObjectConstant : MapUiObjectBase
    {
        public string ConstantValue { get; set; }

        public override DataModelMapType MapType => DataModelMapType.Constant;

        public override void RefreshBackendObject()
        {
            BackendObject.Source = ConstantValue;
        }
    }
}
