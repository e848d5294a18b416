/*
 * Builds the completion items and quick-info text shown while editing ATL. Extension helpers
 * format metadata elements, HTML headings and bracketed dotted paths. Each small class pairs an
 * expected token kind and token description with the completion items it offers. Keywords,
 * compound keywords, delimiters, aggregate functions and log types give fixed items.
 * AtlIntellisenseAql and AtlIntellisenseParameterValue read metadata or variables from the
 * provider set on Context and return no items while Context is null.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Parser_Files.ParserAutoComplete;

namespace Selmerel.Parser
{
	public static class IntellisenseExtensionMethods
	{
		/// <summary>
		/// The label is the bare element name, the inserted text wraps it in square brackets, and
		/// the detail shows its system type, for example Element(String).
		/// </summary>
		public static CompletionOperationItem GetCompletionOperationItemForElement(this IMetaElement element)
		{
			var elementName = element.Name;
			var elementNameWithBrackets = $"[{elementName}]";
			var description = string.Empty;
			var detail = $"Element({element.ElementSystemTypeName()})";
            return new CompletionOperationItem(elementName, ImageType.Field, detail,
				elementNameWithBrackets, description);
        }

		/// <summary>
		/// Any exception while resolving the system type falls back to the localized Unknown text,
		/// so one unmapped element does not break the whole completion list.
		/// </summary>
		public static string ElementSystemTypeName(this IMetaElement element)
		{
			try
			{
				return element.DataType.GetSystemType().Name;
			}
			catch
			{
				return Localizable.Strings.Unknown;
			}
		}

		/// <summary>
		/// "Name".ToHtmlProvider("desc") gives a colored span holding &lt;b&gt;Name&lt;/b&gt;,
		/// followed by &lt;br/&gt;desc. With an empty description, the heading stays unbolded and
		/// no break is added. The description must not be null because its Length is read.
		/// </summary>
		public static string ToHtmlProvider(this string heading, string description ="")
		{
			var hasDescription = description.Length > 0;
			var lineBreak = hasDescription ? "<br/>" : string.Empty;

			heading = hasDescription ? $"<b>{heading}</b>" : heading;
			return $"<span style=\"color: #2C018D;\">{heading}</span>{lineBreak}{description}";
		}

		/// <summary>
		/// Brackets each dot-separated segment, so "a.b" becomes "[a].[b]" and an empty string
		/// becomes "[]".
		/// </summary>
		public static string ToEnclosedText(this string text)
		{
			var parts = text.Split('.')
							.Select(item => $"[{item}]");

			return string.Join('.', parts);
		}
	}

	/// <summary>
	/// Offers one item for the wrapped aggregate function. Its text is upper-cased and given an
	/// opening parenthesis, and a closing parenthesis is passed as the final argument.
	/// </summary>
	public class AtlIntellisenseAggregate : IAtlIntellisenseItemsTokenWithDescription
	{
		private readonly IAtlIntellisenseTokenWithDescription AggregateFunction;

		public AtlIntellisenseAggregate(IAtlIntellisenseTokenWithDescription aggFunction)
		{
			AggregateFunction = aggFunction;
		}

		public LexerTokenKind Kind => AggregateFunction.Kind;

		public AtlTokenDescription TokenDescription => AtlTokenDescription.AggregateFunction;

		public IEnumerable<CompletionOperationItem> Items
		{
			get
			{
				return
				[
					new CompletionOperationItem(AggregateFunction.IntellisenseText.ToUpper(), ImageType.Function, "Aggregate Function",
							AggregateFunction.IntellisenseText.ToUpper() + "(", ")")
				];
			}
		}
	}

	public class AtlIntellisenseAql : AtlIntellisenseItemsWithContext
	{
		/// <summary>
		/// Selection fields are offered from the metadata reached by the path under the given
		/// source.
		/// </summary>
		public AtlIntellisenseAql(string sourceName, string path) : base(AtlTokenDescription.SelectFields, LexerTokenKind.None)
		{
			_metaPath = GetMetaPath(sourceName, path);
			_sourceName = sourceName;
		}

		public override IEnumerable<CompletionOperationItem> Items => GetSourceItems();

		private readonly string _metaPath;
		private readonly string _sourceName;

		/// <summary>
		/// The source name has its dots replaced by underscores and is prefixed to the path.
		/// "db.src" with "Orders.Lines" gives "db_src.Orders.Lines", and a null path gives just
		/// "db_src".
		/// </summary>
		static string GetMetaPath(string sourceName, string path)
		{
			var formattedSourceName = FormatSourceName(sourceName);

			return path == null ? formattedSourceName : path.Insert(0, formattedSourceName + ".");
		}

		static CompletionOperationItem BuildCompletionOperationItem(IMetaObject item, ImageType imageType, string description)
		{
			// The inserted text brackets the name and adds a trailing dot, so the user can
			// continue into the nested object.
			return new CompletionOperationItem(item.Name, imageType, description, $"[{item.Name}].", string.Empty);
		}

		static string FormatSourceName(string sourceName)
		{
			return sourceName.Replace(".", "_");
		}

		/// <summary>
		/// Looks up metadata by the raw source name, then renames that object to the underscored
		/// form so GetMetaFromPath can resolve a path that begins with it. Returns an empty list
		/// when the source is missing or the path does not reach an IMetaObject.
		/// </summary>
		IEnumerable<CompletionOperationItem> GetSourceItems()
		{
			var intellisenseItems = new List<CompletionOperationItem>();

			var meta = Context?.GetMeta(_sourceName);

			if (meta == null) return intellisenseItems;

			var sourceName = FormatSourceName(_sourceName);

			meta.Name = sourceName;
			var targetMeta = meta.GetMetaFromPath(_metaPath);
			var target = targetMeta as IMetaObject;

			if(target == null)
				return intellisenseItems;

			void AddWildCardItems()
			{
				intellisenseItems.Add(new CompletionOperationItem(
					AeIdentifier.WildCardTypes.Single.GetDescription()
					, ImageType.Keyword
					, "Wild Card (Select all fields) "));
				intellisenseItems.Add(new CompletionOperationItem(
					AeIdentifier.WildCardTypes.Double.GetDescription()
					, ImageType.Keyword
					, "Double Wild Card (Flatten all fields) "));
			}

			CompletionOperationItem AddCollectionCompletionItem(IMetaObject item)
			{
				return BuildCompletionOperationItem(item, ImageType.Collection, "Collection Object");
			}

			CompletionOperationItem AddReferencedCompletionItem(IMetaObject item)
			{
				return BuildCompletionOperationItem(item, ImageType.Referenced, "Referenced Object");
			}

			IEnumerable<CompletionOperationItem> GetMetaElementItems()
			{
				return target.Elements
                                .OfType<IMetaElement>()
								.Select(item => item.GetCompletionOperationItemForElement());
			}

			IEnumerable<CompletionOperationItem> GetMetaObjectsItems()
			{
				var collectionItems = target.Children
                                            .OfType<IMetaObject>()
											.Select(AddCollectionCompletionItem);

				var referenceItems = target.Referenced
											.OfType<IMetaObject>()
											.Select(AddReferencedCompletionItem);

				return collectionItems.Concat(referenceItems);
			}

			// Elements come first, then child collections, then referenced objects.
			intellisenseItems.AddRange(GetMetaElementItems().Concat(GetMetaObjectsItems()));
			// The wildcard items are added only below the root, that is, when the target has a
			// parent.
			if (target.Parent != null) AddWildCardItems();

			return intellisenseItems;
		}
	}

	/// <summary>
	/// Quick info for a token description, always reported under the Select token kind.
	/// </summary>
	public class AtlIntellisenseAqlReservedTokenWithQuickInfo : AtlIntellisenseQuickInfoTokenWithDescription
	{
		public AtlIntellisenseAqlReservedTokenWithQuickInfo(AtlTokenDescription tokenDescription)
		{
			TokenDescription = tokenDescription;
		}

		public override AtlTokenDescription TokenDescription { get; }
		public override LexerTokenKind Kind => LexerTokenKind.Select;
	}


	public class AtlIntellisenseColumnDelimiter : AtlIntellisenseDelimiter
	{
		public AtlIntellisenseColumnDelimiter() : base(AtlTokenDescription.ColumnDelimiter) { }

		/// <summary>
		/// Each delimiter is offered in this order and inserted in single quotes by the base class.
		/// </summary>
		protected override IEnumerable<string> GetDelimiters()
		{
			return new List<string>()
			{
				Delimiters.CommaDelimiter,
				Delimiters.TabDelimiter,
				Delimiters.SemicolonDelimiter,
				Delimiters.CrlfDelimiter,
				Delimiters.CrDelimiter,
				Delimiters.LfDelimiter,
				Delimiters.SpaceDelimiter,
				Delimiters.NoneDelimiter
			};
		}
	}

	public class AtlIntellisenseCompoundKeywords : IAtlIntellisenseItemsTokenWithDescription
	{
		public AtlIntellisenseCompoundKeywords(LexerTokenKind[] keywordTokenKinds)
		{
			KeywordTokenKinds = keywordTokenKinds;
		}

		public LexerTokenKind[] KeywordTokenKinds { get; }

		public AtlTokenDescription TokenDescription => AtlTokenDescription.CompoundKeyword;

		public IEnumerable<CompletionOperationItem> Items
		{
			get
			{
				return
				[
					new CompletionOperationItem(IntellisenseText, ImageType.Keyword, "Compound Keyword")
				];
			}
		}

		/// <summary>
		/// The first keyword stands for the compound, or the enum default if the array is empty.
		/// </summary>
		public LexerTokenKind Kind => KeywordTokenKinds.FirstOrDefault();

		/// <summary>
		/// Joins each kind's upper-cased description with single spaces, so a two-keyword compound
		/// yields a two-word phrase.
		/// </summary>
		public string IntellisenseText
		{
			get
			{
				var result = KeywordTokenKinds.Select(item => item.GetDescription().ToUpper());
				return string.Join(' ', result);
			}
		}
	}

	public abstract class AtlIntellisenseDelimiter : IAtlIntellisenseItemsTokenWithDescription
	{
		/// <summary>
		/// Delimiter texts are taken from the localized resources when each instance is created.
		/// </summary>
		readonly protected Delimiters Delimiters = Localizable.Delimiters;

		protected AtlIntellisenseDelimiter(AtlTokenDescription tokenDescription)
		{
			TokenDescription = tokenDescription;
		}

		public LexerTokenKind Kind => LexerTokenKind.StringLiteral;

		public AtlTokenDescription TokenDescription { get; }

		public IEnumerable<CompletionOperationItem> Items
		{
			get
			{
				return GetDelimiters()
					.Select(item =>
							new CompletionOperationItem(item, ImageType.Delimiter, "Delimiter", $"'{item}'", string.Empty));
			}
		}

		protected abstract IEnumerable<string> GetDelimiters();
	}

	/// <summary>
	/// Carries no completion items, only the Expression description and a flag saying whether the
	/// expression applies to all fields.
	/// </summary>
	public class AtlIntellisenseExpression : IAtlIntellisenseTokenWithDescription
	{
		public bool IsExpApplicableToAllFields { get; init; }

		public AtlIntellisenseExpression(bool isExpApplicableToAllFields = false)
		{
			IsExpApplicableToAllFields = isExpApplicableToAllFields;
		}

		public AtlTokenDescription TokenDescription => AtlTokenDescription.Expression;

		public LexerTokenKind Kind => LexerTokenKind.None;
	}

	public abstract class AtlIntellisenseIdentifierWithContext : AtlIntellisenseItemsWithContext
	{
		protected AtlIntellisenseIdentifierWithContext(AtlTokenDescription tokenDescription) : base(tokenDescription, LexerTokenKind.Identifier)
		{ }
	}

	public class AtlIntellisenseIdentifierWithQuickInfo : AtlIntellisenseQuickInfoTokenWithDescription
	{
		public AtlIntellisenseIdentifierWithQuickInfo(AtlTokenDescription tokenDescription)
		{
			TokenDescription = tokenDescription;
		}

		public override AtlTokenDescription TokenDescription { get; }

		public override LexerTokenKind Kind => LexerTokenKind.Identifier;
	}

	public class AtlIntellisenseIntegerQuickInfo : AtlIntellisenseQuickInfoTokenWithDescription
	{
		public AtlIntellisenseIntegerQuickInfo(AtlTokenDescription tokenDescription)
		{
			TokenDescription = tokenDescription;
		}

		public override AtlTokenDescription TokenDescription { get; }
		public override LexerTokenKind Kind => LexerTokenKind.Integer;
	}

	public abstract class AtlIntellisenseItemsWithContext : IAtlIntellisenseItemsTokenWithDescription
	{
		protected AtlIntellisenseItemsWithContext(AtlTokenDescription tokenDescription, LexerTokenKind kind)
		{
			TokenDescription = tokenDescription;
			Kind = kind;
		}

		/// <summary>
		/// Settable after construction; subclasses must tolerate it being null.
		/// </summary>
		public IIntellisenseListProvider Context { get; set; }

		public AtlTokenDescription TokenDescription { get; }

		public LexerTokenKind Kind { get; }

		public abstract IEnumerable<CompletionOperationItem> Items { get; }
	}

	/// <summary>
	/// Offers one item, the wrapped token's text upper-cased, under the MoveColumn description.
	/// </summary>
	public class AtlIntellisenseMoveColumn : IAtlIntellisenseItemsTokenWithDescription
	{
		private readonly IAtlIntellisenseTokenWithDescription MoveColumn;

		public AtlIntellisenseMoveColumn(IAtlIntellisenseTokenWithDescription moveColumn)
		{
			this.MoveColumn = moveColumn;
		}

		public LexerTokenKind Kind => MoveColumn.Kind;

		public AtlTokenDescription TokenDescription => AtlTokenDescription.MoveColumn;

		public IEnumerable<CompletionOperationItem> Items
		{
			get
			{
				return
				[
					new CompletionOperationItem(MoveColumn.IntellisenseText.ToUpper(), ImageType.Default)
				];
			}
		}
	}

	public class AtlIntellisenseParameterValue : AtlIntellisenseStringLiteralWithContext
	{
		public AtlIntellisenseParameterValue()
										: base(AtlTokenDescription.VariableValue)
		{
		}

		/// <summary>
		/// Each variable inserts a double-quoted "{Parameters.name}" reference, using the localized
		/// parameters word. A final Custom Value item inserts an opening and a closing double
		/// quote. A null variable name gives an empty label.
		/// </summary>
		public override IEnumerable<CompletionOperationItem> Items
		{
			get
			{
				CompletionOperationItem GetVariableItem(IMetaElement variable)
				{
                    return new CompletionOperationItem(variable.Name ?? "", ImageType.Variable, variable.ElementSystemTypeName(),
						"\"{" + $"{Localizable.FlowTemplates.Parameters.Description}.{variable.Name}" + "}\"", "");
                }

                CompletionOperationItem GetCustomValueItem()
				{
					return new CompletionOperationItem("Custom Value", ImageType.Custom, "Provide Custom Value", "\"", "\"");
				}

				if (Context == null) return Enumerable.Empty<CompletionOperationItem>();

				return Context.Variables.Elements
									.OfType<IMetaElement>()
									.Select(GetVariableItem)
									.Append(GetCustomValueItem());
			}
		}
	}

	public abstract class AtlIntellisenseQuickInfoTokenWithDescription : IAtlIntellisenseTokenWithDescription
	{
		protected AtlIntellisenseQuickInfoTokenWithDescription()
		{ }

		public abstract LexerTokenKind Kind { get; }

		/// <summary>
		/// Produces text such as "&lt;description of Identifier&gt; Expected", taken from the
		/// subclass's token kind.
		/// </summary>
		public string Heading => $"{Kind.GetDescription()} Expected";

		public abstract AtlTokenDescription TokenDescription { get; }

		/// <summary>
		/// A missing description becomes an empty string.
		/// </summary>
		public string Description => TokenDescription.GetDescription() ?? "";
	}

	public class AtlIntellisenseRecordLogType : IAtlIntellisenseItemsTokenWithDescription
	{
		public LexerTokenKind Kind => LexerTokenKind.Type;

		public AtlTokenDescription TokenDescription => AtlTokenDescription.RecordLogType;

		public IEnumerable<CompletionOperationItem> Items
		{
			get
			{
				// The iterator is lazy, so each enumeration yields one keyword item per LogType
				// value in the order Enum.GetValues returns them.
				foreach (LogType enumValue in Enum.GetValues(typeof(LogType)))
				{
					yield return new CompletionOperationItem(enumValue.GetDescription(), ImageType.Keyword, "RecordLogType", enumValue.GetDescription() ?? "", string.Empty);
				}
			}
		}
	}

	public class AtlIntellisenseReservedTokenKinds : IAtlIntellisenseItemsTokenWithDescription
	{
		/// <summary>
		/// Wraps a single reserved keyword whose upper-cased description becomes the only
		/// completion item.
		/// </summary>
		public AtlIntellisenseReservedTokenKinds(LexerTokenKind keywordTokenKind)
		{
			this.Kind = keywordTokenKind;
		}

		public AtlTokenDescription TokenDescription => AtlTokenDescription.Keyword;

		public IEnumerable<CompletionOperationItem> Items
		{
			get
			{
				return
				[
					new CompletionOperationItem(Kind.GetDescription().ToUpper(), ImageType.Keyword, "Keyword")
				];
			}
		}

		public LexerTokenKind Kind { get; }
	}
}
