/*
 * Turns an Input into a Command in a single pass over its items. A mapped part sets the command
 * type, with a later part overriding an earlier one. STORE, LOAD, ALL, NEW, FREE and Argument
 * items each append one argument, while other parts such as SELECT, TO and ENTER add none.
 * Argument items are read token by token into Plus, Minus and Through operations carrying decimal
 * numbers or the item's TARGET value. Compilation stops right after the first CLEAR, and input
 * with no command part throws.
 */
namespace JaldaLin.Keypad
{
    using System;
    using System.Collections.Generic;

    public static class InputCompiler
    {
        private static readonly Dictionary<Token, int> DigitsMapping = new Dictionary<Token, int>
        {
            { Token.Digit_0, 0 },
            { Token.Digit_1, 1 },
            { Token.Digit_2, 2 },
            { Token.Digit_3, 3 },
            { Token.Digit_4, 4 },
            { Token.Digit_5, 5 },
            { Token.Digit_6, 6 },
            { Token.Digit_7, 7 },
            { Token.Digit_8, 8 },
            { Token.Digit_9, 9 },
        };

        private static readonly Dictionary<Part, CommandType> CommandMapping = new Dictionary<Part, CommandType>
        {
            { Part.CLEAR, CommandType.Clear },
            { Part.SELECT, CommandType.Select },
            { Part.STORE, CommandType.Store },
            { Part.LOAD, CommandType.Load },
            { Part.CLONE, CommandType.Clone },
            { Part.RUNTIME, CommandType.Runtime },
            { Part.REPLACE, CommandType.Replace },
        };

        public static Command Compile(Input input)
        {
            Command command = new Command();

            foreach (Item item in input.Items)
            {
                //
                // set command type
                //
                if (CommandMapping.TryGetValue(item.Part, out CommandType value))
                {
                    command.Type = value;
                }

                //
                // store/load arguments
                //
                if (item.Part == Part.STORE)
                {
                    command
                        .AddArgument()
                        .AddOperation(OperationType.Plus, item.Value);
                }

                // LOAD always adds an argument carrying its item value, even a null one, which is
                // why ExecuteLoad accepts either one or two arguments.
                if (item.Part == Part.LOAD)
                {
                    command
                        .AddArgument()
                        .AddOperation(OperationType.Plus, item.Value);
                }
                else if (item.Part == Part.ALL)
                {
                    command
                        .AddArgument()
                        .AddOperation(OperationType.All);
                }
                else if (item.Part == Part.NEW)
                {
                    command
                        .AddArgument()
                        .AddOperation(OperationType.New);
                }
                else if (item.Part == Part.FREE)
                {
                    command
                        .AddArgument()
                        .AddOperation(OperationType.Free);
                }
                else if (item.Part == Part.Argument)
                {
                    // Each argument starts with an implicit Plus operation, and each operation
                    // token opens a new operation that the following digits fill. Tokens 1 2
                    // Through 1 5 Minus 1 3 give Plus 12, Through 15, Minus 13, the first value
                    // going 1, then 10*1+2=12.
                    Argument arg = command.AddArgument();

                    //
                    // Tokens to operations/arguments
                    //
                    Operation op = arg.AddOperation(OperationType.Plus); // first operation is missing
                    foreach (Token token in item.Tokens)
                    {
                        if (token.IsDigit())
                        {
                            var num = 0;
                            // A null value means no digit has been read yet, so the first digit
                            // starts from 0.
                            if (op.Value != null)
                            {
                                num = (int)op.Value;
                            }

                            op.Value = 10 * num + DigitsMapping[token];
                        }

                        if (token == Token.TARGET)
                        {
                            // TARGET replaces the current operation's value with the item's Value,
                            // which was set when the Argument item was created.
                            op.Value = item.Value;
                        }

                        if (token.IsOperation())
                        {
                            OperationType opType;
                            switch (token)
                            {
                                case Token.Plus:
                                    opType = OperationType.Plus;
                                    break;
                                case Token.Minus:
                                    opType = OperationType.Minus;
                                    break;
                                case Token.Through:
                                    opType = OperationType.Through;
                                    break;
                                default:
                                    throw new Exception("Unknown operation token");
                            }

                            op = arg.AddOperation(opType);
                        }
                    }
                }

                //
                // command done
                // メモ）一個の CLEAR の後に他のコマンドがあっても無視
                if (command.Type == CommandType.Clear)
                {
                    return command;
                }
            }

            // Reached when no item maps to a command type, e.g. input made only of an Argument
            // item and ENTER.
            if (command.Type == CommandType.None)
            {
                throw new Exception("Command type not recognized");
            }

            return command;
        }
    }
}
