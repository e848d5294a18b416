#nullable disable

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Defines a module reference.
/// </summary>
internal class ModuleReference : IModuleReference
{
	private string _moduleName;
	private string _packagePath;
	private string _path;

	/// <summary>
	/// Initializes a new instance of the <see cref="ModuleReference"/> class.
	/// </summary>
	public ModuleReference(string path)
	{
		try
		{
			// If the path cannot be parsed, the name falls back to SR.UnknownText and the package
			// path to the full path, so the constructor never throws ArgumentException. Example:
			// "/lib/os.py" gives Name "os" and PackagePath "/lib".
			Name = System.IO.Path.GetFileNameWithoutExtension(path);
			try
			{
				PackagePath = System.IO.Path.GetDirectoryName(path);
			}
			catch (ArgumentException ex)
			{
				// Only the directory lookup failed here, so the parsed name is kept.
				PackagePath = path;
			}
		}
		catch (ArgumentException ex)
		{
			Name = QuaneniaSoftware.Products.Text.Addons.Python.SR.GetString("UnknownText");
			PackagePath = path;
		}

		// Path is always set to the given path, whichever branch ran above.
		Path = path;
	}

	/// <inheritdoc/>
	public bool IsBuiltin => false;

	/// <inheritdoc/>
	public string Name
	{
		get => _moduleName;
		private set
		{
			if (value == _moduleName)
			{
				return;
			}
			_moduleName = value;
		}
	}

	/// <inheritdoc/>
	public string PackagePath
	{
		get => _packagePath;
		private set => _packagePath = value;
	}

	/// <inheritdoc/>
	public string Path
	{
		get => _path;
		private set
		{
			if (value == _path)
			{
				return;
			}
			_path = value;
		}
	}

	/// <inheritdoc/>
	public override string ToString()
	{
		var sb = new StringBuilder();
		sb.Append("[Module:");
		sb.Append(Name);
		sb.Append(']');
		return sb.ToString();
	}
}

/// <summary>
/// Defines a package definition.
/// </summary>
internal class PackageDefinition : PackageReference, IPackageDefinition, IKeyedObject
{
	internal IPackageReferenceCollection ChildPackageCollection;
	internal IModuleDefinitionCollection ModuleCollection;

	/// <summary>
	/// Initializes a new instance of the <see cref="PackageDefinition"/> class.
	/// </summary>
	public PackageDefinition(string path)
		: base(path)
	{
		// Intentionally left empty.
	}

	/// <summary>
	/// The key is the full path, not Name, so two packages with the same name in different folders
	/// keep distinct keys.
	/// </summary>
	string IKeyedObject.Key => this.Path;

	/// <inheritdoc/>
	public IPackageReferenceCollection ChildPackages => ChildPackageCollection ?? PackageReferenceCollection.Empty;

	/// <inheritdoc/>
	public IModuleDefinitionCollection Modules => ModuleCollection ?? ModuleDefinitionCollection.Empty;

	/// <inheritdoc/>
	public override string ToString()
	{
		var sb = new StringBuilder();
		sb.Append("[Package:");
		sb.Append(Name);
		// The counts are omitted when zero. Example: "[Package:json with 3 modules]".
		if (ChildPackages.Count > 0)
		{
			sb.Append(" with ");
			sb.Append(ChildPackages.Count);
			sb.Append(" child packages");
		}
		if (Modules.Count > 0)
		{
			sb.Append(" with ");
			sb.Append(Modules.Count);
			sb.Append(" modules");
		}
		sb.Append(']');
		return sb.ToString();
	}
}

/// <summary>
/// Defines a package reference.
/// </summary>
internal class PackageReference : IPackageReference
{
	private string _name;
	private string _path;

