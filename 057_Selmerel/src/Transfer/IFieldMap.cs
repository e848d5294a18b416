/*
 * Verifiable, cloneable field map that exposes its destination path and index, source and field
 * types, data type, detail, mapper type and aggregate function. GetSourcePaths returns its source
 * paths given a map context and an interpreter. IDirectMapper adds one source field path and its
 * ObjectPath.
 */
using System;
using Selmerel.RulesEngine;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public interface IFieldMap : IVerifiable, ICloneable
	{
		string DestinationFieldPath { get; }

        Type SourceType { get; }

        Type FieldType { get; }

		string Detail { get; }

		string MapperType { get; }

        DataType DataType { get; }

		int DestinationFieldIndex { get; }
		
		AggregateMapFunctionType AggregateFunction { get; }

        ObjectPath[] GetSourcePaths(IMapContext context, NetInterpreter interpreter);
	}

    public interface IDirectMapper : IFieldMap
    {
        string SourceFieldPath { get; }

        ObjectPath SourcePath { get; }
    }
}
