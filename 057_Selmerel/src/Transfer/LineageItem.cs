/*
 * Base class for every lineage node: a name plus two path lists, Dependents and DependsOn, each of
 * which ignores duplicate paths.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class LineageItem : NamedBase
	{
        public LineageDependencyList Dependents { get; set; } = new LineageDependencyList();
		public LineageDependencyList DependsOn { get; set; } = new LineageDependencyList();

		public string TemplateName { get; set; } = string.Empty;

        public void AddDependent(string path)
        {
			Dependents.Add(path);
        }

		public void AddDependsOn(string path)
		{
			DependsOn.Add(path);
		}

		/// <summary>
		/// Removing a path that is not in the list does nothing.
		/// </summary>
		internal void RemoveDependsOn(string path)
		{
			DependsOn.Remove(path);
		}

		internal void RemoveDependent(string path)
		{
			Dependents.Remove(path);
		}
	}
}
