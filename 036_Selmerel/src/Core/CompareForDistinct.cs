/*
 * Holds two sets of extension helpers. DistinctBy removes duplicates by a selected key: it passes
 * Enumerable.Distinct a DelegateComparer, built by By, that compares and hashes only the key each
 * element maps to. The provider helpers create a table unless it already exists, running each
 * non-blank script statement on one open connection. They also run a batch of commands over a
 * shared connection and report whether a provider type is listed as storing booleans as integers.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core
{
    public static class CompareForDistinct
    {
        public static IEnumerable<T> DistinctBy<T, TIdentity>(this IEnumerable<T> source, 
                                                                   System.Func<T, TIdentity> identitySelector)
        {
            // Distinct keeps the first element seen for each key and drops later ones; for keys 1,
            // 2, 1 the first two elements are returned.
            return source.Distinct(By(identitySelector));
        }

        private class DelegateComparer<T, TIdentity> : IEqualityComparer<T>
        {
            private readonly System.Func<T, TIdentity> identitySelector;

            public DelegateComparer(System.Func<T, TIdentity> identitySelector)
            {
                this.identitySelector = identitySelector;
            }

            public bool Equals(T x, T y)
            {
                // This resolves to the static object.Equals on the keys, so two null keys count as
                // equal and a null key never equals a non-null one.
                return Equals(identitySelector(x), identitySelector(y));
            }

            public int GetHashCode(T obj)
            {
                var identity = identitySelector(obj);
                // A null key hashes to 0, which agrees with Equals treating two nulls as equal.
                return identity == null ? 0 : identity.GetHashCode();
            }
        }

        public static IEqualityComparer<TSource> By<TSource, TIdentity>(System.Func<TSource, TIdentity> identitySelector)
        {
            return new DelegateComparer<TSource, TIdentity>(identitySelector);
        }
    }

    public static class DbProviderExtentionMethods
    {
        /// <summary>
        /// Only the keys are used, so this works as a set; each value just repeats its key.
        /// </summary>
        static readonly Dictionary<DataProviderType, DataProviderType> BooleanAsInteger = 
            new Dictionary<DataProviderType, DataProviderType>
                    {
                        { DataProviderType.SqlServer, DataProviderType.SqlServer },
                        { DataProviderType.DB2, DataProviderType.DB2 },
                        { DataProviderType.Oracle, DataProviderType.Oracle },
                        { DataProviderType.OracleODPNet, DataProviderType.OracleODPNet},
                    };

        public static bool CreateTableIfDoesNotExist(this IDbProvider provider, DatabaseInfo dbInfo, Table table)
        {
            try
            {
                // The caller's table gets the database schema before the existence check and keeps
                // it even when the method returns false.
                table.Schema = dbInfo.Schema;
                if (provider.DoesTableExist(dbInfo, table))
                    return false;

                using (var connection = dbInfo.CreateAndOpenConnection())
                {
                    foreach (var command in provider.GetCreateTableScript(table, false)
                                                  .Where((string statement) => !string.IsNullOrWhiteSpace(statement))
                    )
                        provider.ExecuteNonQuery(command, connection);
                }
                return true;
            }
            catch (DbProviderException ex)
            {
                // Only DbProviderException is rewrapped, with the table's full name and the inner
                // message; any other exception passes out unchanged.
                throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.ErrorCreatingTableP0_P1.Text, table.FullName, ex.Message),
                                              ex);
            }
        }

        public static void ExecuteNonQuery(this IDbProvider provider, IEnumerable<string> commands,
                                           DatabaseInfo dbInfo)
        {
            using (var connection = dbInfo.CreateAndOpenConnection())
            {
                // Commands run in order on one connection; the first one that throws stops the
                // rest, and the using block still closes the connection.
                foreach (var command in commands)
                    provider.ExecuteNonQuery(command, connection, dbInfo);
            }
        }

        public static bool TreatsBooleanAsInteger(this IDbProvider provider)
        {
            return BooleanAsInteger.ContainsKey(provider.ProviderType);
        }
    }
}
