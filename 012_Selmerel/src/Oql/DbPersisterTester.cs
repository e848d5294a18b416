/*
 * Builds an instance of T with made-up values for each mapped column, then runs it through Save,
 * Update and Delete on a new server connection with no transaction.
 */
using System;
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.Oql;

public class DbPersisterTester<T> where T : class
{
    private readonly DbPersister2<T> Persister;
    /// <summary>
    /// Flips on every boolean property, so successive booleans alternate between true and false.
    /// </summary>
    private bool prevBool;

    public DbPersisterTester(DbPersister2<T> persister)
    {
        Persister = persister;
    }

    public T CreateTestInstance()
    {
        var member = (T)Activator.CreateInstance(typeof(T));
        var members = Persister.SqlDomBuilder.GetColumns(typeof(T), false);
        foreach (var item in members)
        {
            SetInstanceValue(member, item);
        }

        return member;
    }

    public void RunTest()
    {
        var member = CreateTestInstance();

        using var connection = JaldaLinContext.ServerDbInfo.CreateAndOpenConnection();

        // Save may write the generated key back into the object, and Update and Delete then use
        // that key to find the row.
        Persister.Save(member, connection);
        Persister.Update(member, connection);
        Persister.Delete(member, connection);
    }

    private void SetInstanceValue(T instance, PropertyInfo member)
    {
        var typeCode = Type.GetTypeCode(member.PropertyType);

        // A new Random is made for every property.
        var random = new Random();

        // Types without a case here, such as Guid or byte arrays, get null.
        object valueToSet = typeCode switch
        {
            TypeCode.Boolean => prevBool = !prevBool,
            TypeCode.Int16 => Convert.ToInt16(random.Next(0, 1234)),
            TypeCode.Int32 => Convert.ToInt32(random.Next(0, 1234567890)),
            TypeCode.Int64 => Convert.ToInt64(random.Next(0, 127890)),
            TypeCode.Single => Convert.ToSingle(random.Next(0, 127890)),
            TypeCode.Double => Convert.ToDouble(random.Next(0, 127890)),
            TypeCode.Decimal => Convert.ToDecimal(random.Next(0, 127890)),
            TypeCode.DateTime => DateTime.Now,
            TypeCode.String => "test str",
            _ => null
        };

        member.SetValue(instance, valueToSet);
    }
}
