/*
 * Unit test that round-trips a JSON result set through AObject with Newtonsoft.Json. The text is
 * deserialized, ModifyAObject grafts a child type onto the object and cuts its rows, and the
 * object is serialized again. The string holds a schema with three columns and no members,
 * followed by rows keyed by column name; some rows omit the type property. The test has no
 * assertion, so it passes whenever reading, editing and writing finish without throwing.
 */
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Selmerel.Core
{
    [TestClass]
    public class JsonConversionTester
    {
		/// <summary>
		/// All three columns share ordinal 0, and each row's property names repeat the column names
		/// database_name, dbid and create_date.
		/// </summary>
		const string testString1 = @"{
  ""schema"": {
    ""isCollection"": false,
    ""columns"": [
      {
        ""ordinal"": 0,
        ""type"": ""string"",
        ""dataType"": ""String"",
        ""isKey"": false,
        ""name"": ""database_name""
      },
      {
        ""ordinal"": 0,
        ""type"": ""number"",
        ""dataType"": ""Integer"",
        ""isKey"": false,
        ""name"": ""dbid""
      },
      {
        ""ordinal"": 0,
        ""type"": ""string"",
        ""dataType"": ""Date"",
        ""isKey"": false,
        ""name"": ""create_date""
      }
    ],
    ""members"": [],
    ""name"": ""Databases""
  },
  ""rows"": [
    { 
      ""type"" : ""databases"",
      ""database_name"": ""master"",
      ""dbid"": 1,
      ""create_date"": ""2003-04-08T09:13:36.39""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""tempdb"",
      ""dbid"": 2,
      ""create_date"": ""2019-01-09T04:41:39.22""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""model"",
      ""dbid"": 3,
      ""create_date"": ""2003-04-08T09:13:36.39""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""msdb"",
      ""dbid"": 4,
      ""create_date"": ""2014-02-20T20:49:38.857""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""ReportServer"",
      ""dbid"": 5,
      ""create_date"": ""2015-08-09T13:03:41.25""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""ReportServerTempDB"",
      ""dbid"": 6,
      ""create_date"": ""2015-08-09T13:03:41.457""
    },
    {
      ""database_name"": ""EdiConnect"",
      ""dbid"": 7,
      ""create_date"": ""2015-08-09T13:15:30.64""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""Northwind"",
      ""dbid"": 8,
      ""create_date"": ""2015-11-13T16:16:14.49""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""ServerDb"",
      ""dbid"": 9,
      ""create_date"": ""2015-08-09T13:10:55.2""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""ServerDb_Tester"",
      ""dbid"": 10,
      ""create_date"": ""2015-08-09T13:11:22.667""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""ServerDb2"",
      ""dbid"": 11,
      ""create_date"": ""2015-08-09T13:12:06.76""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""ServerDb51"",
      ""dbid"": 12,
      ""create_date"": ""2015-08-09T13:12:45.09""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""testdb"",
      ""dbid"": 13,
      ""create_date"": ""2015-08-09T13:13:24.237""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""VcRepository"",
      ""dbid"": 14,
      ""create_date"": ""2015-08-09T13:13:46.64""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""VersionControl"",
      ""dbid"": 15,
      ""create_date"": ""2015-08-09T13:14:09.46""
    },
    {
      ""database_name"": ""AdventureWorks2012"",
      ""dbid"": 16,
      ""create_date"": ""2015-08-22T22:48:30.853""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""AdventureWorksDW2012"",
      ""dbid"": 17,
      ""create_date"": ""2015-08-22T22:58:42.65""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""pubs"",
      ""dbid"": 18,
      ""create_date"": ""2015-11-13T16:17:39.51""
    },
    {
      ""type"" : ""databases"",
      ""database_name"": ""CacheDb"",
      ""dbid"": 19,
      ""create_date"": ""2018-06-03T17:21:32.253""
    }
  ],
  ""name"": ""Databases""
}";

		[TestMethod]
		public void Deserialize()
        {
			var serializer = new JsonSerializer();
			var reader = new StringReader(testString1);
			// The non-generic Deserialize returns object, which is why the cast to AObject is
			// needed.
			var obj = (AObject)serializer.Deserialize(reader, typeof(AObject));
			ModifyAObject(obj);
			var writer = new StringWriter();
			var jtw = new JsonTextWriter(writer);
			// The text written into the StringWriter is never read back or compared.
			serializer.Serialize(jtw, obj);
        }

        void ModifyAObject(AObject obj)
		{
			// The new type gets its two columns, id as Integer and name as String, before it is
			// registered in Types.
			AType newType = new AType() { name = "testChild" };
			newType.AddColumn("id", DataType.Integer);
			newType.AddColumn("name", DataType.String);
			obj.Types.Add(newType);

			// First() takes the earliest entry in Types, and it cannot fail for lack of elements
			// because newType was just added. The member links that entry to the new type both by
			// name and by object reference and is flagged as a collection.
			obj.Types.First().members.Add(new AMember() { name = newType.name, typeName = newType.name, aType = newType, isCollection = true });
			// ToList materializes the trimmed rows so that the indexing below works on a list; the
			// test data's 19 rows become 2.
			obj.rows = obj.rows.Take(2).ToList();
			// Child entries are added to the first row only; the second row gets none.
			obj.rows[0].AddMember(newType, 1, "Alif");
			obj.rows[0].AddMember(newType, 2, "Bay");
		}
	}
}
