#nullable disable

using System.IO;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Represents a reflection item with a path and a position.
/// </summary>
internal class ReflectionItem : PackageHeader
{
	/// <summary>
	/// The position and path are stored as given, with no range or null checks.
	/// </summary>
	private int _position;
	private string _path;

	/// <summary>
	/// Initializes a new instance of the <see cref="ReflectionItem"/> class.
	/// </summary>
	public ReflectionItem()
	{
	}

	/// <summary>
	/// Gets the position.
	/// </summary>
	public int GetPosition()
	{
		return _position;
	}

	/// <summary>
	/// Sets the position.
	/// </summary>
	public void SetPosition(int position)
	{
		// Any value is accepted, including negative numbers.
		_position = position;
	}

	/// <summary>
	/// Gets the hash of the folder listing, stored as the position.
	/// </summary>
	public override int GetListingHash() => _position;

	/// <summary>
	/// Gets or sets the path.
	/// </summary>
	public override string Path
	{
		get => _path;
		set => _path = value;
	}
}
