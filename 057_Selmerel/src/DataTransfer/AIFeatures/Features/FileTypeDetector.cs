namespace Selmerel.DataTransfer.AIFeatures.Features;

/// <summary>
/// Detects the type of a file based on its content.
/// </summary>
public class FileTypeDetector
{
	private readonly string[] _candidateTypes;

	/// <summary>
	/// Initializes a new instance of the <see cref="T:Selmerel.DataTransfer.AIFeatures.Features.FileTypeDetector" /> class.
	/// </summary>
	/// <param name="candidateTypes">The types that can be matched by the detector.</param>
	public FileTypeDetector(string[] candidateTypes)
	{
		// The candidate types are only stored here; no detection logic is shown in this class.
		_candidateTypes = candidateTypes;
	}
}
