using Environment = System.Environment;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Xml.Serialization;
using System;
using System.Runtime.CompilerServices;

namespace Selmerel.Core;

/// <summary>
/// Determines the number of occurrences of an entity in design time and runtime.
/// </summary>
public interface ISupportsCardinality
{
	/// <summary>
	/// Determines how many instances of the object can be present at the minimum.
	/// </summary>
	int MinOccurs { get; set; }

	/// <summary>
	/// Determines the maximum number of instances of the object allowed.
	/// </summary>
	int MaxOccurs { get; set; }
}
