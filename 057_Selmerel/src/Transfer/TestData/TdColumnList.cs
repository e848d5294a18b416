using Selmerel.Core;

namespace Selmerel.Transfer.TestData;

/// <summary>
/// List of columns for test data generation schema.
/// </summary>
public class TdColumnList : NamedObjectList<TdColumn>;
