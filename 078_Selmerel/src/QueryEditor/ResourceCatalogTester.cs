/*
 * Finds every concrete subclass of ResourceCatalogConnectionTestBase in that class's assembly,
 * creates each one through its parameterless constructor and runs it against one shared
 * TestLogger. A failing test case does not stop the others: exceptions are collected while the
 * loop continues. Afterwards the project is closed through ProjectController, and any failures are
 * thrown together as one AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Selmerel.TransferControls;

namespace Selmerel.QueryEditor
{
	public class ResourceCatalogTester
	{
		public static void ExecuteTestCases()
		{
			var testLogger = new TestLogger();
			var types = Assembly.GetAssembly(typeof(ResourceCatalogConnectionTestBase))
								.GetTypes()
								.Where(t => !t.IsAbstract && t.IsSubclassOf(typeof(ResourceCatalogConnectionTestBase)));
			var exceptions = new List<Exception>();
			foreach (Type type in types)
			{
				try
				{
					var testCase = (ResourceCatalogConnectionTestBase)Activator.CreateInstance(type);
					testCase.Execute(testLogger);
				}
				catch (Exception ex)
				{
					exceptions.Add(ex);
				}
			}
			ProjectController.Instance.CloseProject(false);
			if (exceptions.Count > 0)
				throw new AggregateException(exceptions);
		}
	}
}
