/*
 * Gets or sets the server component host an object runs under.
 */
namespace Selmerel.Core;

public interface IHasServerComponentHost
{
    IServerComponentHost Host { get; set; }
}
