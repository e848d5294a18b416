using Selmerel.Core;

namespace Selmerel.Transfer.TestData;

/// <summary>
/// A ordered collection of test data generation tables.
/// </summary>
public class TdTableList : NamedObjectList<TdTable>;
