/*
 * Work a scheduler can invoke, receiving an untyped argument object.
 */
namespace Selmerel.Scheduler
{
  public interface ISchedulable
  {
    void Run( object args );
  }
}
