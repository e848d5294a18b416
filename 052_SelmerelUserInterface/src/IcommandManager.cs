/*
 * Declares the contract for adding commands singly, in bulk, by full name or by type, removing
 * them by instance or full name, and reading back the registered bar commands.
 */
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Consolas = TransferUISkeleton;
namespace Selmerel.UserInterface;

public interface IcommandManager
{
   void AddCommand(ICommand command);

   void AddCommandRange(IEnumerable<ICommand> commands);

   void AddCommand(string fullName);

   void AddCommand(Type commandType);

   void RemoveCommand(ICommand command);

   void RemoveCommand(string fullName);

   IEnumerable<ISelmerelBarCommand> Commands { get; }
    
}
