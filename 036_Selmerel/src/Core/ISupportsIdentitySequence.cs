using Newtonsoft.Json;
using System.Data;

namespace Selmerel.Core;

/// <summary>
/// Reserves identity values in a block, so a bulk load does not have to fetch them one by one. For
/// example, a return value of 100 with a count of 5 means the values 100 to 104 are reserved.
/// </summary>
public interface ISupportsIdentitySequence
{
    /// <summary>
    /// Reserves a range of sequence values from the specified sequence.
    /// </summary>
    /// <param name="sequenceName">The name of the sequence in the database.</param>
    /// <param name="count">Number of identity values to reserve.</param>
    /// <param name="connection">Active database connection.</param>
    /// <param name="transaction">Optional active transaction.</param>
    /// <returns>The first reserved sequence value.</returns>
    long ReserveSequenceRange(string sequenceName, int count, IDbConnection connection, IDbTransaction transaction = null);
}
