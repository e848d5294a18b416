/*
 * Builds two SchemaInfo descriptions from the same options and operation, differing only by the
 * boolean flag (true for Source, false for Target), and exposes them with the operation to
 * subclasses.
 */
using Selmerel.Transfer;
using Selmerel.Core;

namespace Selmerel.Transfer.DataModel.Schema;


public abstract class SchemaProcessor
{
    protected readonly IDataModelOperation Operation;
    protected readonly ForwardEngineerContext Options;

    protected readonly SchemaInfo Source;
    protected readonly SchemaInfo Target;

    protected SchemaProcessor(ForwardEngineerContext options, IDataModelOperation operation)
    {
        Options = options;
        Source = new SchemaInfo(options, operation, true);
        Target = new SchemaInfo(options, operation, false);
        Operation = operation;
    }
}
