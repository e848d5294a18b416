/*
 * Builds reflection definitions for one parsed Python compilation unit. Load checks its arguments
 * and calls LoadModule, which walks the top-level statements in order: classes go to
 * LoadTypeDefinition, functions go to LoadFunctionDefinition, and every other statement goes to
 * DiscoverMembers. LoadTypeDefinition collects class-level fields, nested classes and methods
 * (through LoadMethod). Both function loaders read parameters through CreateParameter and walk
 * their bodies with DiscoverMembers, which finds assignments, imports, returns and __all__ edits,
 * the last handled by AddDunderAllNames. All of these share three loader-wide dictionaries, and
 * Load returns two of them with the module; they are never reset, so they keep growing across
 * calls on the same instance.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python.Ast;
using QuaneniaSoftware.Text.Languages.Python.Ast.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Internal;

[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
internal class PythonModuleLoader
{
    /// <summary>
    /// Base-class expressions for each loaded class. A class gets an entry only when it lists at
    /// least one non-null base. This map is returned as the second item of Load's tuple.
    /// </summary>
    IDictionary<TypeDefinition, IList<Expression>>       _bases;
    /// <summary>
    /// Cache keyed by the AST node a definition came from: a class, function or parameter
    /// declaration, or an assigned name. LoadTypeDefinition, LoadFunctionDefinition, LoadMethod,
    /// CreateParameter and DiscoverMembers check it first, so loading the same node again returns
    /// the same definition object.
    /// </summary>
    IDictionary<IAstNode, IReflectionDefinition>         _reflectionDefinitions;
    /// <summary>
    /// Expression that gives each definition its value or type. This is an assignment's right side,
    /// a parameter's annotation or default, or a function's return annotation; without an
    /// annotation it is the last return expression seen in the function's body. Returned as the
    /// third item of Load's tuple.
    /// </summary>
    IDictionary<IReflectionDefinition, Expression>       _valueExpressions;

    /// <summary>
    /// All three maps start empty and nothing else is set up, so one instance accumulates entries
    /// from every call made on it.
    /// </summary>
    public PythonModuleLoader()
    {
        _bases                 = new Dictionary<TypeDefinition, IList<Expression>>();
        _reflectionDefinitions = new Dictionary<IAstNode, IReflectionDefinition>();
        _valueExpressions      = new Dictionary<IReflectionDefinition, Expression>();
    }

    /// <summary>
    /// Records the names an __all__ expression contributes to namesInfo. It recurses through lists,
    /// tuples, parentheses, + operands and calls to two specific functions. String literals become
    /// export names with their quotes removed. A reference like m.__all__, whose target matches an
    /// earlier import, adds that import's module text to the import names instead. clear is true
    /// only for a plain assignment, so __all__ = ['a'] replaces earlier names while __all__ +=
    /// ['b'] keeps them; recursive calls always pass false.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    void AddDunderAllNames(ExportState namesInfo, Expression expression, bool clear, List<IImportDefinition> imports)
    {
        #region Preconditions

        // DiscoverMembers passes a null namesInfo inside function and method bodies, so __all__
        // handling ends here for them.
        if (namesInfo == null) return;

        #endregion

        // The state is marked explicit even when the expression yields no names. For __all__ = [],
        // LoadModule therefore still publishes the (empty) name lists.
        namesInfo.SetExplicit(true);
        if (clear)
        {
            // Import names are cleared too, so a reassignment also forgets modules whose __all__
            // was merged in earlier.
            namesInfo.GetImportNames().Clear();
            namesInfo.GetExportNames().Clear();
        }

        if (expression != null)
        {
            // Expression kinds without a case here, such as a bare variable name, add nothing.
            switch (expression.Id)
            {
                case NodeId.InvocationExpression:
                    var __invocationExpression = expression as InvocationExpression;
                    // Only calls through a bare name qualify; obj.method(...) has an
                    // attribute-reference target and is skipped.
                    if (__invocationExpression != null && __invocationExpression.HasArguments &&
                        __invocationExpression.TargetExpression != null &&
                        __invocationExpression.TargetExpression.Id == NodeId.SimpleName)
                    {
                        var __functionName = __invocationExpression.TargetExpression as SimpleName;
                        if (__functionName != null)
                        {
                            var functionName = __functionName.Text;
                            // When the called name equals either of two names read through
                            // CryptoHelper, each non-null argument is read as a further __all__
                            // source; any other call contributes nothing.
                            if (functionName == CryptoHelper.DecodeResourceString(6994) ||
                                functionName == CryptoHelper.DecodeResourceString(40002))
                            {
                                foreach (var __argument in __invocationExpression.Arguments)
                                {
                                    if (__argument != null)
                                        AddDunderAllNames(namesInfo, __argument.Expression, false, imports);
                                }
                            }
                        }
                    }

                    break;

                // List, tuple and parenthesized forms all recurse with clear set to false, so
                // ['a', ('b', 'c')] yields a, b and c in that order.
                case NodeId.ListExpression:
                    var __listExpression = expression as ListExpression;
                    if (__listExpression != null)
                    {
                        foreach (var __item in __listExpression.Items)
                            AddDunderAllNames(namesInfo, __item, false, imports);
                    }

                    break;

                case NodeId.ParenthesizedExpression:
                    var __parenthesizedExpression = expression as ParenthesizedExpression;
                    if (__parenthesizedExpression != null)
                        AddDunderAllNames(namesInfo, __parenthesizedExpression.ChildExpression, false, imports);
                    break;

                case NodeId.LiteralExpression:
                    var __literalExpression = expression as LiteralExpression;
                    if (__literalExpression != null)
                    {
                        switch (__literalExpression.Kind)
                        {
                            // Every string literal kind is accepted; numbers and other literals
                            // fall through without adding a name.
                            case LiteralExpressionKind.AnsiStringLiteral:
                            case LiteralExpressionKind.UnicodeStringLiteral:
                            case LiteralExpressionKind.ByteStringLiteral:
                            case LiteralExpressionKind.FormattedStringLiteral:
                                // The stripping below works on StringValue as it arrives, quotes
                                // included. For example, 'foo' becomes foo, and a triple-quoted
                                // bar becomes bar.
                                var name = __literalExpression.StringValue;
                                if (!string.IsNullOrEmpty(name))
                                {
                                    // Remove one leading prefix
                                    if (name.StartsWith("r", StringComparison.OrdinalIgnoreCase))
                                        name = name.Substring(1);

                                    // Triple quotes are tested before single ones, so a leading
                                    // """ is not taken as a one-character quote. A closing quote
                                    // is removed only if present, so an unterminated 'abc yields
                                    // abc.
                                    if (name.StartsWith("\"\"\"", StringComparison.OrdinalIgnoreCase))
                                    {
                                        name = name.Substring(3);
                                        if (name.EndsWith("\"\"\"", StringComparison.OrdinalIgnoreCase))
                                            name = name.Substring(0, name.Length - 3);
                                    }
                                    else if (name.StartsWith("'''", StringComparison.OrdinalIgnoreCase))
                                    {
                                        name = name.Substring(3);
                                        if (name.EndsWith("'''", StringComparison.OrdinalIgnoreCase))
                                            name = name.Substring(0, name.Length - 3);
                                    }
                                    else if (name.StartsWith("\"", StringComparison.OrdinalIgnoreCase))
                                    {
                                        name = name.Substring(1);
                                        if (name.EndsWith("\"", StringComparison.OrdinalIgnoreCase))
                                            name = name.Substring(0, name.Length - 1);
                                    }
                                    else if (name.StartsWith("'", StringComparison.OrdinalIgnoreCase))
                                    {
                                        name = name.Substring(1);
                                        if (name.EndsWith("'", StringComparison.OrdinalIgnoreCase))
                                            name = name.Substring(0, name.Length - 1);
                                    }

                                    // Duplicates are not filtered, so a name listed twice is
                                    // stored twice.
                                    namesInfo.GetExportNames().Add(name);
                                }

                                break;
                        }
                    }

                    break;

                case NodeId.TupleExpression:
                    var __tupleExpression = expression as TupleExpression;
                    if (__tupleExpression != null)
                    {
                        foreach (var __item in __tupleExpression.Items)
                            AddDunderAllNames(namesInfo, __item, false, imports);
                    }

                    break;

                case NodeId.AttributeReferenceExpression:
                    var __attributeReferenceExpression = expression as AttributeReferenceExpression;
                    // Matches only Name.__all__ where Name is a bare identifier; pkg.mod.__all__
                    // has an attribute target and is skipped.
                    if (__attributeReferenceExpression != null && __attributeReferenceExpression.TargetExpression != null &&
                        __attributeReferenceExpression.TargetExpression.Id == NodeId.SimpleName &&
                        __attributeReferenceExpression.Name != null &&
                        __attributeReferenceExpression.Name.Id == NodeId.SimpleName &&
                        __attributeReferenceExpression.Name.Text == "__all__")
                    {
                        var __targetExpression = __attributeReferenceExpression.TargetExpression as SimpleName;
                        if (__targetExpression == null) return;
                        var targetName = __targetExpression?.Text;
                        if (string.IsNullOrEmpty(targetName)) return;

                        // Look for referenced import
                        foreach (var __import in imports)
                        {
                            // Imports are collected as statements are walked, so only imports
                            // placed before this __all__ statement can match. The first match adds
                            // its name and ends the call.
                            if (__import == null ||
                                __import.Source == null) continue;

                            // An aliased import is matched by its alias, but its full module text
                            // is what gets stored: after import pkg.mod as m, the reference
                            // m.__all__ adds pkg.mod.
                            var name = __import.Source.Alias ?? __import.Source.Text;
                            if (name == targetName)
                            {
                                namesInfo.GetImportNames().Add(__import.Source.Text);
                                return;
                            }
                        }
                    }

                    break;

                case NodeId.BinaryOperatorExpression:
                    var __binaryOperatorExpression = expression as BinaryOperatorExpression;
                    // Only + is followed, with both sides read with clear false. For example,
                    // __all__ = m.__all__ + ['x'] merges the import's names and adds x; any other
                    // operator contributes nothing.
                    if (__binaryOperatorExpression != null &&
                        __binaryOperatorExpression.Operator == OperatorKind.Addition)
                    {
                        AddDunderAllNames(namesInfo, __binaryOperatorExpression.LeftExpression, false, imports);
                        AddDunderAllNames(namesInfo, __binaryOperatorExpression.RightExpression, false, imports);
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Examines one statement and recurses into the bodies of block, if, for, while, try and with
    /// statements, writing into the caller's collections. The context arguments decide what is
    /// read. At module level, imports and namesInfo are set and selfParameterName is null. In
    /// functions, imports and namesInfo are null. In methods, selfParameterName holds the first
    /// parameter's name. Class and function declarations met inside these bodies are not entered.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    void DiscoverMembers(IModuleReference moduleReference, List<IImportDefinition> imports, Dictionary<string, IReflectionDefinition> memberInfos, ExportState namesInfo, IFunctionDefinition functionDefinition, ITypeDefinition typeDefinition, string selfParameterName, IAstNode statement)
    {
        #region Preconditions

        // Absent else, finally or loop bodies reach here as null from the recursive calls and end
        // the walk.
        if (statement == null) return;

        #endregion

        switch (statement.Id)
        {
            case NodeId.AssignmentStatement:
                var AssignmentStatement = statement as AssignmentStatement;
                if (AssignmentStatement != null &&
                    AssignmentStatement.LeftExpression != null)
                {
                    var leftExpressions = new List<Expression>();
                    // For a, b = 1, 2 each target becomes its own entry, and both later share the
                    // whole right side 1, 2 as their value expression.
                    if (AssignmentStatement.LeftExpression.Id == NodeId.TupleExpression)
                    {
                        var tupleExpression = AssignmentStatement.LeftExpression as TupleExpression;
                        if (tupleExpression != null && tupleExpression.HasItems)
                            foreach (var item in tupleExpression.Items)
                                if (item != null)
                                    leftExpressions.Add(item);
                    }
                    else
                        leftExpressions.Add(AssignmentStatement.LeftExpression);

                    foreach (var leftExpression in leftExpressions)
                    {
                        string name = null;

                        // In a method, only self.attr targets are examined; plain name assignments
                        // and __all__ edits there are ignored.
                        if (selfParameterName != null)
                        {
                            // Look for self.* assignments
                            if (leftExpression.Id == NodeId.AttributeReferenceExpression)
                            {
                                var __AttributeReferenceExpression = leftExpression as AttributeReferenceExpression;
                                if (__AttributeReferenceExpression != null &&
                                    __AttributeReferenceExpression.TargetExpression != null &&
                                    __AttributeReferenceExpression.TargetExpression.Id == NodeId.SimpleName)
                                {
                                    var __targetName = __AttributeReferenceExpression.TargetExpression as SimpleName;
                                    if (__targetName != null && __targetName.Text == selfParameterName &&
                                        __AttributeReferenceExpression.Name != null &&
                                        __AttributeReferenceExpression.Name.Id == NodeId.SimpleName)
                                    {
                                        var __simpleName = __AttributeReferenceExpression.Name;
                                        if (__simpleName != null)
                                        {
                                            name = __simpleName.Text.Trim();
                                            // The ContainsKey test keeps the first definition of a
                                            // name. Methods share their class's map, so a
                                            // class-level x = 1 placed before __init__ wins over
                                            // self.x = 2 inside it. A later self.x in another
                                            // method adds nothing.
                                            if (!string.IsNullOrEmpty(name) &&
                                                !memberInfos.ContainsKey(name) &&
                                                AssignmentStatement.RightExpression != null)
                                            {
                                                // The lookup is by the attribute's name node, so
                                                // walking the same method again reuses this field
                                                // object and leaves its value expression as first
                                                // recorded.
                                                if (!_reflectionDefinitions.TryGetValue(__simpleName, out var info))
                                                {
                                                    // OwnerType is the class whose method is being read.
                                                    // IsStaticFlag is left unset, unlike fields assigned
                                                    // directly in the class body.
                                                    info = new ReflectedFieldDefinition { NameValue = name, ModuleReference = moduleReference, OwnerType = typeDefinition };
                                                    _reflectionDefinitions[__simpleName] = info;
                                                    _valueExpressions[info] = AssignmentStatement.RightExpression;
                                                }

                                                memberInfos[name] = info;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Look for name = .* assignments
                            if (leftExpression.Id == NodeId.SimpleName)
                            {
                                var simpleName = leftExpression as SimpleName;
                                if (simpleName != null)
                                {
                                    name = simpleName.Text.Trim();
                                    if (!string.IsNullOrEmpty(name) &&
                                        !memberInfos.ContainsKey(name) &&
                                        AssignmentStatement.RightExpression != null)
                                    {
                                        if (!_reflectionDefinitions.TryGetValue(simpleName, out var variable))
                                        {
                                            // Module-level and function-local names become
                                            // PythonVariableDefinition objects. The range stored
                                            // is that of the right-hand expression, not of the
                                            // name.
                                            var variableDefinition = new PythonVariableDefinition();
                                            variableDefinition.variableName    = name;
                                            variableDefinition.declaringModule = moduleReference;
                                            var rightExpression = AssignmentStatement.RightExpression;
                                            // Both offsets are nullable; when either is null no
                                            // range is set.
                                            if (rightExpression.StartOffset != null && rightExpression.EndOffset != null)
                                                variableDefinition.typeExpressionRange = new TextRange((int)rightExpression.StartOffset, (int)rightExpression.EndOffset);
                                            variable = variableDefinition;
                                            _reflectionDefinitions[simpleName] = variable;
                                            _valueExpressions[variable] = AssignmentStatement.RightExpression;
                                        }

                                        // The name maps to the cached definition even when that
                                        // definition was built by an earlier walk of the same
                                        // node.
                                        memberInfos[name] = variable;
                                    }

                                    // Look for __all__ changes
                                    if (name == "__all__")
                                    {
                                        // This check sits outside the ContainsKey block, so every
                                        // assignment to __all__ counts, even though only the first
                                        // one is recorded as a variable. Any operator other than +
                                        // clears earlier names: __all__ = ['a'] then __all__ +=
                                        // ['b'] yields a and b, and a later __all__ = ['c'] leaves
                                        // only c.
                                        AddDunderAllNames(namesInfo, AssignmentStatement.RightExpression, AssignmentStatement.Operator != OperatorKind.Addition, imports);
                                    }
                                }
                            }
                        }
                    }
                }

                break;

            // Children are walked in order, which is what lets the first assignment to a name win
            // and the last return win.
            case NodeId.BlockStatement:
                var __blockStatement = statement as BlockStatement;
                if (__blockStatement != null && __blockStatement.HasChildStatements)
                {
                    foreach (var __child in __blockStatement.ChildStatements)
                        DiscoverMembers(moduleReference, imports, memberInfos, namesInfo, functionDefinition, typeDefinition, selfParameterName, __child);
                }

                break;

            case NodeId.ExpressionStatement:
                // Expression statements matter only for __all__.append(...) and
                // __all__.extend(...) at module level; returning here skips them inside function
                // bodies.
                if (namesInfo == null) return;
                var __expressionStatement = statement as ExpressionStatement;
                if (__expressionStatement != null && __expressionStatement.Expression != null &&
                    __expressionStatement.Expression.Id == NodeId.InvocationExpression)
                {
                    var __invocationExpression = __expressionStatement.Expression as InvocationExpression;
                    if (__invocationExpression != null && __invocationExpression.HasArguments &&
                        __invocationExpression.TargetExpression != null &&
                        __invocationExpression.TargetExpression.Id == NodeId.AttributeReferenceExpression)
                    {
                        var __attributeReferenceExpression = __invocationExpression.TargetExpression as AttributeReferenceExpression;
                        if (__attributeReferenceExpression != null &&
                            __attributeReferenceExpression.TargetExpression != null &&
                            __attributeReferenceExpression.TargetExpression.Id == NodeId.SimpleName &&
                            __attributeReferenceExpression.Name != null &&
                            __attributeReferenceExpression.Name.Id == NodeId.SimpleName)
                        {
                            var __simpleName = __attributeReferenceExpression.TargetExpression as SimpleName;
                            // Calls on any other plain name, such as log.info(...), stop here; so
                            // do calls to __all__ methods other than append and extend.
                            if (__simpleName == null ||
                                __simpleName.Text != "__all__") return;
                            __simpleName = __attributeReferenceExpression.Name;
                            if (__simpleName == null) return;
                            var name = __simpleName.Text;
                            if (name != "append" &&
                                name != "extend") return;

                            // Arguments are fed through AddDunderAllNames without clearing:
                            // append('x') adds x, and extend(['y', 'z']) adds y and z through the
                            // list case.
                            foreach (var __item in __invocationExpression.Arguments)
                                if (__item == null)
                                    continue;
                                else
                                    AddDunderAllNames(namesInfo, __item.Expression, false, imports);
                        }
                    }
                }

                break;

            case NodeId.ForStatement:
                var __forStatement = statement as ForStatement;
                if (__forStatement != null)
                {
                    // The loop target is not examined; only assignments, imports and returns
                    // inside the body and else block are found.
                    DiscoverMembers(moduleReference, imports, memberInfos, namesInfo, functionDefinition, typeDefinition, selfParameterName, __forStatement.LoopStatement);
                    DiscoverMembers(moduleReference, imports, memberInfos, namesInfo, functionDefinition, typeDefinition, selfParameterName, __forStatement.ElseStatement);
                }

                break;

            case NodeId.FromImportStatement:
                // A null list means a function or method body, where from-imports are not
                // recorded.
                if (imports == null) return;
                var __fromImportStatement = statement as FromImportStatement;
                if (__fromImportStatement != null &&
                    __fromImportStatement.ModuleName != null &&
                    !string.IsNullOrEmpty(__fromImportStatement.ModuleName.Original))
                {
                    var fromImport = new ImportDefinition();
                    // The source holds the module name with no alias; the imported identifiers and
                    // their bindings go into aliasedNames.
                    fromImport.source = new AliasedText(__fromImportStatement.ModuleName.Original, null);

                    if (__fromImportStatement.HasIdentifiers)
                    {
                        var __identifiers = new List<IAliasedText>();
                        foreach (var __identifier in __fromImportStatement.Identifiers)
                        {
                            if (__identifier != null && !string.IsNullOrEmpty(__identifier.Original))
                                __identifiers.Add(new AliasedText(__identifier.Original, __identifier.Binding));
                        }

                        // If every identifier is empty, the whole statement is dropped instead of
                        // being recorded with no names.
                        if (__identifiers.Count == 0) return;
                        fromImport.aliasedNames = AliasedTextCollection.Create(__identifiers);
                    }
                    else
                        fromImport.aliasedNames = AliasedTextCollection.Create(new IAliasedText[] {AliasedText.Empty});

                    // Reached with either the collected identifiers or, when the statement lists
                    // none, a single AliasedText.Empty entry.
                    imports.Add(fromImport);
                }

                break;

            case NodeId.IfStatement:
                // Every branch body is walked, not only one. A name assigned in both the if and
                // the else keeps the first branch's definition.
                var __ifStatement = statement as QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.IfStatement;
                if (__ifStatement != null && __ifStatement.HasConditions)
                {
                    foreach (var __condition in __ifStatement.Conditions)
                    {
                        if (__condition != null)
                            DiscoverMembers(moduleReference, imports, memberInfos, namesInfo, functionDefinition, typeDefinition, selfParameterName, __condition.Statement);
                    }

                    // The else body is walked after all conditional branches, so a return there
                    // overrides returns found in earlier branches.
                    DiscoverMembers(moduleReference, imports, memberInfos, namesInfo, functionDefinition, typeDefinition, selfParameterName, __ifStatement.ElseStatement);
                }

                break;

            case NodeId.ImportStatement:
                if (imports == null) return;
                var __importStatement = statement as ImportStatement;
                if (__importStatement != null && __importStatement.HasModuleNames)
                {
                    // Each module in import a, b as c becomes its own ImportDefinition, with its
                    // binding used as the alias.
                    foreach (var __moduleName in __importStatement.ModuleNames)
                    {
                        if (__moduleName != null && !string.IsNullOrEmpty(__moduleName.Original))
                        {
                            var import = new ImportDefinition();
                            import.source = new AliasedText(__moduleName.Original, __moduleName.Binding);
                            imports.Add(import);
                        }
                    }
                }

                break;

            case NodeId.ReturnStatement:
                // Returns are recorded only while a function body is walked; at module level
                // functionDefinition is null.
                if (functionDefinition == null) return;
                var __returnStatement = statement as ReturnStatement;
                if (__returnStatement != null &&
                    __returnStatement.Expression != null)
                {
                    // Each return overwrites the previous one. After walking if x: return 1 else:
                    // return 'a' the entry holds 'a'. The function loaders replace it afterwards
                    // when a return annotation exists.
                    _valueExpressions[functionDefinition] = __returnStatement.Expression;
                }

                break;

            case NodeId.TryStatement:
                var __tryStatement = statement as TryStatement;
                if (__tryStatement != null)
                {
                    // The try body, each except clause, the else block and the finally block are
                    // walked in that order, which decides first-assignment and last-return
                    // outcomes.
                    DiscoverMembers(moduleReference, imports, memberInfos, namesInfo, functionDefinition, typeDefinition, selfParameterName, __tryStatement.ExecutedStatement);
                    if (__tryStatement.HasExceptClauses)
                    {
                        foreach (var __exceptClause in __tryStatement.ExceptClauses)
                        {
                            if (__exceptClause != null)
                                DiscoverMembers(moduleReference, imports, memberInfos, namesInfo, functionDefinition, typeDefinition, selfParameterName, __exceptClause.Statement);
                        }
                    }

                    DiscoverMembers(moduleReference, imports, memberInfos, namesInfo, functionDefinition, typeDefinition, selfParameterName, __tryStatement.ElseStatement);
                    DiscoverMembers(moduleReference, imports, memberInfos, namesInfo, functionDefinition, typeDefinition, selfParameterName, __tryStatement.FinallyStatement);
                }

                break;

            case NodeId.WhileStatement:
                var __whileStatement = statement as WhileStatement;
                if (__whileStatement != null)
                {
                    // As with for, only the body and the else block are walked; the loop condition
                    // is not examined.
                    DiscoverMembers(moduleReference, imports, memberInfos, namesInfo, functionDefinition, typeDefinition, selfParameterName, __whileStatement.LoopStatement);
                    DiscoverMembers(moduleReference, imports, memberInfos, namesInfo, functionDefinition, typeDefinition, selfParameterName, __whileStatement.ElseStatement);
                }

                break;

            case NodeId.WithStatement:
                // Only the child body is walked; names bound by the with items are not recorded.
                var __withStatement = statement as WithStatement;
                if (__withStatement != null)
                    DiscoverMembers(moduleReference, imports, memberInfos, namesInfo, functionDefinition, typeDefinition, selfParameterName, __withStatement.ChildStatement);

                break;
        }
    }

    /// <summary>
    /// Returns the docstring of a body, or null when the body's first statement is not an
    /// expression statement holding a string literal; later statements are never looked at. The
    /// text is unquoted and a blank first line is dropped. The first remaining line's indentation
    /// is then removed as described below, the result trimmed, and escape sequences processed
    /// unless the literal is raw.
    /// </summary>
    static string GetDocstring(BlockStatement body)
    {
        if (body == null || !body.HasChildStatements) return null;

        var firstStatement = body.ChildStatements.FirstOrDefault();
        if (firstStatement == null || firstStatement.Id != NodeId.ExpressionStatement) return null;

        var expressionStatement = firstStatement as ExpressionStatement;
        if (expressionStatement == null || expressionStatement.Expression == null ||
            expressionStatement.Expression.Id != NodeId.LiteralExpression) return null;

        var literalExpression = expressionStatement.Expression as LiteralExpression;
        if (literalExpression == null || literalExpression.StringValue == null) return null;

        switch (literalExpression.Kind)
        {
            case LiteralExpressionKind.AnsiStringLiteral:
            case LiteralExpressionKind.UnicodeStringLiteral:
            case LiteralExpressionKind.ByteStringLiteral:
            case LiteralExpressionKind.FormattedStringLiteral:
                break;
            default:
                return null;
        }

        var text = literalExpression.StringValue;
        // An empty literal value comes back as an empty string, not null, so an empty docstring
        // stays distinct from having none.
        if (string.IsNullOrEmpty(text)) return text;

        // Remove one leading prefix
        var isRaw = text.StartsWith("r", StringComparison.OrdinalIgnoreCase);
        // isRaw is kept because raw strings skip escape processing at the end. The test ignores
        // case, so R counts too.
        if (isRaw)
            text = text.Substring(1);

        // Remove quotes
        if (text.StartsWith("\"\"\"", StringComparison.OrdinalIgnoreCase))
        {
            // The length test stops a lone opener from being counted as its own closer. A bare """
            // (3 chars) ends with """ but is shorter than 6, so only the opener is cut and the
            // result is empty.
            if (text.EndsWith("\"\"\"", StringComparison.OrdinalIgnoreCase) && text.Length >= 6)
                text = text.Substring(3, text.Length - 6);
            else
                text = text.Substring(3);
        }
        else if (text.StartsWith("'''", StringComparison.OrdinalIgnoreCase))
        {
            if (text.EndsWith("'''", StringComparison.OrdinalIgnoreCase) && text.Length >= 6)
                text = text.Substring(3, text.Length - 6);
            else
                text = text.Substring(3);
        }
        else if (text.StartsWith("\"", StringComparison.OrdinalIgnoreCase))
        {
            // Same guard for single quotes: a one-character " gives an empty string instead of a
            // Substring call with length -1.
            if (text.EndsWith("\"", StringComparison.OrdinalIgnoreCase) && text.Length >= 2)
                text = text.Substring(1, text.Length - 2);
            else
                text = text.Substring(1);
        }
        else if (text.StartsWith("'", StringComparison.OrdinalIgnoreCase))
        {
            if (text.EndsWith("'", StringComparison.OrdinalIgnoreCase) && text.Length >= 2)
                text = text.Substring(1, text.Length - 2);
            else
                text = text.Substring(1);
        }

        // Drop a blank first line
        var lineBreakIndex = text.IndexOfAny(new[] {'\r', '\n'});
        // Only a whitespace-only first line is dropped. For "  \r\nX" the index moves from the CR
        // at 2 to the LF at 3, so the result is X with no stray LF left.
        if (lineBreakIndex != -1 && string.IsNullOrWhiteSpace(text.Substring(0, lineBreakIndex)))
        {
            if (text[lineBreakIndex] == '\r' && lineBreakIndex + 1 < text.Length && text[lineBreakIndex + 1] == '\n')
                lineBreakIndex++;
            text = text.Substring(lineBreakIndex + 1);
        }

        // Remove the common indentation
        var indentLength = 0;
        // Counts leading whitespace other than CR and LF on the first remaining line; a line break
        // first gives 0. For "    Summary." indentLength is 4.
        foreach (var c in text)
        {
            if (!char.IsWhiteSpace(c) || c == '\r' || c == '\n') break;
            indentLength++;
        }

        // Only the first line's indent is used. It is removed where it follows either of two
        // CryptoHelper strings, and only as an exact match, so less-indented lines keep their
        // spaces. The first line's own indent is left for the Trim below.
        if (indentLength > 0)
        {
            var indent = text.Substring(0, indentLength);
            text = text.Replace(CryptoHelper.DecodeResourceString(64366) + indent, CryptoHelper.DecodeResourceString(64366))
                       .Replace(CryptoHelper.DecodeResourceString(64372) + indent, CryptoHelper.DecodeResourceString(64372));
        }

        // Trim also drops a trailing line that held only the closing quote's indentation.
        text = text.Trim();

        // Process escapes
        if (!string.IsNullOrEmpty(text) && !isRaw && text.IndexOf('\\') != -1)
        {
            // Chained replacements over CryptoHelper strings: two become a single or double quote
            // and seven become empty. The target of the first Replace is rewritten again by the
            // last one, so that value passes through the middle steps first.
            text = text.Replace(CryptoHelper.DecodeResourceString(64378), CryptoHelper.DecodeResourceString(64386))
                       .Replace(CryptoHelper.DecodeResourceString(64426), "'")
                       .Replace(CryptoHelper.DecodeResourceString(64434), "\"")
                       .Replace(CryptoHelper.DecodeResourceString(64442), string.Empty)
                       .Replace(CryptoHelper.DecodeResourceString(64450), string.Empty)
                       .Replace(CryptoHelper.DecodeResourceString(64458), string.Empty)
                       .Replace(CryptoHelper.DecodeResourceString(64466), string.Empty)
                       .Replace(CryptoHelper.DecodeResourceString(64474), string.Empty)
                       .Replace(CryptoHelper.DecodeResourceString(64482), string.Empty)
                       .Replace(CryptoHelper.DecodeResourceString(64490), string.Empty)
                       .Replace(CryptoHelper.DecodeResourceString(64386), CryptoHelper.DecodeResourceString(840));
        }

        return text;
    }

    /// <summary>
    /// Returns the trimmed name of the first parameter, whatever it is called, or null when there
    /// are no parameters. For a class method this is the first parameter too, so assignments
    /// through it are also read as fields.
    /// </summary>
    static string GetSelfParameterName(FunctionDeclaration functionDeclaration)
    {
        if (functionDeclaration == null || !functionDeclaration.HasParameters) return null;

        var parameter = functionDeclaration.Parameters[0];
        if (parameter == null || parameter.Name == null || string.IsNullOrEmpty(parameter.Name.Text)) return null;

        return parameter.Name.Text.Trim();
    }

    /// <summary>
    /// Callers have already rejected a null declaration. Unnamed parameters are dropped because
    /// CreateParameter returns null for them. ParameterList stays unset, not empty, when no
    /// parameter yields a definition.
    /// </summary>
    void LoadParameters(ReflectedFunctionDefinition functionDefinition, FunctionDeclaration functionDeclaration)
    {
        if (!functionDeclaration.HasParameters) return;

        var parameters = new List<IParameterDefinition>();
        foreach (var parameter in functionDeclaration.Parameters)
        {
            if (parameter == null) continue;

            var parameterDefinition = CreateParameter(parameter);
            if (parameterDefinition != null)
                parameters.Add(parameterDefinition);
        }

        if (parameters.Count > 0)
            functionDefinition.ParameterList = ParameterDefinitionCollection.Create(parameters);
    }

    /// <summary>
    /// Builds the module definition for path by sending each top-level statement, in source order,
    /// to the matching loader. Each collection on the result is set only when non-empty. Only the
    /// IVariableDefinition values in memberInfos become module variables. Public and external names
    /// are set only when __all__ was assigned or extended at module level; otherwise both stay
    /// unset.
    /// </summary>
    IModuleDefinition LoadModule(string path, CompilationUnit compUnit)
    {
        var imports          = new List<IImportDefinition>();
        var types            = new List<ITypeDefinition>();
        var functions        = new List<IFunctionDefinition>();
        var memberInfos      = new Dictionary<string, IReflectionDefinition>();
        var namesInfo        = new ExportState();
        var moduleDefinition = new ModuleDefinition(path);
        var moduleReference  = new ModuleReference(path);

        if (compUnit != null && compUnit.HasStatements)
        {
            foreach (var statement in compUnit.Statements)
            {
                if (statement == null) continue;

                switch (statement.Id)
                {
                    case NodeId.ClassDeclaration:
                        var typeDefinition = LoadTypeDefinition(moduleReference, statement as ClassDeclaration);
                        if (typeDefinition != null)
                            types.Add(typeDefinition);
                        break;

                    case NodeId.FunctionDeclaration:
                        var functionDefinition = LoadFunctionDefinition(moduleReference, statement as FunctionDeclaration);
                        if (functionDefinition != null)
                            functions.Add(functionDefinition);
                        break;

                    default:
                        // Null function, type and self values select module context. Top-level
                        // class and def statements never pass through here, so imports and __all__
                        // edits inside them are not seen.
                        DiscoverMembers(moduleReference, imports, memberInfos, namesInfo, null, null, null, statement);
                        break;
                }
            }
        }

        if (imports.Count > 0)
            moduleDefinition.imports = ImportDefinitionCollection.Create(imports);
        if (types.Count > 0)
            moduleDefinition.types = TypeDefinitionCollection.Create(types);
        if (functions.Count > 0)
            moduleDefinition.functions = FunctionDefinitionCollection.Create(functions);
        if (memberInfos.Count > 0)
            moduleDefinition.variables = VariableDefinitionCollection.FromEnumerable(memberInfos.Values.OfType<IVariableDefinition>());

        // Both lists come straight from namesInfo after the whole module has been walked, so they
        // reflect every __all__ change in order.
        if (namesInfo.IsExplicit())
        {
            moduleDefinition.externalNameReferences = namesInfo.GetImportNames();
            moduleDefinition.publicNames            = namesInfo.GetExportNames();
        }

        return moduleDefinition;
    }

    /// <summary>
    /// Loads a function met at module level or passed to LoadFunction, cached by its declaration
    /// node. The body walk runs with a throwaway member map and no imports or names state. Its
    /// lasting effects are the entries it adds to the shared maps, including the last return
    /// expression recorded for this function.
    /// </summary>
    IFunctionDefinition LoadFunctionDefinition(IModuleReference moduleReference, FunctionDeclaration functionDeclaration)
    {
        if (functionDeclaration == null || functionDeclaration.Name == null || string.IsNullOrEmpty(functionDeclaration.Name.Text)) return null;

        if (!_reflectionDefinitions.TryGetValue(functionDeclaration, out var definition))
        {
            var functionDefinition = new ReflectedFunctionDefinition();
            functionDefinition.NameValue         = functionDeclaration.Name.Text.Trim();
            functionDefinition.ModuleReference   = moduleReference;
            // A function with no declaring class passes null, so LoadTypeDefinition returns null
            // and OwnerType stays null.
            functionDefinition.OwnerType         = LoadTypeDefinition(moduleReference, functionDeclaration.DeclaringClass);
            functionDefinition.DocumentationText = GetDocstring(functionDeclaration.Body);
            // Class-method and static-method flags are read only when the declaration is a method.
            if (functionDeclaration.IsMethod)
            {
                functionDefinition.IsClassMethodFlag  = functionDeclaration.IsClassMethod;
                functionDefinition.IsStaticMethodFlag = functionDeclaration.IsStaticMethod;
            }

            if (functionDeclaration.StartOffset != null && functionDeclaration.EndOffset != null)
                functionDefinition.SourceRange = new TextRange(functionDeclaration.StartOffset.Value, functionDeclaration.EndOffset.Value);

            LoadParameters(functionDefinition, functionDeclaration);

            var memberInfos = new Dictionary<string, IReflectionDefinition>();
            DiscoverMembers(moduleReference, null, memberInfos, null, functionDefinition, null, null, functionDeclaration.Body);

            definition = functionDefinition;
            _reflectionDefinitions[functionDeclaration] = definition;

            // A return annotation replaces any return expression stored by the body walk, so def
            // f() -> int: return 'a' keeps int.
            if (functionDeclaration.ReturnAnnotationExpression != null)
                _valueExpressions[definition] = functionDeclaration.ReturnAnnotationExpression;
        }

        return definition as IFunctionDefinition;
    }

    /// <summary>
    /// Same steps as LoadFunctionDefinition, but called while a class body is read. It receives the
    /// class's member map, so self.attr assignments become fields of ownerType, and it sets the
    /// class and static flags unconditionally.
    /// </summary>
    IFunctionDefinition LoadMethod(IModuleReference moduleReference, TypeDefinition ownerType, FunctionDeclaration functionDeclaration, Dictionary<string, IReflectionDefinition> memberInfos)
    {
        if (functionDeclaration == null || functionDeclaration.Name == null || string.IsNullOrEmpty(functionDeclaration.Name.Text)) return null;

        if (!_reflectionDefinitions.TryGetValue(functionDeclaration, out var definition))
        {
            var functionDefinition = new ReflectedFunctionDefinition();
            functionDefinition.NameValue          = functionDeclaration.Name.Text.Trim();
            functionDefinition.ModuleReference    = moduleReference;
            functionDefinition.OwnerType          = ownerType;
            functionDefinition.DocumentationText  = GetDocstring(functionDeclaration.Body);
            functionDefinition.IsClassMethodFlag  = functionDeclaration.IsClassMethod;
            functionDefinition.IsStaticMethodFlag = functionDeclaration.IsStaticMethod;
            if (functionDeclaration.StartOffset != null && functionDeclaration.EndOffset != null)
                functionDefinition.SourceRange = new TextRange(functionDeclaration.StartOffset.Value, functionDeclaration.EndOffset.Value);

            LoadParameters(functionDefinition, functionDeclaration);

            // For def m(self, x), selfParameterName is self, so self.count = 0 inside becomes a
            // field named count on ownerType.
            var selfParameterName = GetSelfParameterName(functionDeclaration);
            DiscoverMembers(moduleReference, null, memberInfos, null, functionDefinition, ownerType, selfParameterName, functionDeclaration.Body);

            definition = functionDefinition;
            _reflectionDefinitions[functionDeclaration] = definition;

            if (functionDeclaration.ReturnAnnotationExpression != null)
                _valueExpressions[definition] = functionDeclaration.ReturnAnnotationExpression;
        }

        return definition as IFunctionDefinition;
    }

    /// <summary>
    /// Builds, or returns from the cache, the definition for one parameter. A null argument throws,
    /// and an unnamed parameter yields null.
    /// </summary>
    public IParameterDefinition CreateParameter(Parameter parameter)
    {
        #region Preconditions

        if (parameter == null) throw new ArgumentNullException(CryptoHelper.DecodeResourceString(64498));

        #endregion

        if (parameter.Name == null || string.IsNullOrEmpty(parameter.Name.Text)) return null;

        if (!_reflectionDefinitions.TryGetValue(parameter, out var definition))
        {
            // Normal is the default; the switch only changes it for tuple or dictionary
            // parameters, or for others that have a default value.
            var kind = ParameterKind2.Normal;
            switch (parameter.Kind)
            {
                case ParameterKind.Tuple:
                    kind = ParameterKind2.Tuple;
                    break;
                case ParameterKind.Dictionary:
                    kind = ParameterKind2.Dictionary;
                    break;
                default:
                    if (parameter.InitializerExpression != null)
                        kind = ParameterKind2.Optional;
                    break;
            }

            // The name is stored untrimmed here, unlike the function, class and variable names,
            // which are trimmed.
            definition = new ParameterDefinition(parameter.Name.Text, kind);
            _reflectionDefinitions[parameter] = definition;

            // The annotation takes precedence: a: int = 3 is Optional with int as its expression,
            // while b = 3 is Optional with 3.
            if (parameter.AnnotationExpression != null)
                _valueExpressions[definition] = parameter.AnnotationExpression;
            else if (parameter.InitializerExpression != null)
                _valueExpressions[definition] = parameter.InitializerExpression;
        }

        return definition as IParameterDefinition;
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    ITypeDefinition LoadTypeDefinition(IModuleReference moduleReference, ClassDeclaration classDeclaration)
    {
        // Builds, or returns from the cache, the definition for a class. Base expressions go to
        // _bases. The body is then read in order: simple-name assignments become static fields,
        // nested classes load recursively, and function declarations become methods through
        // LoadMethod. Other statement kinds in a class body are ignored. An empty body leaves
        // docstring, declaringModule and every member list unset.
        if (classDeclaration == null || classDeclaration.Name == null || string.IsNullOrEmpty(classDeclaration.Name.Text)) return null;

        if (!_reflectionDefinitions.TryGetValue(classDeclaration, out var definition))
        {
            var typeDefinition = new TypeDefinition();
            typeDefinition.name = classDeclaration.Name.Text.Trim();
            if (classDeclaration.StartOffset != null && classDeclaration.EndOffset != null)
                typeDefinition.textRange = new TextRange(classDeclaration.StartOffset.Value, classDeclaration.EndOffset.Value);

            // Remember base class expressions
            if (classDeclaration.HasInheritance && classDeclaration.Inheritance != null)
            {
                // The list is created only on the first non-null base, so a class whose bases are
                // all null gets no _bases entry.
                List<Expression> bases = null;
                foreach (var baseExpression in classDeclaration.Inheritance)
                {
                    if (baseExpression != null)
                    {
                        if (bases == null)
                            bases = new List<Expression>();
                        bases.Add(baseExpression);
                    }
                }

                if (bases != null)
                    _bases[typeDefinition] = bases;
            }

            if (classDeclaration.Body != null && classDeclaration.Body.HasChildStatements)
            {
                typeDefinition.docstring       = GetDocstring(classDeclaration.Body);
                typeDefinition.declaringModule = moduleReference;

                var memberInfos = new Dictionary<string, IReflectionDefinition>();
                var methods     = new List<IFunctionDefinition>();
                var nestedTypes = new List<ITypeDefinition>();

                foreach (var statement in classDeclaration.Body.ChildStatements)
                {
                    if (statement == null) continue;

                    switch (statement.Id)
                    {
                        case NodeId.AssignmentStatement:
                        {
                            var assignmentStatement = statement as AssignmentStatement;
                            // continue moves to the next class-body statement, skipping an
                            // assignment with no left side.
                            if (assignmentStatement == null || assignmentStatement.LeftExpression == null) continue;

                            var leftExpressions = new List<Expression>();
                            if (assignmentStatement.LeftExpression.Id == NodeId.TupleExpression)
                            {
                                var tupleExpression = assignmentStatement.LeftExpression as TupleExpression;
                                if (tupleExpression != null && tupleExpression.HasItems)
                                    foreach (var item in tupleExpression.Items)
                                        if (item != null)
                                            leftExpressions.Add(item);
                            }
                            else
                                leftExpressions.Add(assignmentStatement.LeftExpression);

                            // Class-level fields
                            foreach (var leftExpression in leftExpressions)
                            {
                                // Only bare names count at class level; other kinds of target are
                                // skipped.
                                if (leftExpression.Id != NodeId.SimpleName) continue;

                                var simpleName = leftExpression as SimpleName;
                                if (simpleName == null) continue;

                                var name = simpleName.Text.Trim();
                                // A name already defined earlier in the class body, or by a
                                // preceding method's self.attr, keeps its first definition.
                                if (!string.IsNullOrEmpty(name) &&
                                    !memberInfos.ContainsKey(name) &&
                                    assignmentStatement.RightExpression != null)
                                {
                                    if (!_reflectionDefinitions.TryGetValue(simpleName, out var field))
                                    {
                                        // Class-level assignments are marked static; fields found
                                        // through self.attr in methods are not.
                                        field = new ReflectedFieldDefinition { NameValue = name, IsStaticFlag = true, ModuleReference = moduleReference, OwnerType = typeDefinition };
                                        _reflectionDefinitions[simpleName] = field;
                                        _valueExpressions[field] = assignmentStatement.RightExpression;
                                    }

                                    memberInfos[name] = field;
                                }
                            }

                            break;
                        }

                        case NodeId.ClassDeclaration:
                        {
                            // A nested class loads with the same module reference but its own
                            // member map, so its fields stay separate from the outer class's.
                            var nestedType = LoadTypeDefinition(moduleReference, statement as ClassDeclaration);
                            if (nestedType != null)
                                nestedTypes.Add(nestedType);
                            break;
                        }

                        case NodeId.FunctionDeclaration:
                        {
                            // memberInfos is shared with the method so its self.attr assignments
                            // add fields; with first-entry-wins, source order decides which
                            // assignment defines a field.
                            var method = LoadMethod(moduleReference, typeDefinition, statement as FunctionDeclaration, memberInfos);
                            if (method != null)
                                methods.Add(method);
                            break;
                        }
                    }
                }

                // Only values that are IFieldDefinition end up in fieldList.
                if (memberInfos.Count > 0)
                    typeDefinition.fieldList = FieldDefinitionCollection.FromEnumerable(memberInfos.Values.OfType<IFieldDefinition>());
                if (methods.Count > 0)
                    typeDefinition.methodList = FunctionDefinitionCollection.Create(methods);
                if (nestedTypes.Count > 0)
                    typeDefinition.nestedTypeList = TypeDefinitionCollection.Create(nestedTypes);
            }

            definition = typeDefinition;
            // Cached under the declaration node, so a later LoadType on the same node, or a
            // method's lookup of its declaring class, gets this same object.
            _reflectionDefinitions[classDeclaration] = definition;
        }

        return definition as ITypeDefinition;
    }

    /// <summary>
    /// Entry point for a single function. A null or empty path gives a null module reference
    /// instead of one built from an empty string.
    /// </summary>
    public IFunctionDefinition LoadFunction(string documentPath, FunctionDeclaration functionDeclaration)
    {
        IModuleReference moduleReference = null;
        if (!string.IsNullOrEmpty(documentPath))
            moduleReference = new ModuleReference(documentPath);

        return LoadFunctionDefinition(moduleReference, functionDeclaration);
    }

    /// <summary>
    /// Same pattern for a single class: an empty path gives a null module reference.
    /// </summary>
    public ITypeDefinition LoadType(string documentPath, ClassDeclaration classDeclaration)
    {
        IModuleReference moduleReference = null;
        if (!string.IsNullOrEmpty(documentPath))
            moduleReference = new ModuleReference(documentPath);

        return LoadTypeDefinition(moduleReference, classDeclaration);
    }

    /// <summary>
    /// Builds a fresh variable definition on each call and neither reads nor updates the cache, so
    /// it touches no instance state. Its range is the name's own span, not an assigned expression's
    /// span as in DiscoverMembers. An empty name yields null.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    public IVariableDefinition LoadVariable(string documentPath, SimpleName nameExpression)
    {
        #region Preconditions

        // A null name throws, while the other loaders return null for a null declaration.
        if (nameExpression == null) throw new ArgumentNullException("nameExpression");

        #endregion

        if (!string.IsNullOrEmpty(nameExpression.Text))
        {
            var variableDefinition = new PythonVariableDefinition();
            variableDefinition.variableName    = nameExpression.Text.Trim();
            variableDefinition.declaringModule = new ModuleReference(documentPath);
            if (nameExpression.StartOffset != null && nameExpression.EndOffset != null)
                variableDefinition.typeExpressionRange = new TextRange((int)nameExpression.StartOffset, (int)nameExpression.EndOffset);
            return variableDefinition;
        }

        return null;
    }

    /// <summary>
    /// Main entry point: validates both arguments, loads the module, and returns it with the
    /// loader's own base and value-expression maps. Those maps are never reset, so on a reused
    /// loader they also hold entries from modules loaded earlier.
    /// </summary>
    public Tuple<IModuleDefinition, IDictionary<TypeDefinition, IList<Expression>>, IDictionary<IReflectionDefinition, Expression>> Load(string path, CompilationUnit compUnit)
    {
        #region Preconditions

        if (string.IsNullOrEmpty(path)) throw new ArgumentNullException("path");

        if (compUnit == null) throw new ArgumentNullException("compUnit");

        #endregion

        return Tuple.Create<IModuleDefinition, IDictionary<TypeDefinition, IList<Expression>>, IDictionary<IReflectionDefinition, Expression>>(LoadModule(path, compUnit), _bases, _valueExpressions);
    }

    /// <summary>
    /// Node kind codes compared with IAstNode.Id. Each switch case then casts with as and checks
    /// for null before using the node.
    /// </summary>
    static class NodeId
    {
        internal const int AssignmentStatement          = 14003;
        internal const int AttributeReferenceExpression = 14004;
        internal const int BinaryOperatorExpression     = 14006;
        internal const int BlockStatement               = 14007;
        internal const int ClassDeclaration             = 14010;
        internal const int ExpressionStatement          = 14024;
        internal const int ForStatement                 = 14025;
        internal const int FromImportStatement          = 14026;
        internal const int FunctionDeclaration          = 14027;
        internal const int IfStatement                  = 14030;
        internal const int ImportStatement              = 14032;
        internal const int InvocationExpression         = 14033;
        internal const int ListExpression               = 14036;
        internal const int LiteralExpression            = 14037;
        internal const int ParenthesizedExpression      = 14040;
        internal const int ReturnStatement              = 14044;
        internal const int SimpleName                   = 14046;
        internal const int TryStatement                 = 14053;
        internal const int TupleExpression              = 14055;
        internal const int WhileStatement               = 14058;
        internal const int WithStatement                = 14059;
    }

    /// <summary>
    /// __all__ state for one module. Export names come from string literals and import names from
    /// referenced m.__all__ expressions; a flag says whether __all__ was touched at all. The
    /// getters hand out the live lists, so AddDunderAllNames clears and appends to them directly.
    /// </summary>
    class ExportState
    {
        List<string> importNames;
        List<string> exportNames;
        /// <summary>
        /// Set only through SetExplicit from AddDunderAllNames; LoadModule publishes the two lists
        /// only when it is true.
        /// </summary>
        bool         isExplicit;

        public ExportState()
        {
            importNames = new List<string>();
            exportNames = new List<string>();
        }

        public IList<string> GetImportNames()
        {
            return importNames;
        }

        public bool IsExplicit()
        {
            return isExplicit;
        }

        public void SetExplicit(bool value)
        {
            isExplicit = value;
        }

        public IList<string> GetExportNames()
        {
            return exportNames;
        }
    }
}
