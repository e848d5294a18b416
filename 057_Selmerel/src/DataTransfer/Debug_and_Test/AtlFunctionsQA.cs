/*
 * Rule functions for QA that check ATL command text and report the outcome as a tuple of a success
 * flag and a message. Blank input is rejected without any parsing. Otherwise any exception thrown
 * while parsing or type checking is caught, and its message is returned in place of the success
 * text.
 */
using System;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Debug_and_Test;

[RuleFunctionClass]
public static class AtlFunctionsQA
{
    /// <summary>
    /// Function that takes an ATL command a checks it's syntax
    /// </summary>
    /// <param name="command">The command as a string</param>
    [Function("Checks the syntax of ATL commands",
        ReturnDescription =
            "Item1 returns true if syntax is correct, false otherwise. Item2 contains the syntax error, if found.")]
    [Category("QA")]
    [Parameter("One or more commands(separated by a semi colon)", "Command(s) to check.")]
    public static (bool, string) CheckAtlCommandSyntax(string command)
    {
        if (string.IsNullOrWhiteSpace(command))
        {
            return (false, "The command is empty");
        }

        try
        {
            // Only parsing happens here; type errors are reported by TypeCheckAtlCommand instead.
            AtlProcessor.ParseCommands(command);

            return (true, "No Syntax Errors Found");
        }
        catch (Exception ex)
        {
            return (false, ex.Message);
        }
    }

    /// <summary>
    /// Function that takes an ATL command and TYPE CHECKS it.
    /// </summary>
    /// <param name="command">The command as a string</param>
    [Function("Checks the type of ATL commands",
        ReturnDescription =
            "Item1 returns true if type is correct, false otherwise. Item2 contains the type check error, if found.")]
    [Category("QA")]
    [Parameter("One or more commands(separated by a semi colon)", "Command(s) to check.")]
    public static (bool, string) TypeCheckAtlCommand(string command)
    {
        if (string.IsNullOrWhiteSpace(command))
        {
            return (false, "The command is empty");
        }

        try
        {
            // The context is built from the command text, then built and type checked in one call.
            var atlContext = new AtlContext(command, "");
            AtlProcessor.BuildAndTypeCheckAtlCommand(atlContext);

            return (true, "No Semantic Errors Found");
        }
        catch (Exception ex)
        {
            // The exception type is dropped; only its message reaches the caller.
            return (false, ex.Message);
        }
    }
}
