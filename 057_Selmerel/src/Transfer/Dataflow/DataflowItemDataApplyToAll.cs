/*
 * Configures and runs a per-field cleanse step over every field of each dataflow record, with null
 * replacement, trimming, character removal, whitespace compaction, find/replace, case changes and
 * an optional expression. The settings class holds the options, checks them in Verify and
 * exchanges them as a JSON state object through GetState and SetState. ApplyToAllProcessor reads
 * those options at run time. It builds its regex, expression and character sets once in
 * OnInitialize. Process then cleans each value in place and runs the expression over the whole
 * record afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;
using DataType = Selmerel.Core.DataType;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Settings for the apply-to-all step; the processor reads these properties directly on every
    /// record, so changes after initialization affect only the options not compiled in
    /// OnInitialize.
    /// </summary>
    [FlowTemplateName("ApplyToAll")]
    public class DataflowItemDataApplyToAll : 
        DataflowItemDataSingleConditionBase, 
        IElementLevelPassthruSingleTransformation,
        ISupportMcpTool
    {
        /// <summary>
        /// The name of the single string element that an expression uses to read the field value
        /// currently being processed.
        /// </summary>
        private const string STR_Value = "$FieldValue";
        /// <summary>
        /// Backing flag for RunExpressionOnAllFields; the getter also reports true whenever an
        /// expression text is present.
        /// </summary>
        private bool _RunExpressionOnAllFields;
        
        /// <summary>
        /// Left at the enum default because this step carries no single data type of its own; each
        /// field keeps its own type.
        /// </summary>
        protected override DataType DataType => default;
        public override bool SupportsTreeLayout => false;
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SingleTransformation;
        public AlphaCase ModifyAlphaCase { get; set; }

        public bool ReplaceNullStringsWithBlanks { get; set; }
        public bool ReplaceNullNumericsWithZeros { get; set; }
        public bool RemoveLeadingAndTrailingWhitespaces { get; set; }
        public bool RemoveLeadingWhitespaces { get; set; }
        public bool RemoveTrailingWhitespaces { get; set; }
        public bool RemoveTabsAndLineBreaks { get; set; }
        public bool RemoveTabs { get; set; }
        public bool RemoveLineBreaks { get; set; }
        public bool RemoveDuplicateWhitespaces { get; set; }
        public bool RemoveAllWhitespaces { get; set; }
        public bool RemoveLetters { get; set; }
        public bool RemoveDigits { get; set; }
        public bool RemovePunctuationCharacters { get; set; }
        public bool RemoveSpecifiedCharacters { get; set; }
        public string? CharactersToRemove { get; set; }
        public bool RunExpressionOnAllFields
        {
            // A non-blank Expression forces this to true, so setting the flag to false has no
            // effect while an expression exists.
            get => !string.IsNullOrWhiteSpace(Expression) || _RunExpressionOnAllFields;
            set => _RunExpressionOnAllFields = value;
        }
        public SearchMode FindAndReplaceSearchMode { get; set; }
        public bool IsFindCaseSensitive { get ; set ; }
        public bool FindReplaceString { get; set; }
        public string? FindString { get; set; }
        public string? ReplaceString { get; set; }

        /// <summary>
        /// Reuses the record transformation's standard field properties, so fields here offer the
        /// same property set.
        /// </summary>
        public override FieldPropertyTypes[] SupportedFieldProperties => DataflowItemDataRecordTransformation.StandardFieldProperties;

        /// <summary>
        /// Builds a one-element string layout named $FieldValue; each field value is fed through
        /// this slot when the expression runs.
        /// </summary>
        public MetaObject CreateMeta()
        {
            var meta = new MetaObject
            {
                Name = Name
            };
            meta.AddElement(STR_Value, DataType.String);
            return meta;
        }

        /// <summary>
        /// Declares the one-field layout under this step's Name so expressions can be parsed and
        /// checked against $FieldValue before any data exists.
        /// </summary>
        public NetInterpreter CreateSingleFieldInterpreter(IFlowContext context)
        {
            var interpreter = CreateInterpreter(context);
            interpreter.Declare(Name, CreateMeta(), true);
            return interpreter;
        }

        /// <summary>
        /// Collects every configuration error instead of stopping at the first one, so all three
        /// option checks can report together.
        /// </summary>
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            var fieldInterpreter = CreateSingleFieldInterpreter(verifier);

            if (RunExpressionOnAllFields)
            {
                // Because the getter returns true for any non-blank expression, this error only
                // appears when the flag was set explicitly with no expression text.
                if (string.IsNullOrWhiteSpace(Expression))
                {
                    verifier.AddError(Name,Messages.WhenRunExpressionOptionIsSelectedAnExpressionMustBeProvided.Text);
                }
                else
                {
                    // The expression is checked against the single-field interpreter and is
                    // expected to yield a string, since results are converted back per field type
                    // later.
                    VerifyExpression(name, verifier, Expression!, DataType.String, fieldInterpreter);
                }

            }

            if (FindReplaceString)
            {
                // An empty replacement string counts as missing here, so find/replace cannot be
                // used to delete text.
                if (string.IsNullOrEmpty(FindString) || string.IsNullOrEmpty(ReplaceString))
                {
                    verifier.AddError(Name,Messages.WhenFindAndReplaceOptionIsSelectedFindAndReplaceValuesMustBeProvided.Text);
                }
            }

            if (RemoveSpecifiedCharacters && string.IsNullOrEmpty(CharactersToRemove))
            {
                verifier.AddError(name,Messages.WhenRemoveSpecifiedCharactrersOptionIsSelectedYouMustSpecifyCharactersToReplace.Text);   
            }
        }
        
        
        protected override IMetaElement AddElement(BaseLayout layout, IMetaElement template, string? prefix = null)
        {
            var addedElement = (BaseField)base.AddElement(layout, template, prefix);
    
            // Set the DataType of the field, otherwise, they are string always
            addedElement.DataType = template.DataType;

            return addedElement;
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new ApplyToAllProcessor(context, this);
        }
        
        /// <summary>
        /// Stored on the inherited Condition; when Condition is null the setter drops the value and
        /// the getter returns null.
        /// </summary>
        public string? Expression
        {
            get => Condition?.ExpressionText;
            set
            {
                if (Condition != null) Condition.ExpressionText = value;
            }
        }

        /// <summary>
        /// Produces a JSON schema from the state type, describing the shape that GetState returns
        /// and SetState accepts.
        /// </summary>
        public virtual string GetSchemaForAction()
        {
            var schemaJsonString = NJsonSchema.JsonSchema.FromType<DataCleanseActionState>().ToJson();
            return schemaJsonString;
        }

        /// <summary>
        /// Snapshot of the current options in the state shape; enums become their names and options
        /// are copied one-for-one.
        /// </summary>
        public virtual object GetState()
        {
            var state = new DataCleanseActionState()
            {
                ModifyAlphaCase = ModifyAlphaCase.ToString(),
                ReplaceNullStringsWithBlanks = ReplaceNullStringsWithBlanks,
                ReplaceNullNumericsWithZeros = ReplaceNullNumericsWithZeros,
                RemoveLeadingAndTrailingWhitespaces = RemoveLeadingAndTrailingWhitespaces,
                RemoveLeadingWhitespaces = RemoveLeadingWhitespaces,
                RemoveTrailingWhitespaces = RemoveTrailingWhitespaces,
                RemoveTabsAndLineBreaks = RemoveTabsAndLineBreaks,
                RemoveTabs = RemoveTabs,
                RemoveLineBreaks = RemoveLineBreaks,
                RemoveDuplicateWhitespaces = RemoveDuplicateWhitespaces,
                RemoveAllWhitespaces = RemoveAllWhitespaces,
                RemoveLetters = RemoveLetters,
                RemoveDigits = RemoveDigits,
                RemovePunctuationCharacters = RemovePunctuationCharacters,
                RemoveSpecifiedCharacters = RemoveSpecifiedCharacters,
                CharactersToRemove = string.IsNullOrWhiteSpace(CharactersToRemove) 
                    ? null 
                    : CharactersToRemove.Select(c => c.ToString()).ToList(),
                RunExpressionOnAllFields = RunExpressionOnAllFields,
                Expression = Expression,
                FindReplaceString = FindReplaceString,
                FindString = FindString,
                ReplaceString = ReplaceString,
                FindAndReplaceSearchMode = FindAndReplaceSearchMode.ToString(),
                IsFindCaseSensitive = IsFindCaseSensitive
            };
            return state;
        }

        /// <summary>
        /// Applies a JSON state to this step and returns a success or failure response instead of
        /// throwing; every exception is caught below.
        /// </summary>
        public virtual McpSetStateResponse SetState(string state)
        {
            try
            {
                // Unknown JSON members are ignored, so extra keys in the incoming state do not
                // fail deserialization.
                var settings = new Newtonsoft.Json.JsonSerializerSettings
                {
                    MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore
                };

                DataCleanseActionState? actionState = null;
                
                if (!string.IsNullOrWhiteSpace(state))
                {
                    actionState = Newtonsoft.Json.JsonConvert.DeserializeObject<DataCleanseActionState>(state, settings);
                }

                // Blank input and JSON that yields no object both end here as a schema failure.
                if (actionState == null)
                {
                    return McpSetStateResponse.CreateFailure(
                        new { 
                            error = "ValidationError",
                            message = "SetState failed: Invalid or empty state provided.",
                            details = "The state JSON could not be deserialized."
                        },
                        McpStateErrorType.Schema
                    );
                }

                // Enum names match case-insensitively; an unrecognized name keeps the current case
                // setting.
                if (Enum.TryParse<AlphaCase>(actionState.ModifyAlphaCase, ignoreCase: true, out var alphaCase))
                {
                    ModifyAlphaCase = alphaCase;
                }

                // The boolean options are always overwritten from the state, unlike the text
                // options handled below.
                ReplaceNullStringsWithBlanks = actionState.ReplaceNullStringsWithBlanks;
                ReplaceNullNumericsWithZeros = actionState.ReplaceNullNumericsWithZeros;
                RemoveLeadingAndTrailingWhitespaces = actionState.RemoveLeadingAndTrailingWhitespaces;
                RemoveLeadingWhitespaces = actionState.RemoveLeadingWhitespaces;
                RemoveTrailingWhitespaces = actionState.RemoveTrailingWhitespaces;
                RemoveTabsAndLineBreaks = actionState.RemoveTabsAndLineBreaks;
                RemoveTabs = actionState.RemoveTabs;
                RemoveLineBreaks = actionState.RemoveLineBreaks;
                RemoveDuplicateWhitespaces = actionState.RemoveDuplicateWhitespaces;
                RemoveAllWhitespaces = actionState.RemoveAllWhitespaces;
                RemoveLetters = actionState.RemoveLetters;
                RemoveDigits = actionState.RemoveDigits;
                RemovePunctuationCharacters = actionState.RemovePunctuationCharacters;
                RemoveSpecifiedCharacters = actionState.RemoveSpecifiedCharacters;

                // An empty or missing list keeps the existing characters, so a partial state does
                // not clear them.
                if (actionState.CharactersToRemove != null && actionState.CharactersToRemove.Count > 0)
                {
                    CharactersToRemove = string.Join("", actionState.CharactersToRemove);
                }

                RunExpressionOnAllFields = actionState.RunExpressionOnAllFields;
                // Expression, FindString and ReplaceString are only replaced when non-blank, so
                // earlier values persist if the state omits them.
                if (!string.IsNullOrWhiteSpace(actionState.Expression))
                {
                    Expression = actionState.Expression;
                }

                FindReplaceString = actionState.FindReplaceString;
                if (!string.IsNullOrWhiteSpace(actionState.FindString))
                {
                    FindString = actionState.FindString;
                }
                if (!string.IsNullOrWhiteSpace(actionState.ReplaceString))
                {
                    ReplaceString = actionState.ReplaceString;
                }

                if (Enum.TryParse<SearchMode>(actionState.FindAndReplaceSearchMode, ignoreCase: true, out var searchMode))
                {
                    FindAndReplaceSearchMode = searchMode;
                }

                IsFindCaseSensitive = actionState.IsFindCaseSensitive;

                // Validation runs after every property has been assigned, so a failure returned
                // here still leaves the new values applied to this step.
                if (RunExpressionOnAllFields && string.IsNullOrWhiteSpace(Expression))
                {
                    return McpSetStateResponse.CreateFailure(
                        new { 
                            error = "ValidationError",
                            message = "When RunExpressionOnAllFields is true, Expression must be provided.",
                            details = "Please provide a valid expression using $FieldValue to reference the field value."
                        },
                        McpStateErrorType.Properties
                    );
                }

                if (FindReplaceString)
                {
                    // This check rejects whitespace-only values, which is stricter than Verify,
                    // which accepts them as long as they are non-empty.
                    if (string.IsNullOrWhiteSpace(FindString) || string.IsNullOrWhiteSpace(ReplaceString))
                    {
                        return McpSetStateResponse.CreateFailure(
                            new { 
                                error = "ValidationError",
                                message = "When FindReplaceString is true, both FindString and ReplaceString must be provided.",
                                details = "Please provide values for both FindString and ReplaceString."
                            },
                            McpStateErrorType.Properties
                        );
                    }
                }

                if (RemoveSpecifiedCharacters && string.IsNullOrWhiteSpace(CharactersToRemove))
                {
                    return McpSetStateResponse.CreateFailure(
                        new { 
                            error = "ValidationError",
                            message = "When RemoveSpecifiedCharacters is true, CharactersToRemove must be provided.",
                            details = "Please provide a list of characters to remove. Example: [\"a\", \"b\", \"\\n\", \"!\"] - each item should be a single character."
                        },
                        McpStateErrorType.Properties
                    );
                }

                // The reported summary groups flags: removeLeadingAndTrailing is true if either
                // the trim flag or RemoveAllWhitespaces is set, and removeTabsAndLineBreaks if any
                // of the three tab or line-break flags is set.
                return McpSetStateResponse.CreateSuccess(new
                {
                    message = "Data Cleanse transformation configured successfully",
                    appliedSettings = new
                    {
                        alphaCase = ModifyAlphaCase.ToString(),
                        nullHandling = new
                        {
                            replaceNullStringsWithBlanks = ReplaceNullStringsWithBlanks,
                            replaceNullNumericsWithZeros = ReplaceNullNumericsWithZeros
                        },
                        whitespaceRemoval = new
                        {
                            removeLeadingAndTrailing = RemoveLeadingAndTrailingWhitespaces || RemoveAllWhitespaces,
                            removeTabsAndLineBreaks = RemoveTabsAndLineBreaks || RemoveTabs || RemoveLineBreaks,
                            removeLetters = RemoveLetters,
                            removeDigits = RemoveDigits,
                            removePunctuationCharacters = RemovePunctuationCharacters
                        },
                        transformations = new
                        {
                            runExpressionOnAllFields = RunExpressionOnAllFields,
                            findReplaceString = FindReplaceString
                        }
                    }
                });
            }
            catch (Newtonsoft.Json.JsonException ex)
            {
                // JSON errors are reported with a distinct error name but use the same schema
                // error type as other failures.
                return McpSetStateResponse.CreateFailure(
                    new { 
                        error = "DeserializationError",
                        message = $"Failed to deserialize state: {ex.Message}", 
                        details = ex.ToString()
                    },
                    McpStateErrorType.Schema
                );
            }
            catch (Exception ex)
            {
                return McpSetStateResponse.CreateFailure(
                    new { 
                        error = "SetStateError",
                        message = $"SetState failed: {ex.Message}", 
                        details = ex.ToString()
                    },
                    McpStateErrorType.Schema
                );
            }
        }
    }

    /// <summary>
    /// Runs the cleanse on each record: base processing first, then per-field cleaning, then the
    /// optional expression, using state built once in OnInitialize.
    /// </summary>
    internal class ApplyToAllProcessor : ExpressionListProcessor
    {
        /// <summary>
        /// These are verbatim strings, so each holds a backslash escape as typed (for example
        /// backslash plus t), not the control character itself.
        /// </summary>
        private const string TabCharacter = @"\t";
        private const string CrlfCharacter = @"\r\n";
        private const string CrCharacter = @"\r";
        private const string LfCharatcer = @"\n";
        private const string NullCharacter = @"\0";
        private const string HexTextCharacter = @"\x";
        
        private DataflowItemDataApplyToAll ApplyToAll { get;  }
        /// <summary>
        /// Created once in the constructor; RunExpression uses it as the cache key for the reusable
        /// one-field record.
        /// </summary>
        private readonly MetaObject ExpressionMeta;

        /// <summary>
        /// The set of characters to remove with escapes already turned into real characters; it
        /// stays null when no characters were configured.
        /// </summary>
        private char[]? CharactersToRemove;
        private ExpressionTransformation? Expression;
        private Regex? Regex;
        /// <summary>
        /// The search text prepared for Normal or Extended mode; Regex mode uses the compiled Regex
        /// instead.
        /// </summary>
        private string? StringToFind;


        /// <summary>
        /// Context is assigned again here because the expression and interpreter helpers read it
        /// directly.
        /// </summary>
        public ApplyToAllProcessor(DataflowRuntimeContext context, DataflowItemDataApplyToAll applyToAll) : base(context, applyToAll)
        {
            Context = context;
            ApplyToAll = applyToAll;
            ExpressionMeta = applyToAll.CreateMeta();
        }


        /// <summary>
        /// Field cleaning runs before the expression, so the expression sees values that are
        /// already trimmed, replaced and case-changed.
        /// </summary>
        public override object? Process(RecordObject mapped)
        {
            var processed = Processor.Process(mapped);
            for (int i = 0; i < processed.Meta.Elements.Count; i++)
            {
                var element = processed.Meta.Elements[i];
                // Values are written back by index into the same record, so each element's
                // position is its identity throughout.
                processed.SetValue(i, ProcessElement(element, processed.GetValue(i)));
            }
            
            RunExpression(processed);

            // Messages are copied only when base processing produced a new record, which avoids
            // duplicating them on the same instance.
            if (processed != mapped)
            {
                processed.Messages.AddRange(mapped.Messages);
            }

            return processed;
        }

        private void RunRegex(RecordObject processed)
        {
            if (Regex == null)
            {
                return;
            }

            for (int i = 0; i < processed.Meta.Elements.Count; i++)
            {
                var element = processed.Meta.Elements[i];

                if (element.DataType != DataType.String)
                {
                   continue;
                }

                var value = processed.GetValue(i)?.ToString();

                if (value != null)
                {
                    value = Regex.Replace(ApplyToAll.FindString!, ApplyToAll.ReplaceString!);
                    processed.SetValue(i, value);
                }
            }
        }

        /// <summary>
        /// Feeds each field value through $FieldValue, runs the expression and stores the result in
        /// that field converted back to its type.
        /// </summary>
        private void RunExpression(RecordObject output)
        {
            if (!ApplyToAll.RunExpressionOnAllFields || string.IsNullOrWhiteSpace(ApplyToAll.Expression))
            {
                return;
            }

            // One record is taken from the context cache and reused for every field, so slot 0 is
            // simply overwritten on each pass.
            var dataRecord = Context.GetFromCacheOrCreate(ExpressionMeta);
            var interpreter = ApplyToAll.CreateRuntimeInterpreter(Context, dataRecord);

            // Iterates the step's outbound layout but reads and writes output by the same index,
            // so both must list fields in the same order.
            for (int i = 0; i < ApplyToAll.OutboundMeta.Elements.Count; i++)
            {
                var element = ApplyToAll.OutboundMeta.Elements[i];
                var value = output.GetValue(i);

                // Every value is passed to the expression as text regardless of its field type,
                // which matches the string element in CreateMeta.
                value = value?.ToString();
                dataRecord.SetValue(0, value);
                var transformed = Expression!.Run(interpreter);
                transformed = transformed?.ToString();
                var convertedValue = ConvertResultToOriginalType(transformed, element);
                output.SetValue(i, convertedValue);
            }
        }

        /// <summary>
        /// Parses the expression's text result back into the field's type, e.g. "42" gives 42 for
        /// an Integer field, while "abc" gives null.
        /// </summary>
        private object? ConvertResultToOriginalType(object? result, IMetaElement element)
        {
            if (result == null)
                return null;

            var stringResult = result.ToString();
            // Blank results become null for non-string fields but stay as-is for string fields, so
            // an expression can blank a text field.
            if (string.IsNullOrWhiteSpace(stringResult) && element.DataType != DataType.String)
                return null;

            try
            {
                // Each parse uses TryParse, so bad text yields null rather than an exception; the
                // catch only returns the raw text if something else throws.
                return element.DataType switch
                {
                    DataType.Date => 
                        DateTime.TryParse(stringResult, out var dt) ? dt : null,
                    
                    DataType.Integer => 
                        int.TryParse(stringResult, out var i) ? i : null,
                    
                    DataType.Real => 
                        double.TryParse(stringResult, out var d) ? d : null,
                    
                    DataType.Decimal => 
                        decimal.TryParse(stringResult, out var dec) ? dec : null,
                    
                    DataType.Boolean => 
                        bool.TryParse(stringResult, out var b) ? b
                            : stringResult!.ToLower() is "1" or "yes" or "y" ? true
                            : stringResult!.ToLower() is "0" or "no" or "n" ? false
                            : (bool?)null,
                    
                    DataType.String => stringResult,
                    
                    _ => stringResult
                };
            }
            catch
            {
                return stringResult;
            }
        }

        /// <summary>
        /// Builds the expression, regex, removal set and search text only on the first
        /// initialization; later calls just run the base logic.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            if (EverInitialized)
            {
                return;
            }

            InitializeExpression();
            InitializeRegEx();
            CharactersToRemove = ResolveControlCharacters(ApplyToAll.CharactersToRemove);

            // Extended mode turns typed escapes into real characters, e.g. a FindString of
            // backslash, t becomes a single tab; Normal mode keeps the text as typed.
            if (ApplyToAll.FindAndReplaceSearchMode == SearchMode.Extended)
            {
                StringToFind = new string(ResolveControlCharacters(ApplyToAll.FindString!));
            }
            else if (ApplyToAll.FindAndReplaceSearchMode == SearchMode.Normal)
            {
                StringToFind = ApplyToAll.FindString;
            }
        }

        /// <summary>
        /// Turns backslash escapes into characters, e.g. a, backslash, t, b becomes a, tab, b;
        /// unknown escapes keep the letter alone and a trailing lone backslash is dropped.
        /// </summary>
        private static char[]? ResolveControlCharacters(string? str)
        {
            static char GetBackslashChar(char f)
            {
                return f switch
                {
                    'n' => '\n',
                    't' => '\t',
                    'r' => '\r',
                    '\\' => '\\',
                    'b' => '\b',
                    'f' => '\f',
                    _ => f
                };
            }

            // Blank input returns null rather than an empty array, which tells callers that no
            // characters are configured.
            if (string.IsNullOrWhiteSpace(str))
            {
                return null;
            }

            var charList = new List<char>();
            bool isBackslash = false;

            foreach (var c in str)
            {
                if (isBackslash)
                {
                    isBackslash = false;
                    charList.Add(GetBackslashChar(c));
                }
                else if (c == '\\')
                {
                    isBackslash = true;
                    continue;
                }
                else
                {
                    charList.Add(c);
                }
            }

            return charList.ToArray();
        }

        private void InitializeRegEx()
        {
            // A regex is compiled only in Regex mode with a non-empty pattern; otherwise the Regex
            // field stays null.
            if (ApplyToAll.FindAndReplaceSearchMode != SearchMode.Regex || string.IsNullOrEmpty(ApplyToAll.FindString))
            {
                return;
            }

            Regex = new Regex(ApplyToAll.FindString);
        }

        /// <summary>
        /// The expression is parsed once against the single-field interpreter and reused for every
        /// record; nothing is built when the option is off or the text is blank.
        /// </summary>
        private void InitializeExpression()
        {
            if (!ApplyToAll.RunExpressionOnAllFields || string.IsNullOrWhiteSpace(ApplyToAll.Expression))
            {
                return;
            }

            var interpreter = ApplyToAll.CreateSingleFieldInterpreter(Context);
            Expression = new ExpressionTransformation(ApplyToAll.Expression, ApplyToAll.Expression, Context);
            Expression.Initialize(interpreter);
        }

        /// <summary>
        /// Cleans one value: null values may be replaced by a zero or blank, and only string values
        /// go through the text steps below.
        /// </summary>
        private object? ProcessElement(
            IMetaElement element, object? value)
        {
            object? newValue = value;
            var app = ApplyToAll;
           
            // Null values skip all text steps and are returned as-is unless a matching
            // replace-null option and data type apply.
            if (value == null)
            {
                if (app.ReplaceNullNumericsWithZeros && element.DataType.IsNumeric())
                {
                    // For numeric types, set to 0
                    newValue = element.Type.GetInitValue(true);
                }
                else if (app.ReplaceNullStringsWithBlanks && element.DataType == DataType.String)
                {
                    // For string types, set to empty string
                    newValue = string.Empty;
                }
                
                return newValue;
            }
            
            // Only apply alpha case modifications to string elements
            if (element.DataType == DataType.String)
            {
                // The order matters: removal first, then compaction, then find/replace, then case,
                // so replacement text is also re-cased, e.g. replacing "a" with "b" under Upper
                // gives "B".
                var val = ProcessRemove(newValue.ToString()!);

                if (app.RemoveDuplicateWhitespaces)
                {
                    val = val.Compact()!;
                }

                val = PerformFindReplace(val);
                val = ModifyCase(app.ModifyAlphaCase, val);
                newValue = val;
            }


            return newValue;
        }

        /// <summary>
        /// Replaces text according to the search mode; it relies on StringToFind and Regex prepared
        /// in OnInitialize for the mode in use.
        /// </summary>
        private string PerformFindReplace(string str)
        {
            if (!ApplyToAll.FindReplaceString)
            {
                return str;
            }

            switch (ApplyToAll.FindAndReplaceSearchMode)
            {
                case SearchMode.Normal:
                    // A find text that is exactly one of the typed escapes, or a case-sensitive
                    // search, uses plain literal replacement; otherwise an escaped regex gives a
                    // case-insensitive match.
                    if (IsExtendedSearchText(StringToFind!) || ApplyToAll.IsFindCaseSensitive)
                    {
                        return str.Replace(StringToFind!, ApplyToAll.ReplaceString!);
                    }

                    return Regex.Replace(str, Regex.Escape(StringToFind!), ApplyToAll.ReplaceString!, RegexOptions.IgnoreCase);
                case SearchMode.Extended:
                    // In extended mode StringToFind already holds real control characters, so a
                    // typed "\t" matches an actual tab.
                    return Regex.Replace(str, Regex.Escape(StringToFind!), ApplyToAll.ReplaceString!,
                        ApplyToAll.IsFindCaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
                case SearchMode.Regex:
                    // Regex mode uses the pattern as compiled, with no options, and lets
                    // ReplaceString use the regex's own substitution syntax.
                    return Regex!.Replace(str, ApplyToAll.ReplaceString!);
            }

            return str;
        }

        /// <summary>
        /// True only when the whole text equals one of the typed escape strings, not when it merely
        /// contains one.
        /// </summary>
        private static bool IsExtendedSearchText(string text)
        {
            return text == TabCharacter ||
                   text == LfCharatcer ||
                   text == CrCharacter ||
                   text == CrlfCharacter ||
                   text == NullCharacter ||
                   text == HexTextCharacter;
        }

        /// <summary>
        /// Title case is delegated to the Proper helper; unknown or default case values leave the
        /// text unchanged.
        /// </summary>
        private static string ModifyCase(AlphaCase alphaCase, string str)
        {
            return alphaCase switch
            {
                AlphaCase.Upper => str.ToUpper(),
                AlphaCase.Lower => str.ToLower(),
                AlphaCase.Title => str.Proper()!,
                _ => str
            };
        }

        /// <summary>
        /// Trims first, then drops every character that any enabled removal option matches; e.g. "
        /// A1 tab b! " with trim, digit and tab removal gives "Ab!".
        /// </summary>
        private string? ProcessRemove(string str)
        {
            var app = ApplyToAll;
            
            if (app.RemoveLeadingAndTrailingWhitespaces)
            {
                str = str.Trim();
            }

            if (app.RemoveLeadingWhitespaces)
            {
                str = str.TrimStart();
            }

            if (app.RemoveTrailingWhitespaces)
            {
                str = str.TrimEnd();
            }

            return new string(
                str.Where(c => !Condition(c)).ToArray());
            
            // Options are checked in sequence and any single match removes the character, so
            // overlapping flags such as RemoveTabs and RemoveTabsAndLineBreaks combine safely.
            bool Condition(char c)
            {
                if (app.RemoveAllWhitespaces && char.IsWhiteSpace(c))
                {
                    return true;
                }

                if (app.RemoveTabsAndLineBreaks && (c == '\t' || c == '\n' || c == '\r'))
                {
                    return true;
                }

                if (app.RemoveTabs && c == '\t')
                {
                    return true;
                }

                if (app.RemoveLineBreaks && (c == '\n' || c == '\r'))
                {
                    return true;
                }

                if (app.RemoveLetters && char.IsLetter(c))
                {
                    return true;
                }

                if (app.RemoveDigits && char.IsDigit(c))
                {
                    return true;
                }

                if (app.RemovePunctuationCharacters && char.IsPunctuation(c))
                {
                    return true;
                }

                // Uses the resolved removal set, so an escape typed as backslash, n removes real
                // line feeds.
                if (app.RemoveSpecifiedCharacters && CharactersToRemove != null && CharactersToRemove.Contains(c))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Closes this processor before handing termination on to the base class.
        /// </summary>
        protected override void OnTerminate()
        {
            Close();
            base.OnTerminate();
        }

    }
}
