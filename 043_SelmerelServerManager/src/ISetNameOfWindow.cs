/*
 * Contract for a window whose displayed name can be read and set.
 */
namespace Selmerel.ServerManager;

interface ISetNameOfWindow
{
    string NameOfWindow { get; set; }

}
