/*
 * Dispatches a compiled Command to an ICommandExecutor by its type, after checking the argument
 * count that type expects. Selection arguments are resolved through Selector.SelectLights, store
 * names through GetStringValue and runtime values through GetIntegerValue. Select needs one
 * argument, Store and Runtime two, and Load one or two; Clear ignores its arguments. Only Load is
 * awaited, and types without a case, such as Clone and Replace, throw NotImplementedException.
 */
namespace JaldaLin.Keypad
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public static class CommandExecutorHelper
    {
        public static async Task Execute(ICommandExecutor executor, Command command)
        {
            switch (command.Type)
            {
                case CommandType.Select:
                    ExecuteSelect(executor, command);
                    break;
                case CommandType.Store:
                    ExecuteStore(executor, command);
                    break;
                case CommandType.Load:
                    await ExecuteLoad(executor, command);
                    break;
                case CommandType.Runtime:
                    ExecuteRuntime(executor, command);
                    break;
                case CommandType.Clear:
                    ExecuteClear(executor);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        private static void ExecuteSelect(ICommandExecutor executor, Command command)
        {
            if (command.Arguments.Count != 1)
            {
                throw new Exception("Wrong argument count");
            }

            List<KeypadLight> selection = Selector.SelectLights(command.Arguments[0]);
            executor.ExecuteSelect(selection);
        }

        /// <summary>
        /// Argument 0 is the selection and argument 1 the name. For ALL STORE ENTER the compiler
        /// emits an All argument, then a Plus argument holding the STORE item's value, so the name
        /// is that value's text.
        /// </summary>
        private static void ExecuteStore(ICommandExecutor executor, Command command)
        {
            if (command.Arguments.Count != 2)
            {
                throw new Exception("Wrong argument count");
            }

            var selectionArgument = command.Arguments[0];
            var storeName = command.Arguments[1].GetStringValue();

            List<KeypadLight> selection = Selector.SelectLights(selectionArgument);
            executor.ExecuteStore(selection, storeName);
        }

        private static async Task ExecuteLoad(ICommandExecutor executor, Command command)
        {
            // Load expects the store name as its last argument; for example, LOAD 3 ENTER compiles to
            // the LOAD item's argument followed by the typed store number.
            if (command.Arguments.Count < 1 || command.Arguments.Count > 2)
            {
                throw new Exception("Wrong argument count");
            }

            // Taking the last argument lets both LOAD ENTER and LOAD 3 ENTER work; with a single
            // argument, the name comes from the value carried by the LOAD item itself.
            var storeName = command.Arguments[command.Arguments.Count - 1].GetStringValue();
            await executor.ExecuteLoad(storeName);
        }

        private static void ExecuteClear(ICommandExecutor executor)
        {
            executor.ExecuteClear();
        }

        /// <summary>
        /// For example, 1 RUNTIME 30 ENTER compiles to a selection argument Plus 1 and a runtime
        /// argument Plus 30. The selection is resolved before GetIntegerValue runs.
        /// </summary>
        private static void ExecuteRuntime(ICommandExecutor executor, Command command)
        {
            if (command.Arguments.Count != 2)
            {
                throw new Exception("Wrong argument count");
            }

            var selectionArgument = command.Arguments[0];
            var runtimeArgument = command.Arguments[1];

            List<KeypadLight> selection = Selector.SelectLights(selectionArgument);

            int value = runtimeArgument.GetIntegerValue();

            executor.ExecuteRuntime(selection, value);
        }
    }
}
