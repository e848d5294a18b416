/*
 * Gives file code its file connection infos along with a server component host.
 */
namespace Selmerel.Core
{
	public interface IFileContext : IHasServerComponentHost
	{
		FileConnectionInfos FileConnectionInfos { get; }
	}
}
