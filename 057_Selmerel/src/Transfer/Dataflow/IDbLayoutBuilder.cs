/*
 * Single-method contract that returns a built DbLayout.
 */
namespace Selmerel.Transfer.Dataflow;

public interface IDbLayoutBuilder
{
    DbLayout Build();
}
