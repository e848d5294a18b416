/*
 * Saves and restores the user-editable settings of a SapBapiFunction's parameters. The constructor
 * that takes a function copies its name, its function type and each parameter's roles, links,
 * cardinality, direction and data format into a named list. PopulateProperties later writes the
 * function type and those settings back onto a function, matching parameters by name.
 */
using Selmerel.Core;

namespace Sap.Ado.Net {
    public class SapFuncProperties : NamedBase {
        public SapFuncParamPropertiesList Parameters { get; } = new SapFuncParamPropertiesList();

        public SapFuncProperties() { }

        public SapFuncProperties(SapBapiFunction func) {
            Name = func.Name;
            FunctionType = func.FunctionType;

            foreach (SapBapiFuncParam param in func.Parameters) {
				var propItem = new SapFuncParamProperties {
					Name = param.Name,
					InputParamRole = param.InputParamRole,
					OutputParamRole = param.OutputParamRole,
					ParentTableParameterName = param.ParentTableParameterName,
					ParentFieldName = param.ParentFieldName,
					ChildFieldName = param.ChildFieldName,
					Cardinality = param.Cardinality,
					Direction = param.Direction,
					DataFormat = param.DataFormat,
				};
                Parameters.Add(propItem);
            }
        }

        public SapFuncType FunctionType { get; set; }

        public void PopulateProperties(SapBapiFunction func) {
            func.FunctionType = FunctionType;
            // Direction is stored in each entry but not copied back, so the target parameter keeps
            // its own direction.
            foreach (SapFuncParamProperties propItem in Parameters) {
                // A saved entry whose name matches no parameter of the function is skipped. A
                // function parameter with no saved entry keeps its current values.
                if (func.Parameters.TryGet(propItem.Name, out var param)) {
                    param.InputParamRole = propItem.InputParamRole;
                    param.OutputParamRole = propItem.OutputParamRole;
                    param.ParentTableParameterName = propItem.ParentTableParameterName;
                    param.ParentFieldName = propItem.ParentFieldName;
                    param.ChildFieldName = propItem.ChildFieldName;
                    param.Cardinality = propItem.Cardinality;
                    param.DataFormat = propItem.DataFormat;
                }
            }
        }
    }

    public class SapFuncParamProperties : NamedBase {
        public SapFuncInputParamRole InputParamRole { get; set; }
        public SapFuncOutputParamRole OutputParamRole { get; set; }
        public string ParentTableParameterName { get; set; }
        public string ParentFieldName { get; set; }
        public string ChildFieldName { get; set; }
		public SapParamDirection Direction { get; set; }
		public RelationshipCardinality Cardinality { get; set; }
		public SapDataFormat DataFormat { get; set; }
    }

    public class SapFuncParamPropertiesList : NamedObjectList<SapFuncParamProperties> { }
}
