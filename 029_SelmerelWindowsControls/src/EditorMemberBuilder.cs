/*
 * Fills the editor's IntelliPrompt member list with completion items drawn from an interpreter.
 * These items are context entries, value keywords, function names, and, for a meta object, its
 * referenced objects, elements and children. GetMembers resolves a dotted path against the
 * interpreter's runtime context and lists the members of the object it reaches. GetContextItems
 * lists the top-level choices instead. The function items are built once per instance and then
 * reused.
 */
using System;
using System.Linq;
using QuaneniaSoftware.SyntaxEditor;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class EditorMemberBuilder : EditorHelper
    {
        /// <summary>
        /// When set, AddMembers leaves out children, so only referenced objects and elements are
        /// listed.
        /// </summary>
        private readonly bool IsParentOnly;

        private readonly NetInterpreter Interpreter;

        /// <summary>
        /// Cache behind the Functions property. It stays null until the property is first read.
        /// </summary>
        private IntelliPromptMemberListItem[] _Functions;

        private const string referencedStr = "Referenced";

        public EditorMemberBuilder(LanguageEditorManager manager, NetInterpreter interpreter,
                                   bool isParentOnly = false) : base(manager)
        {
            this.IsParentOnly = isParentOnly;
            this.Interpreter = interpreter;
        }

        /// <summary>
        /// When true, GetContextItems lists only context entries and the default entry's members,
        /// skipping keywords and functions.
        /// </summary>
        public bool IdentifiersOnly { get; set; }

        protected IntelliPromptMemberList memberList => editor.IntelliPrompt.MemberList;

        public void GetMembers(string pathStr)
        {
            GetMembers(pathStr, Interpreter);
        }

        public void GetMembers(string pathStr, NetInterpreter interpreter)
        {
            // The list is cleared before the path is resolved, so an invalid path leaves it empty.
            memberList.Clear();

            ObjectPath path = GetPath(pathStr, interpreter);

            if (path == null) return;

            // Members are added only when the path ends on an object rather than an element.
            if (!path.IsElement) AddMembers(path.Meta);

        }

        public ObjectPath GetPath(string pathStr, NetInterpreter interpreter)
        {
            ObjectPath path = CreatePath(pathStr);
            // The cast reaches the runtime context. Any interpreter that is not a
            // RuntimeInterpreter throws InvalidCastException here.
            if (path.IsValid(((RuntimeInterpreter)interpreter).Context)) return path;
            return null;
        }

        private static ObjectPath CreatePath(string pathStr)
        {
            // A path ending in '.', as typed just before asking for members, goes through
            // RemoveLastChar before ObjectPath parses it.
            if (pathStr.EndsWith('.')) pathStr = pathStr.RemoveLastChar();
            return new ObjectPath(pathStr, true);
        }

        public void GetContextItems(bool clearFirst = true)
        {
            // Passing false appends to items already in the shared list. The AQL helper does this
            // after listing data model entities.
            if (clearFirst) memberList.Clear();
            GetContextEntries();

            if (!IdentifiersOnly)
            {
                this.GetKeywords();
                memberList.AddRange(this.Functions);
            }

            // These list settings are applied on every call, after the items are added.
            memberList.CaseSensitiveMatch = false;
            memberList.CompleteOnSingleClickEnabled = true;
        }

        private void GetContextEntries()
        {
            // Entries without Meta are skipped. The default entry's members follow directly after
            // its own item.
            foreach (NetContextEntry entry in Enumerable.Cast<NetContextEntry>(((RuntimeInterpreter)Interpreter).Context).Where(entry => entry.Meta != null))
            {
                memberList.Add(CreateContextEntry(entry));
                if (entry.IsDefault)
                    AddMembers(entry.Meta);
            }
        }

        private IntelliPromptMemberListItem CreateContextEntry(NetContextEntry entry)
        {
            return new IntelliPromptMemberListItem(entry.ObjectName, 26);
        }

        private void GetKeywords()
        {
            // Keyword items are the descriptions of LexerHelpers.ValueKeywords.
            var keywords = LexerHelpers.ValueKeywords.Select(item => item.GetDescription()).ToArray();
            foreach (var keyword in keywords)
            {
                memberList.Add(new IntelliPromptMemberListItem(keyword, 51));
            }
        }

        private IntelliPromptMemberListItem[] Functions
        {
            get
            {
                if (_Functions != null) return _Functions;
                // DistinctBy keeps one item per function name, so overloads produce a single
                // entry. That entry takes its description from the first overload met.
                _Functions = Interpreter.Functions.DistinctBy(item => item.Name).Select(CreateFunctionItem).ToArray();
                IntelliPromptMemberListItem CreateFunctionItem(IMetaFunction function)
                {
                    return new IntelliPromptMemberListItem(function.Name, 15,
                                                           function.Description);
                }

                return _Functions;
            }
        }

        public void AddMembers(IMetaObject meta)
        {
            // Items are added in a fixed order: referenced objects, then elements, then children
            // unless IsParentOnly is set.
            this.AddReferenced(meta);
            this.AddElements(meta);
            if(!IsParentOnly)
                this.AddChildren(meta);
        }

        private void AddElements(IMetaObject meta)
        {
            // Elements whose DataType fails Common.IsValidElementDataType are left out.
            var elements = meta.Elements.Cast<IMetaElement>().Where(element => Common.IsValidElementDataType(element.DataType));
            foreach (IMetaElement element in elements)
            {
                memberList.Add(CreateElementItem(element));
            }
        }

        private void AddChildren(IMetaObject meta)
        {
            foreach (IMetaObject child in meta.Children)
            {
                memberList.Add(CreateChildItem(child));
            }
        }

        private void AddReferenced(IMetaObject meta)
        {
            foreach (IMetaObject referenced in meta.Referenced)
            {
                memberList.Add(CreateReferencedItem(referenced.Name));
            }
        }

        private IntelliPromptMemberListItem CreateElementItem(IMetaElement element)
        {
            var elementDescription = GetElementDescription(element);
            return new IntelliPromptMemberListItem(element.Name, 19, elementDescription);
        }

        private string GetElementDescription(IMetaElement element)
        {
            // The type text is chosen in this order: the localized Unknown string for unknown
            // types, then a table column's database type name, then the .NET type name for the
            // DataType.
            var dataTypeStr = element.DataType == DataType.Unknown
                                  ? Localizable.Strings.Unknown
                                  : (element as TableColumn)?.DbDataTypeName ?? element.DataType.GetSystemType().Name;
            return dataTypeStr + $" <b>{element.Name}</b>";
        }

        private IntelliPromptMemberListItem CreateChildItem(IMetaObject child)
        {
            var childDescription = GetChildDescription(child);
            return new IntelliPromptMemberListItem(child.Name, 23, childDescription);
        }

        private string GetChildDescription(IMetaObject child)
        {
            return $"{Localizable.Strings.Child} <b>{child.Name}</b>";
        }

        private IntelliPromptMemberListItem CreateReferencedItem(string referencedName)
        {
            var childDescription = GetReferencedDescription(referencedName);
            return new IntelliPromptMemberListItem(referencedName, 26, childDescription);
        }

        private string GetReferencedDescription(string referencedName)
        {
            // This label is the fixed constant, while the child label above is localized.
            return $"{referencedStr} <b>{referencedName}</b>";
        }
    }
}
