/*
 * AtlServerObject gives each server resource a fresh Guid on construction. AtlServerResourceInfo
 * pairs a resource and optional reader state with its creation, last-use and idle-timeout values.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class AtlServerObject
{
	public AtlServerObject()
	{
		Id = Guid.NewGuid();
	}

	public ErrorInfo? ErrorInfo { get; set; }

	public Guid Id { get; set; }
}

public class AtlServerResourceInfo
{

	public DateTime CreatedOn { get; set; }
	public DateTime LastUsed { get; set; }
	public TimeSpan IdelTimeout { get; set; }
	public AtlServerObject? ServerResource { get; set; }
	public AtlServerReaderInfo? ReaderInfo { get; set; }
}

public class AtlServerDataObject
{
	public byte[]? Data;
}
