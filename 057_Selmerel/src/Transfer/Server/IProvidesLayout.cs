/*
 * Contract for anything that can return an ILayout.
 */
namespace Selmerel.Transfer.Server;

public interface IProvidesLayout
{
    ILayout GetLayout();
}
