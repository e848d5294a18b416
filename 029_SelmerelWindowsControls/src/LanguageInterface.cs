/*
 * Builds editor language operations for completion lists and parameter tooltips from the metadata
 * held by a NetInterpreter. AeBuilder gathers items from the interpreter's context entries, value
 * keywords and functions, expands metadata objects into referenced objects, elements and children,
 * and wraps the items in a CompletionOperation through CompletionResponseWithItems. Parameter info
 * looks up functions by name and renders an HTML signature for each match. IdentifiersOnly drops
 * keywords and functions, and IsParentOnly drops children. LanguageResponse collects operations in
 * order, and SelectNextArgumentOperation carries no data.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Parser_Files.ParserAutoComplete;
using Selmerel.WindowsControls;

namespace Selmerel.WindowsControls
{
	public class SelectNextArgumentOperation : ILanguageOperation
	{
		public SelectNextArgumentOperation() { }
	}

    public class LanguageResponse : ILanguageResponse
    {
        /// <summary>
        /// Operations are kept in insertion order and exposed read-only through the IEnumerable
        /// property; duplicates are not filtered.
        /// </summary>
        private readonly List<ILanguageOperation> _Operations = new();

        public IEnumerable<ILanguageOperation> Operations => _Operations;

        public void AddOperation(ILanguageOperation operation)
        {
            _Operations.Add(operation);
        }
    }

    public class AeBuilder
    {
        /// <summary>
        /// nameof yields the literal text Referenced, used unlocalized as the label in
        /// referenced-object descriptions.
        /// </summary>
        private const string Referenced = nameof(Referenced);

        /// <summary>
        /// Cache for Functions; it stays null while there is no interpreter, so such a builder
        /// recomputes it and returns an empty list on each access.
        /// </summary>
        private CompletionOperationItem[] _functions;

        public AeBuilder(NetInterpreter interpreter, bool isParentOnly, bool identifiersOnly = false)
        {
            Interpreter = interpreter;
            IsParentOnly = isParentOnly;
            IdentifiersOnly = identifiersOnly;
        }

        protected NetInterpreter Interpreter { get; }

        public bool IsParentOnly { get; }

        public bool IdentifiersOnly { get; }

        private IEnumerable<CompletionOperationItem> Functions
        {
            get
            {
                if (_functions is not null)
                {
                    return _functions;
                }

                // DistinctBy keeps the first function of each name, so overloads appear once in
                // completion, while ShowParameterInfo still lists every overload.
                _functions =
                    Interpreter?.Functions.DistinctBy(item => item.Name).Select(CreateFunctionItem).ToArray();

                return _functions ?? [];

                CompletionOperationItem CreateFunctionItem(IMetaFunction function) =>
                    new(function.Name, ImageType.Function, function.Description, null, null);
            }
        }

        /// <summary>
        /// Static because it needs no interpreter: it asks the editor to clear only sessions of the
        /// parameter-info type.
        /// </summary>
        public static ILanguageOperation CloseParameterInfo()
        {
            return new ClearSessionsOperation(false)
            {
                SessionTypes =
                {
                    SessionType.ParameterInfoOperation
                }
            };
        }

        public ILanguageOperation ShowParameterInfo(LexerToken functionToken)
        {
            // A missing or non-identifier token, or a name that no interpreter function carries,
            // gives a NullOperation instead of an empty tooltip.
            if (functionToken is null || functionToken.Kind != LexerTokenKind.Identifier)
            {
                return new NullOperation();
            }

            var function = Interpreter?.Functions.Where(func => func.Name == functionToken.Text).ToList();

            if (function is null || !function.Any())
            {
                return new NullOperation();
            }

            // One tooltip entry per function sharing the name, so overloads show as separate
            // signatures.
            var toolTipInfo = GetFunctionsToolTipInfo(function);

            var response = new OpenParameterInfoOperation();
            response.AddToolTipRange(toolTipInfo);

            return response;
        }

        public ILanguageOperation PopulateIntellisenseForIdentifier()
        {
            var items = GetContextItems();

            return CompletionResponseWithItems(items);
        }

        public ILanguageOperation PopulateIntellisenseForMemberAccess(LexerToken token)
        {
            var objectPathStr = token.GetTokenPath();

            var items = GetMembers(objectPathStr);

            return CompletionResponseWithItems(items);
        }

        public virtual ILanguageOperation PopulateIntellisenseForVerbatimPrefix(LexerToken token)
        {
            return CompletionResponseWithItems(GetContextItems());
        }

        public ILanguageOperation CompletionResponseWithDefaultItems()
        {
            var items = GetContextItems();
            return CompletionResponseWithItems(items);
        }

        protected static ILanguageOperation CompletionResponseWithItems(IEnumerable<CompletionOperationItem> items)
        {
            var response = new CompletionOperation();
            response.Items.AddRange(items);
            return response;
        }

        private IEnumerable<CompletionOperationItem> GetMembers(string path)
        {
            // Without an interpreter, a new NetInterpreter(false) supplies the context for path
            // validation instead of failing on null.
            return GetMembers(path, Interpreter ?? new NetInterpreter(false));
        }

        private IEnumerable<CompletionOperationItem> GetMembers(string pathStr, NetInterpreter interpreter)
        {
            var items = new List<CompletionOperationItem>();

            var path = ParsePath();

            if (path is null)
            {
                return [];
            }

            // Paths that IsElement marks as elements yield no items; only object paths are
            // expanded through AddMembers.
            if (!path.IsElement)
            {
                items.AddRange(AddMembers(path.Meta));
            }

            return items;

            ObjectPath ParsePath()
            {
                // A path typed up to the member-access dot, e.g. Order.Customer., becomes
                // Order.Customer before validation; a path failing IsValid against the context
                // returns null and so no items.
                if (pathStr.EndsWith('.'))
                {
                    pathStr = pathStr.RemoveLastChar();
                }

                var path = new ObjectPath(pathStr, true);

                return path.IsValid(interpreter.Context) ? path : null;
            }
        }

        protected IEnumerable<CompletionOperationItem> GetContextItems()
        {
            // Item order is context entries, then value keywords, then functions; IdentifiersOnly
            // returns after the context entries.
            var items = new List<CompletionOperationItem>();

            items.AddRange(GetContextEntries());

            if (IdentifiersOnly)
            {
                return items;
            }

            items.AddRange(GetKeywordsCompletionItems());
            items.AddRange(Functions);

            return items;

            IEnumerable<CompletionOperationItem> GetKeywordsCompletionItems()
            {
                // Each value keyword is shown by the text GetDescription returns, with no
                // description or insert text.
                return LexerHelpers.ValueKeywords.Select(item => item.GetDescription())
                    .Select(keyword => new CompletionOperationItem(keyword, ImageType.Keyword, null, null, null));
            }
        }

        private IEnumerable<CompletionOperationItem> GetContextEntries()
        {
            var items = new List<CompletionOperationItem>();

            var contextEntries =
                Interpreter?.Context.Cast<NetContextEntry>().Where(entry => entry.Meta is not null) ??
                [];

            foreach (var entry in contextEntries)
            {
                items.AddRange(GetContextEntryItems(entry));
            }

            return items;
        }

        protected virtual IEnumerable<CompletionOperationItem> GetContextEntryItems(NetContextEntry entry)
        {
            // Each entry's name is offered as a keyword item, and the members of default entries
            // are also listed at the same level as the entry names.
            var items = new List<CompletionOperationItem>()
            {
                new(entry.ObjectName, ImageType.Keyword, null, null, null)
            };

            if (entry.IsDefault)
            {
                items.AddRange(AddMembers(entry.Meta));
            }

            return items;
        }

        protected IEnumerable<CompletionOperationItem> AddMembers(IMetaObject meta)
        {
            var items = new List<CompletionOperationItem>();

            // Items come in a fixed order: referenced objects, then elements with valid data
            // types, then children unless IsParentOnly is set.
            items.AddRange(GetReferencedCompletionItems(meta));
            items.AddRange(GetElementsCompletionItems(meta));
            if (!IsParentOnly)
            {
                items.AddRange(GetChildrenCompletionItems(meta));
            }

            return items;
        }

        private static IEnumerable<CompletionOperationItem> GetElementsCompletionItems(IMetaObject metaObject)
        {
            return metaObject.Elements.Cast<IMetaElement>().Where(HasValidDataType).Select(CreateElementItem);

            CompletionOperationItem CreateElementItem(IMetaElement element)
            {
                var itemDataType = GetItemDataType(element);

                string GetElementDescription() =>
                    $"{itemDataType} <b>{element.Name}</b>";

                var description = GetElementDescription();

                return new CompletionOperationItem(element.Name, ImageType.Field, description, null, null);
            }
        }

        protected static string GetItemDataType(IMetaElement element)
        {
            // Unknown types show the localized Unknown text; a TableColumn shows its database type
            // name, and any other element, or a column whose DbDataTypeName is null, shows the
            // name of the .NET type GetSystemType returns.
            return element.DataType == DataType.Unknown
                ? Localizable.Strings.Unknown
                : (element as TableColumn)?.DbDataTypeName ?? element.DataType.GetSystemType().Name;
        }

        protected static bool HasValidDataType(IMetaElement element)
        {
            return RulesEngine.Common.IsValidElementDataType(element.DataType);
        }

        private static IEnumerable<CompletionOperationItem> GetReferencedCompletionItems(IMetaObject metaObject)
        {
            return metaObject.Referenced.Cast<IMetaObject>().Select(CreateReferencedItem);

            CompletionOperationItem CreateReferencedItem(IMetaObject referencedMeta)
            {
                var referencedName = referencedMeta.Name;

                string GetReferencedDescription() =>
                    $"{Referenced} <b>{referencedName}</b>";

                var description = GetReferencedDescription();
                return new CompletionOperationItem(referencedName, ImageType.Referenced, description, null, null);
            }
        }

        private static IEnumerable<CompletionOperationItem> GetChildrenCompletionItems(IMetaObject metaObject)
        {
            return metaObject.Children.Cast<IMetaObject>().Select(CreateChildItem);

            CompletionOperationItem CreateChildItem(IMetaObject child)
            {
                string GetChildDescription() =>
                    $"{Localizable.Strings.Child} <b>{child.Name}</b>";

                var description = GetChildDescription();
                return new CompletionOperationItem(child.Name, ImageType.Collection, description, null, null);
            }
        }

        private static IEnumerable<string> GetFunctionsToolTipInfo(IEnumerable<IMetaFunction> functions)
        {
            return functions.Select(GetFunctionToolTipText);

            string GetFunctionToolTipText(IMetaFunction function)
            {
                // Starts the signature with the return type name and the function name in bold,
                // e.g. return type Decimal, function Sum and parameters Number a and Number b read
                // as Decimal Sum(Number a, Number b); a null ReturnType leaves the type name
                // blank.
                var signature = $"<span style=\"color: #FF00FF;\">{function.ReturnType?.GetUnderlyingNullableType().Name} <b>{function.Name}</b>(";

                var functionParameters = function
                    .Parameters
                    .Where(p => !p.IsContext)
                    .Select(GetParameterInfo)
                    .ToList();

                signature += string.Join(", ", functionParameters) + ")<br/></span>";

                // The description follows the closing line break, so it appears under the
                // signature.
                return $"{signature}{function.Description}";
            }

            string GetParameterInfo(Parameter parameter)
            {
                // DisplayTypeName wins when set; otherwise the parameter's .NET type is mapped
                // through GetDataTypeForNetType and printed before the name.
                return (parameter.DisplayTypeName ?? parameter.Type.GetDataTypeForNetType().ToString()) + " " + parameter.Name;
            }
        }
    }
}
