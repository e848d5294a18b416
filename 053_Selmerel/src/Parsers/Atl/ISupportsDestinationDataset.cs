using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

/// <summary>
/// Represents an interface to support destination dataset.
/// </summary>
public interface ISupportsDestinationDataset
{
	/// <summary>
	/// Destination dataset.
	/// </summary>
	AeIdentifier DestinationDataset { get; set; }
}

/// <summary>
/// Represents an interface to support destination dataset parsing.
/// </summary>
public interface ISupportsDestinationDatasetParsing
{
	/// <summary>
	/// Parses the optional part of the destination dataset.
	/// </summary>
	/// <returns>Destination dataset.</returns>
	AeIdentifier ParseOptionalDestinationDataset();
}
