/*
 * Declares a service whose only operation is to start it.
 */
namespace Selmerel.Core.Flask
{
	public interface IFlaskService
	{
		void Start();
	}
}
