/*
 * Builds the completion and parameter-info popups for an expression editor from the interpreter's
 * context entries, keywords and functions. A caller passes the token at the caret to
 * PopulateIntellisense, which either opens the default context list or resolves the token's path
 * to an object and lists its referenced objects, elements and children. For function tokens,
 * ShowPopulatedFunctionIntelliPrompt formats one tooltip line per overload, hands them to the
 * language's parameter-info provider and then opens the session. The constructor flags narrow the
 * lists: IdentifiersOnly drops keywords and functions, and IsParentOnly drops child objects. The
 * function list is built once and cached in _functions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	public class ExpressionIntellisenseBuilder : EditorHelperWPF
	{
		public ExpressionIntellisenseBuilder(LanguageEditorManagerWPF manager, NetInterpreter interpreter, bool isParentOnly, bool identifiersOnly = false) : base(manager)
		{
			Interpreter = interpreter;
			IsParentOnly = isParentOnly;
			IdentifiersOnly = identifiersOnly;
		}

		/// <summary>
		/// Looked up on every access, so a session opened or closed since the last call is seen;
		/// null when the open session is not a ParameterInfoSession.
		/// </summary>
		private ParameterInfoSession? ParameterInfoSession
			=> Editor.IntelliPrompt.Sessions[IntelliPromptSessionTypes.ParameterInfo] as ParameterInfoSession;

		/// <summary>
		/// Fetched from the current language's services on each access, so a language change on the
		/// document is picked up.
		/// </summary>
		private CustomParameterInfoProvider ParameterInfoProvider
			=> Editor.Document.Language.GetService<CustomParameterInfoProvider>();

		private CustomCompletionProvider CompletionProvider
			=> Editor.Document.Language.GetService<CustomCompletionProvider>();

		private IEnumerable<CompletionItem> ContextItems
		{
			// Rebuilt on each read, so context entries added to the interpreter later appear the
			// next time the default list is shown.
			get { return GetContextItems(); }
		}

		private bool IdentifiersOnly { get; }
		private bool IsParentOnly { get; }
		protected NetInterpreter Interpreter { get; }
		public LanguageEditorManagerWPF EditorManager => Manager;

		private IEnumerable<CompletionItem> Functions
        {
            get
            {
                // The cache is only filled when an interpreter exists; with no interpreter the
                // getter builds nothing and returns an empty array each time.
                if (_functions != null)
                {
                    return _functions;
                }

                // DistinctBy keeps the first overload of each name, so overloaded functions appear
                // once in the completion list; the parameter tooltip lists all overloads
                // separately.
                _functions = Interpreter?.Functions
                                         .DistinctBy(item => item.Name)
                                         .Select(CreateFunctionItem)
                                         .ToArray();

				return _functions ?? Array.Empty<CompletionItem>();
            }
        }

		public void ShowDefaultIntellisense() => ShowIntellisenseWith(ContextItems);

		public void ShowIntellisenseWith(IEnumerable<CompletionItem> items)
		{
			var session = Editor.IntelliPrompt.Sessions[IntelliPromptSessionTypes.Completion];
			// An already open completion session is left as it is, so repeated keystrokes do not
			// request a second session.
			if (session is {IsOpen: true})
			{
				return;
			}

			Editor.ActiveView.IntelliPrompt.RequestCompletionSession();
        }

		/// <summary>
        /// Shows completion intellisense window for given token.
        /// </summary>
        /// <param name="token">Token on which completion window is invoked</param>
        private void ShowIntellisenseWithContextItemsFor(LexerToken token)
        {
            ShowIntellisenseWithItemsForToken(ContextItems, token);
        }

		private void ShowIntellisenseWithItemsForToken(IEnumerable<CompletionItem>? items, LexerToken token)
		{
            Editor.ActiveView.IntelliPrompt.RequestCompletionSession();
        }

        /// <summary>
        /// Populates intellisense for the given token. When no token is provided, the default
        /// intellisense is shown only if IntelliPrompt was invoked with a keystroke.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="isUserInvoked"></param>
        public void PopulateIntellisense(LexerToken token, bool isUserInvoked = false)
        {
	        // A null token means there is nothing at the caret, so a list only appears when the
	        // user asked for it explicitly.
	        if (token == null)
	        {
		        if (isUserInvoked) // popup intellisense using a keystroke
		        {
			        ShowDefaultIntellisense();
		        }

		        return;
	        }

            var path = token.GetTokenPath();
            // When the whole path equals the token's own text, nothing precedes it, so the
            // top-level context list is the right one rather than members of a parent.
            var isStartOfPath = path == token.Text;

            // A path token invoked by the user also gets the default list; otherwise the path is
            // resolved, for example "Order." yields the members of Order.
            if ((isStartOfPath || token.Kind == LexerTokenKind.Path && isUserInvoked))
	        {
		        ShowDefaultIntellisense();
                return;
	        }

	        var members = GetMembers(path);
	        ShowIntellisenseWith(members);
        }

        /// <summary>
        /// Builds completion items for default context for expression.
        /// </summary>
        /// <returns>List of completion items</returns>
        public IEnumerable<CompletionItem> GetContextItems()
        {
            var result = new List<CompletionItem>();

            result.AddRange(GetContextEntries());
            // With IdentifiersOnly set, only context entries and their members are offered, with
            // no keywords or functions.
            if (IdentifiersOnly)
	        {
				return result;
	        }

            result.AddRange(GetKeywords());
            result.AddRange(Functions);

            return result;
        }

        /// <summary>
        /// Obtains completion items for method context entries.
        /// </summary>
        /// <returns>List of completion items</returns>
        protected virtual IEnumerable<CompletionItem> GetContextEntries()
        {
            var result = new List<CompletionItem>();

            // Entries without metadata are skipped because no members could be listed for them; a
            // missing interpreter yields an empty list.
            var entries = Interpreter?.Context.Cast<NetContextEntry>().Where(entry => entry.Meta != null) ?? new List<NetContextEntry>();

            foreach (var entry in entries)
            {
                result.Add(new CompletionItem(entry.ObjectName, new CommonImageSourceProvider(CommonImageKind.Object)));

                // A default entry's members are also added at top level, so they can be typed
                // without the entry's name in front.
                if (entry.IsDefault)
                {
                    result.AddRange(AddMembers(entry.Meta));
                }
            }

            return result;
        }

        private static IEnumerable<CompletionItem> GetKeywords()
        {
            return LexerHelpers.ValueKeywords
                .Select(item => item.GetDescription())
                .Select(keyword => new CompletionItem(keyword, new CommonImageSourceProvider(CommonImageKind.Keyword)));
        }

        protected IEnumerable<CompletionItem> AddMembers(IMetaObject meta)
        {
            var list = new List<CompletionItem>();

            // Referenced objects come first, then elements that have a valid data type, then
            // children unless IsParentOnly is set.
            list.AddRange(AddReferenced(meta));
            list.AddRange(AddElements(meta));

            if (!IsParentOnly)
            {
                list.AddRange(AddChildren(meta));
            }

            return list;
        }

        private static IEnumerable<CompletionItem> AddElements(IMetaObject meta)
        {
            return meta.Elements.Cast<IMetaElement>()
                       .Where(element => RulesEngine.Common.IsValidElementDataType(element.DataType))
                       .Select(CreateElementItem);
        }

        private static IEnumerable<CompletionItem> AddReferenced(IMetaObject meta)
        {
            return meta.Referenced.Cast<IMetaObject>()
                       .Select(referenced => CreateReferencedItem(referenced.Name));
        }

        private static IEnumerable<CompletionItem> AddChildren(IMetaObject meta)
        {
            return meta.Children.Cast<IMetaObject>()
                       .Select(child => CreateChildItem(child));
        }

        private static CompletionItem CreateElementItem(IMetaElement element)
        {
            var desc = GetElementDescription(element);

            return new CompletionItem(element.Name, new CommonImageSourceProvider(CommonImageKind.Property), desc);
        }

        private static string GetElementDescription(IMetaElement element)
        {
            string? type;

            // A table column shows its database type name, and other elements show the name of
            // their system type; an unknown data type shows the localized "unknown" text instead.
            if (element.DataType != DataType.Unknown)
                type = (element as TableColumn)?.DbDataTypeName ?? element.DataType.GetSystemType().Name;
            else
                type = Localizable.Strings.Unknown;

            return string.Concat(type, $" <b>{element.Name}</b>");
        }

        private static CompletionItem CreateChildItem(IMetaObject child)
        {
            var desc = GetChildDescription(child);
            return new CompletionItem(child.Name, new CommonImageSourceProvider(CommonImageKind.Object), desc);
        }

        private static string GetChildDescription(IMetaObject child)
        {
            return string.Concat(Localizable.Strings.Child, $" <b>{child.Name}</b>");
        }

        private static CompletionItem CreateReferencedItem(string? referencedName)
        {
            var desc = GetReferencedDescription(referencedName);

            return new CompletionItem(referencedName, new CommonImageSourceProvider(CommonImageKind.Object), desc);
        }

        private static string GetReferencedDescription(string? referencedName)
        {
            return string.Concat("Referenced", $" <b>{referencedName}</b>");
        }

        private IEnumerable<CompletionItem> GetMembers(string? pathStr)
        {
            // Without an interpreter, a new NetInterpreter is used only so the path can be checked
            // against its context.
            return GetMembers(pathStr, Interpreter ?? new NetInterpreter(false));
        }

        private IEnumerable<CompletionItem> GetMembers(string? pathStr, NetInterpreter interpreter)
        {
            var path = GetPath(pathStr, interpreter);

            // A path that is not valid in the interpreter's context produces no items at all.
            if (path == null)
            {
                return Enumerable.Empty<CompletionItem>();
            }

            var list = new List<CompletionItem>();

            // Elements have no members to list, so only a path that ends on an object adds items.
            if (!path.IsElement)
            {
                list.AddRange(AddMembers(path.Meta));
            }

            return list;
        }

        private static ObjectPath? GetPath(string? pathStr, NetInterpreter interpreter)
        {
            var path = CreatePath(pathStr);
            return path.IsValid(interpreter.Context) ? path : null;
        }

        private static ObjectPath CreatePath(string? pathStr)
        {
            // A trailing dot from typing "Order." is removed so the path names the object itself
            // before it is validated.
            if (pathStr.EndsWith('.'))
            {
                pathStr = pathStr.RemoveLastChar();
            }

            return new ObjectPath(pathStr, true);
        }

        private bool IsFunction(string? token)
        {
            // True when the interpreter knows at least one function by this name; false when there
            // is no interpreter.
            return Interpreter?.Functions.GetFunction(token)
                                .FirstOrDefault() is not null;
        }

        private static IEnumerable<string> GetFunctionsToolTipInfo(IEnumerable<IMetaFunction> functions)
        {
            return functions.Select(GetFunctionToolTipText);
        }
        
        private static string GetParameterInfo(Parameter parameter)
        {
	        // A display name, when given, wins over the name derived from the parameter's .NET
	        // type.
	        var type = parameter.DisplayTypeName ?? parameter.Type.GetDataTypeForNetType().ToString();

	        return $"{type} {parameter.Name}";
        }

        private static string GetFunctionToolTipText(IMetaFunction function)
        {
	        // Nullable return types are shown by their underlying type's name, and a function with
	        // no return type shows an empty type.
	        var returnType = function.ReturnType?.GetUnderlyingNullableType().Name;
	        var header =
		        $$"""<span style="color: #FF00FF;">{{returnType}} <b>{{function.Name}}</b>(""";

			// Context parameters are left out because the user does not type them.
			var @params = function.Parameters
															 .Where(p => !p.IsContext)
															 .Select(GetParameterInfo).ToList();
            // Produces HTML such as a colored header "Type <b>Name</b>(a, b)", a line break, and
            // then the function's description.
            return $"{header}{string.Join(", ", @params)})<br/></span>{function.Description}";
        }

        public void ShowPopulatedFunctionIntelliPrompt(LexerToken functionToken)
        {
            if (functionToken == null)
            {
                return;
            }

            // Only a path-kind token that names a known function gets parameter info.
            if (!IsFunction(functionToken.Text) || functionToken.Kind != LexerTokenKind.Path)
                return;

            // All overloads sharing the name are collected, so each one becomes its own tooltip
            // entry.
            var functions = Interpreter?.Functions.Where(func => func.Name == functionToken.Text).ToList();

            if (functions is null || !functions.Any())
            {
                return;
            }

            var toolTipText = GetFunctionsToolTipInfo(functions);

            if (ParameterInfoProvider == null)  
            {
                return;
            }

            // The provider must hold the tooltips before the session is requested, because the
            // session opened next shows what the provider has at that point.
            ParameterInfoProvider.PopulateParameterInfo(toolTipText);
            OpenParamInfoSession();
        }

        public void OpenParamInfoSession()
        {
            Editor.ActiveView.IntelliPrompt.RequestParameterInfoSession();
        }

        public void HideFunctionIntelliPrompt()
        {
            if (ParameterInfoSession is {IsOpen: true})
            {
                ParameterInfoSession.Close(false);
            }
        }

        public void SelectNextParam()
        {
            // Moving to the next parameter does nothing while no parameter-info session is open.
            if (ParameterInfoSession is {IsOpen: true})
            {
                ParameterInfoSession.SelectNext();
            }
        }

        /// <summary>
        /// Null until the Functions getter first runs with an interpreter, and then reused for
        /// every later read.
        /// </summary>
        private CompletionItem[]? _functions;

        private static CompletionItem CreateFunctionItem(IMetaFunction function)
        {
            // The description from the function metadata becomes the item's description text.
            return new CompletionItem(function.Name, new CommonImageSourceProvider(CommonImageKind.Method),
                                      function.Description);
        }
	}
}
