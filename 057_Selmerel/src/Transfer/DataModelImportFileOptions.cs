/*
 * Option types read from a task's XML. The base holds the data model and a dataflow flag, the
 * single-file variant holds one entity table and one source, and the bulk variant holds lists of
 * both.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using System.Collections.Generic;

namespace Selmerel.Transfer;

public class DataModelImportFileOptionsBase
{
    public DataModelDocument DataModelDocument;
    public bool CreateDataflow;
}

public class DataModelImportFileOptions : DataModelImportFileOptionsBase
{
    public DataModelItemDataEntityTable DataModelItemData;
    public DataflowItemDataSourceFile DataflowSource;
}

public class DataModelImportFileBulkOptions : DataModelImportFileOptionsBase
{
    public List<DataModelItemDataEntityTable> DataModelEntities;
    public List<DataflowItemDataSourceFile> DataflowSources;
}
