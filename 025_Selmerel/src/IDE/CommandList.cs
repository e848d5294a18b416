/*
 * Finds every non-abstract type in an assembly that descends from a given base type, creates one
 * instance of each through its parameterless constructor and adds it to this named list.
 * InstantiateCommands drives the run: BuildTypeList scans the assembly, then InstantiateCommand
 * creates each type in turn, raises a CommandLoadedEvent timing the creation and adds the result
 * under a static lock. The first failure is kept in ErrorInfo and every later type is skipped.
 * Once the scan ends, that error is thrown as a CPException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Selmerel.Core;
using Selmerel.Events.CommandEvents;
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
///   Represents a list of commands, each of which the application can execute.
/// </summary>
public class CommandList : NamedObjectList<ICommand>
{
    /// <summary>
    /// Holds the first instantiation error and is never cleared, so after one failure any later
    /// InstantiateCommands call on this list skips every type and throws again.
    /// </summary>
    private ErrorInfo ErrorInfo;

    public CommandList()
    {
    }
    

    /// <summary>
    ///   Dynamically loads commands (within the passed assembly) descended from the passed base type.
    /// </summary>
    /// <param name="assembly">Assembly to load commands from.</param>
    /// <param name="baseType">The base type from which the commands must descend.</param>
    public void InstantiateCommands(Assembly assembly, Type baseType)
    {
        try
        {
            BuildTypeList(assembly, baseType).ForEach(type => InstantiateCommand(type, assembly));

            if (ErrorInfo != null)
            {
                throw new CPException(ErrorInfo);
            }
        }
        catch (ReflectionTypeLoadException e)
        {
            // Reached when GetTypes in BuildTypeList cannot load some types. If an error is
            // already recorded, the exception is swallowed; otherwise the loader messages are
            // joined one per line into the thrown message.
            if (ErrorInfo != null) return;

            {
                var stringBuilder = new StringBuilder();

                foreach (var exception in e.LoaderExceptions)
                {
                    stringBuilder.AppendLine(exception.Message);
                }

                throw new CPException(string.Format(Localizable.Messages.CouldNotInstantiateTypeP0FromAssemblyP1P2rnP3.Text, baseType, assembly, e.Message, stringBuilder), e);
            }
        }
    }

    private void InstantiateCommand(Type type, Assembly assembly)
    {
        try
        {
            if (ErrorInfo != null) return;

            // Started is taken before construction and Ended when the event is raised, so the
            // event spans the constructor run; a 5 ms constructor gives an Ended about 5 ms after
            // Started.
            var start = DateTime.Now;
            var o = Activator.CreateInstance(type);
            RaiseCommandEvent(o as CommandBaseWPF, start);
            lock (_Locker)
            {
                Add(o as ICommand);
            }
        }
        catch (ReflectionTypeLoadException e)
        {
            if (ErrorInfo != null) return;

            var stringBuilder = new StringBuilder();

            foreach (var exception in e.LoaderExceptions)
            {
                stringBuilder.AppendLine(exception.Message);
            }

            ErrorInfo = new ErrorInfo(e)
                        {
                            Message = string.Format(Localizable.Messages.CouldNotInstantiateTypeP0FromAssemblyP1P2rnP3.Text, type, assembly, e.Message, stringBuilder)
                        };
        }
        catch (Exception e)
        {
            if (ErrorInfo != null) return;

            {
                ErrorInfo = new ErrorInfo(e)
                            {
                                Message = string.Format(Localizable.Messages.CouldNotInstantiateTypeP0FromAssemblyP1P2.Text, type, assembly, e.Message)
                            };
            }
        }
    }

    private static void RaiseCommandEvent(CommandBaseWPF commandBase, DateTime start)
    {
        JaldaLinContext.EventManager.RaiseEvent(new CommandLoadedEvent(commandBase) { Started = start, Ended = DateTime.Now });
    }

    private List<Type> BuildTypeList(Assembly assembly, Type baseType)
    {
        lock (_Locker)
        {
            var commands = new List<Type>();

            foreach (var type in assembly.GetTypes())
            {
                if (type.IsAbstract)
                {
                    continue;
                }
                if (IsADescendedFromB(type, baseType))
                {
                    commands.Add(type);
                }
            }

            return commands;
        }
    }

    /// <summary>
    /// Walks up a's base chain and returns false once a type has no base, so b itself never
    /// matches.
    /// </summary>
    private bool IsADescendedFromB(Type a, Type b)
    {
        if (a.IsSubclassOf(b)) return true;
        var baseType = a.BaseType;
        if (baseType == null) return false;
        return IsADescendedFromB(baseType, b);
    }

    /// <summary>
    /// Static, so scans and additions are serialized across every CommandList instance.
    /// </summary>
    private static readonly object _Locker = new();
}
