using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Utility;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a collection of <see cref="IVariableDefinition" /> objects.
	/// </summary>
	internal class VariableDefinitionCollection : SimpleSynchronizedCollection<IVariableDefinition>, IVariableDefinitionCollection
	{
		
		/// <summary>
		/// Name lookup index, built lazily on first indexer use and never rebuilt, so items added
		/// after that point are not found by name.
		/// </summary>
		private IDictionary<string, IVariableDefinition> dictionary;
		public static readonly IVariableDefinitionCollection Empty;
		private bool isReadOnly;
		
		/// <summary>
		/// Converts a generic enumerable to a <see cref="IVariableDefinitionCollection" />.
		/// </summary>
		/// <param name="source">The <see cref="IEnumerable{T}" /> source.</param>
		/// <returns></returns>
		internal static IVariableDefinitionCollection FromEnumerable(IEnumerable<IVariableDefinition> source)
		{
			// Null or empty input returns the shared Empty instance instead of allocating a new
			// collection.
			if ((source != null) && source.Any())
			{
				VariableDefinitionCollection result = new VariableDefinitionCollection();
				foreach (IVariableDefinition variable in source)
				{
					result.Add(variable);
				}
				// Marked read-only after filling, since Add happens before the flag is set.
				result.SetReadOnly(true);
				return result;
			}
			return Empty;
		}
		
		private IDictionary<string, IVariableDefinition> Dictionary()
		{
			IDictionary<string, IVariableDefinition> dict = this.dictionary;
			if (dict == null)
			{
				dict = new Dictionary<string, IVariableDefinition>();
				foreach (IVariableDefinition definition in this)
				{
					// Unnamed variables stay in the list but cannot be looked up by name; with
					// duplicate names the last one wins.
					if (definition.Name != null)
					{
						dict[definition.Name] = definition;
					}
				}
				this.dictionary = dict;
			}
			return dict;
		}

		internal bool GetReadOnly()
		{
			return this.isReadOnly;
		}

		internal void SetReadOnly(bool value)
		{
			this.isReadOnly = value;
		}
		
		/// <summary>
		/// Gets whether the list is read only.
		/// </summary>
		/// <returns>Returns <b>True</b> if the list is read only; otherwise, returns <b>False</b>.</returns>
		public override bool IsReadOnly
		{
			get { return this.GetReadOnly(); }
		}
		
		/// <summary>
		/// Gets the <see cref="IVariableDefinition" /> with the specified type.
		/// </summary>
		public IVariableDefinition this[string type]
		{
			get
			{
				// A null name throws, while an unknown name returns null.
				if (type != null)
				{
					IVariableDefinition variable;
					if (this.Dictionary().TryGetValue(type, out variable))
					{
						return variable;
					}
					return null;
				}
				throw new System.ArgumentNullException("type");
			}
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="VariableDefinitionCollection" /> class.
		/// </summary>
		public VariableDefinitionCollection() : base()
		{
		}
		
		static VariableDefinitionCollection()
		{
			// The shared empty collection is read-only so callers cannot add to the instance that
			// every empty result shares.
			VariableDefinitionCollection collection = new VariableDefinitionCollection();
			collection.SetReadOnly(true);
			Empty = collection;
		}
	}
}
