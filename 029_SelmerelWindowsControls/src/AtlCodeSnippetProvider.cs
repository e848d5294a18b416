/*
 * Builds the snippet tree for ATL code when the provider is constructed, by walking the class
 * hierarchy below AtlCodeSnippetBase with reflection. AddSnippetCommand and
 * AddMulipleSnippetsCommands call each other recursively. An abstract type with subclasses has
 * them added directly to the current folder, and a concrete type with subclasses becomes a
 * subfolder named by its menu text. A type with no subclasses is instantiated and its snippet is
 * added as an item. Exceptions during the walk are caught, so a failure keeps whatever was already
 * added.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using System.Linq;
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public class AtlCodeSnippetProvider : CodeSnippetProvider
    {
        private const string SnippetFolderName = "AtlSnippetFolder";

        public AtlCodeSnippetProvider()
        {
            RootFolder = GetCodeSnippetFolder();
        }

        private ICodeSnippetFolder GetCodeSnippetFolder()
        {
            return CreateAtlSnippetsRootFolder();
        }

        private ICodeSnippetFolder CreateAtlSnippetsRootFolder()
        {
            CodeSnippetFolder rooFolder = new(name: SnippetFolderName);
            try
            {
                AddSnippetCommand(rooFolder: rooFolder, snippetType: typeof(AtlCodeSnippetBase));
            }
            catch (Exception e)
            {
            }

            return rooFolder;
        }

        /// <summary>
        /// Subclasses are matched by direct base type only, so each recursive step visits one level
        /// of the hierarchy.
        /// </summary>
        private void AddSnippetCommand(ICodeSnippetFolder rooFolder, Type snippetType)
        {
            var commands = GetAllDerivedClasses(parent: snippetType).ToList();
            if (commands.Any())
            {
                AddMulipleSnippetsCommands(
                    root: rooFolder,
                    parent: snippetType,
                    childcommands: commands);
            }
            else
            {
                AddSingleSnippetCommand(root: rooFolder, commandType: snippetType);
            }
        }

        private void AddMulipleSnippetsCommands(
            ICodeSnippetFolder root,
            Type parent,
            IEnumerable<Type> childcommands)
        {
            void AddChildSnippets(ICodeSnippetFolder folder)
            {
                childcommands.ForEach(command => AddSnippetCommand(folder, command));
            }

            // An abstract parent cannot be instantiated, so its children are spread into the
            // current folder without a folder of their own.
            if (parent.IsAbstract)
            {
                AddChildSnippets(folder: root);
                return;
            }

            // A concrete parent is instantiated only to read its menu text; its own command is
            // never added as an item.
            var snippetBase = GetSnippetFromCommandType(commandType: parent);

            if (snippetBase == null) return;

            CodeSnippetFolder folder = new(snippetBase.SnippetName?.MenuItemText);
            AddChildSnippets(folder: folder);
            root.Folders.Add(folder);
        }

        /// <summary>
        /// Scans only the assembly that contains this provider and matches the immediate base type,
        /// so grandchildren are reached through recursion rather than here.
        /// </summary>
        private IEnumerable<Type> GetAllDerivedClasses(Type parent)
        {
            return Assembly.GetExecutingAssembly()
                .GetTypes()
                .Where(type => type.BaseType == parent);
        }

        /// <summary>
        /// Adds nothing when the type is not a snippet base or its snippet has no command;
        /// exceptions, such as a type with no parameterless constructor, are caught.
        /// </summary>
        private void AddSingleSnippetCommand(ICodeSnippetFolder root, Type commandType)
        {
            try
            {
                var snippetBase = GetSnippetFromCommandType(commandType: commandType);
                if (snippetBase == null) return;
                var snippet = snippetBase.IntializeSnippet();
                if (snippet == null) return;
                root.Items.Add(snippet);
            }
            catch(Exception e)
            {

            }
        }

        /// <summary>
        /// The as-cast yields null for a type that does not derive from AtlCodeSnippetBase.
        /// </summary>
        private AtlCodeSnippetBase GetSnippetFromCommandType(Type commandType)
        {
            return Activator.CreateInstance(commandType) as AtlCodeSnippetBase;
        }
    }
}