	/// <summary>
	/// Initializes a new instance of the <see cref="PackageReference"/> class.
	/// </summary>
	public PackageReference(string path)
	{
		// Path is set before the name lookup, so it is kept even if the name falls back to
		// SR.UnknownText.
		Path = path;

		try
		{
			// A package's name is the last path segment, taken as written. Example: "/lib/json"
			// gives "json".
			Name = System.IO.Path.GetFileName(path);
		}
		catch (ArgumentException ex)
		{
			Name = QuaneniaSoftware.Products.Text.Addons.Python.SR.GetString("UnknownText");
		}
	}

	/// <inheritdoc/>
	public string Name
	{
		get => _name;
		private set
		{
			if (value == _name)
			{
				return;
			}
			_name = value;
		}
	}

	/// <inheritdoc/>
	public string Path
	{
		get => _path;
		private set => _path = value;
	}

	/// <inheritdoc/>
	public override string ToString()
	{
		var sb = new StringBuilder();
		sb.Append("[Package:");
		sb.Append(Name);
		sb.Append(']');
		return sb.ToString();
	}
}

/// <summary>
/// Represents a collection of <see cref="IPackageReference"/> items.
/// </summary>
internal class PackageReferenceCollection : SimpleSynchronizedCollection<IPackageReference>, IPackageReferenceCollection
{
	/// <summary>
	/// Represents an empty collection that can be used to represent a state of the collection property being unknown.
	/// </summary>
	public static readonly IPackageReferenceCollection Empty;
	private IDictionary<string, IPackageReference> _dictionary;
	private bool _isReadOnly;

	/// <summary>
	/// Converts an enumeration of items to a collection -- returning the empty collection if there are no items.
	/// </summary>
	internal static IPackageReferenceCollection CreateFrom(IEnumerable<IPackageReference> enumeratedItems)
	{
		// A null or empty sequence returns the shared Empty instance rather than a new collection.
		// The sequence is enumerated twice, once for Any and once for the loop, so it must be safe
		// to enumerate again.
		if (enumeratedItems != null
			&& enumeratedItems.Any())
		{
			var result = new PackageReferenceCollection();
			foreach (var item in enumeratedItems)
			{
				result.Add(item);
			}
			// Made read-only only after every item has been added.
			result.SetReadOnly(true);
			return result;
		}
		return PackageReferenceCollection.Empty;
	}

	/// <summary>
	/// Gets whether the collection is read-only.
	/// </summary>
	internal bool GetReadOnly()
	{
		return _isReadOnly;
	}

	/// <summary>
	/// Sets whether the collection is read-only.
	/// </summary>
	internal void SetReadOnly(bool value)
	{
		_isReadOnly = value;
	}

	/// <inheritdoc/>
	public override bool IsReadOnly => GetReadOnly();

	/// <inheritdoc/>
	public IPackageReference this[string name]
	{
		get
		{
			// A missing name returns null rather than throwing; only a null name throws.
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}

			IPackageReference result;
			this.WriterDictionary.TryGetValue(name, out result);
			return result;
		}
	}

	/// <summary>
	/// Gets a dictionary that can be used to match packages by name.
	/// </summary>
	private IDictionary<string, IPackageReference> WriterDictionary
	{
		get
		{
			// Built on first lookup and then cached. The shown code never rebuilds it, so it
			// reflects the items present at that moment.
			var result = _dictionary;
			if (result == null)
			{
				result = new Dictionary<string, IPackageReference>();
				foreach (var item in this)
				{
					var key = item.Name;
					// Items with a null name are skipped. For duplicate names, the later item
					// overwrites the earlier one.
					if (key != null)
					{
						result[key] = item;
					}
				}
				_dictionary = result;
			}
			return result;
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PackageReferenceCollection"/> class.
	/// </summary>
	public PackageReferenceCollection()
	{
		// Intentionally left empty
	}

	/// <summary>
	/// Initializes class members.
	/// </summary>
	static PackageReferenceCollection()
	{
		var emptyCollection = new PackageReferenceCollection();
		// The shared Empty instance is read-only, so it can be returned from many places without
		// being changed.
		emptyCollection.SetReadOnly(true);
		PackageReferenceCollection.Empty = emptyCollection;
	}
}
