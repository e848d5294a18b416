/*
 * Walks a parsed rule expression tree and stamps each node with a .NET type, a DataType and an
 * ObjectType, throwing LangException with a localized message when an operand does not fit its
 * operator, function, collection or context. Each handler reads the types already set on its child
 * nodes, so children must be visited before their parent. Identifiers are resolved against the
 * interpreter's context entries, and each one builds an ObjectPath that member-access nodes then
 * take over from their right side. Aggregate functions are pushed on AggregateStack when their
 * name is resolved and popped when their call node is checked, so these two steps must pair up.
 */
using Selmerel.Core;
using Selmerel.Parser;
using static Selmerel.Localization.Localizable;

namespace Selmerel.RulesEngine;

public class AeTypeCheckVisitor : AeVisitorBase
{
    /// <summary>
    /// When true, TypecheckAggregateFunction skips the dependency, collection-anchor and
    /// cardinality checks. It is fixed by the constructor.
    /// </summary>
    private readonly bool IsAggregatePass;

    /// <summary>
    /// Holds aggregate functions whose name has been resolved but whose call node has not yet been
    /// checked. Each Pop in TypecheckAggregateFunction needs an earlier Push, because Stack.Pop on
    /// an empty stack throws InvalidOperationException.
    /// </summary>
    protected readonly Stack<IRuleFunction> AggregateStack = new Stack<IRuleFunction>();
    /// <summary>
    /// Backs both IsMember overloads when deciding whether a member exists on a context entry or a
    /// container expression.
    /// </summary>
    private readonly DataObjectTypeChecker RuleTypeChecker = new DataObjectTypeChecker();

    public AeTypeCheckVisitor(NetInterpreter interpreter, bool isAggregatePass = false)
    {
        IsAggregatePass = isAggregatePass;
        Interpreter = interpreter;
    }

    private NetInterpreter Interpreter { get; }

    /// <summary>
    /// A null expression is skipped without error.
    /// </summary>
    protected override void RunVisitor(AlBase expr)
    {
        expr?.Accept(this);
    }

    /// <summary>
    /// Takes the inner expression's types unchanged but always marks the result as a Value, even
    /// when the operand is an object or a collection.
    /// </summary>
    public override void Parentheses(AeParentheses tree)
    {
        tree.NetType = tree.Operand.NetType;
        tree.DataType = tree.Operand.DataType;
        tree.ObjectType = RuleObjectType.Value;
    }

    /// <summary>
    /// Same as Parentheses: the operand's types pass up and the node becomes a Value.
    /// </summary>
    public override void Brackets(AeBrackets tree)
    {
        tree.NetType = tree.Operand.NetType;
        tree.DataType = tree.Operand.DataType;
        tree.ObjectType = RuleObjectType.Value;
    }

    /// <summary>
    /// The checks run in a fixed order and the first one that matches sets the result and returns.
    /// In order they cover IS/IS NOT, null literals, date constants, boolean pairs, numeric
    /// promotion and finally the BinaryTypeCheck matrix.
    /// </summary>
    public override void BinaryOP(AeBinaryOp binary)
    {
        // The left operand must already carry a .NET type. A missing left node also ends up here
        // and reports a null text range.
        if (binary.Left?.NetType == null)
        {
            throw new LangException(binary.Left?.TextRange, string.Format(Messages.InvalidExpression_P0.Text, binary.Left?.Expression));
        }
        
        switch (binary.Operator)
        {
            case AeBinaryOpType.Is:
            case AeBinaryOpType.IsNot:
                // Only the left side is checked for IS and IS NOT, and it must be a plain or
                // dotted element reference. The result is boolean whatever the right side is.
                if (binary.Left is not AeIdentifier &&
                    binary.Left is not AeMemberAccess)
                {
                    throw new LangException(binary.TextRange, Messages.OperatorsISAndISNOTCanOnlyBeUsedForElements_ExpressionsAreNotAllowed.Text);
                }

                binary.NetType = typeof(bool);
                binary.DataType = DataType.Boolean;
                binary.ObjectType = RuleObjectType.Value;
                return;
        }

        // An untyped right side is accepted only when it is the literal null, matched
        // case-insensitively, so "NULL" also passes.
        if (binary.Right.NetType == null && !(binary.Right is AeConstant && binary.Right.Token.ToLower() == "null"))
            throw new LangException(binary.Right.TextRange, string.Format(Messages.InvalidExpression_P0.Text, binary.Right.Expression));
                    
        var op = binary.Operator;

        if (binary.Right is AeConstant && binary.Right.Token.ToLower() == "null")
        {
            // Null can only be compared with =, <> or !=, so "x > null" throws. Index -1 marks
            // that no matrix row applies.
            if (binary.Token != "=" &&
                binary.Token != "<>" &&
                binary.Token != "!=")
            {
                throw new LangException(binary.TextRange,
                    string.Format(Messages.InvalidOperandForOperatorP0_NullCanOnlyBeUsedWithOrOperators.Text, binary.Token));
            }

            binary.Index = -1;
            binary.NetType = typeof(bool);
            binary.DataType = DataType.Boolean;
            binary.ObjectType = RuleObjectType.Value;
            return;
        }

        // A string constant compared with a date is parsed in place into a date value, so later
        // evaluation compares dates rather than text.
        if (IsDateType(binary) && binary.Right is AeConstant && binary.Operator.IsComparison())
        {
            // A blank or whitespace-only constant is rejected before any parsing is tried.
            if (string.IsNullOrWhiteSpace(((AeConstant)binary.Right).Value.ToString()))
            {
                throw new LangException(binary.TextRange,
                    string.Format(Messages.EmptyDateConstantEncountered.Text));
            }

            // A DateTimeOffset left side selects the offset-aware parse, and any other date type
            // selects the plain DateTime parse.
            if (binary.Left?.NetType == typeof(DateTimeOffset))
            {
                (binary.Right as AeConstant)?.ParseDateTimeWithOffset();
            }
            else
            {
                (binary.Right as AeConstant)?.ParseDateTime();
            }
            
            binary.NetType = typeof(bool);
            binary.DataType = DataType.Boolean;
            binary.ObjectType = RuleObjectType.Value;
            return;
        }

        // Two boolean operands may only be combined with =, !=, AND or OR. For example, true <
        // false throws here.
        if (binary.Left.NetType == typeof(bool) && 
            binary.Right.NetType == typeof(bool) &&
            op != AeBinaryOpType.Equal && 
            op != AeBinaryOpType.NotEqual &&
            op != AeBinaryOpType.And && 
            op != AeBinaryOpType.Or)
        {
            throw new LangException(binary.TextRange, 
                string.Format(Messages.TypeMismatchForOperatorP0_P1P0P2IsNotAllowed.Text, 
                    binary.Token, binary.Left.DataType, binary.Right.NetType.Name));
        }
            
        // When both sides are numeric and the operator is numeric, the result takes the larger of
        // the two DataTypes. The matrix is never consulted on this path, so Index keeps its
        // existing value.
        if (binary.Left.DataType.IsNumeric() && binary.Right.DataType.IsNumeric() &&
            TypeChecker2.IsNumericOperator(binary.Operator))
        {
            binary.DataType = binary.Left.DataType.GetLargerType(binary.Right.DataType);
            binary.NetType = binary.DataType.GetSystemType();
            binary.ObjectType = RuleObjectType.Value;
            return;
        }

        // Every comparison operator is folded into one Comparison key, so one matrix row covers <,
        // >, = and the rest for a given pair of types.
        var testOp = op.IsComparison() ? AeBinaryOpType.Comparison : op;

        // A linear scan in which the first row whose operator and exact left and right .NET types
        // all match wins. Converting types are not considered here.
        for (short i = 0; i < BinaryTypeCheck.TypeMatrix.Length; i++)
        {
            BinaryTypeCheck candidate = BinaryTypeCheck.TypeMatrix[i];
            if (candidate.Operator == testOp &&
                candidate.OriginalLeft == binary.Left.NetType &&
                candidate.OriginalRight == binary.Right.NetType)
            {
                // The row index and the row itself are stored on the node so that evaluation can
                // reuse the match.
                binary.Index = i;
                binary.MatrixRow = candidate;
                binary.NetType = candidate.ResultType;

                // A row whose ResultType is null leaves NetType null and DataType unchanged.
                if (candidate.ResultType != null)
                {
                    binary.DataType = candidate.ResultType.GetDataTypeForNetType();
                    
                }

                binary.ObjectType = RuleObjectType.Value;
                return;
            }
        }

        // No row matched. The error names object operands as "Object" instead of their .NET type.
        binary.Index = -1;
        var errorFormat = Messages.TypeMismatchForOperatorP0_P1P0P2IsNotAllowed.Text;
        throw new LangException(binary.TextRange, 
            string.Format(errorFormat, binary.Operator, 
                (binary.Left.ObjectType == RuleObjectType.Object ? "Object" : binary.Left.NetType.Name),
                (binary.Right.ObjectType == RuleObjectType.Object ? "Object" : binary.Right.NetType.Name)));
    }

    /// <summary>
    /// A unary operator needs a UnaryTypeMatrix row that matches both the operator and the exact
    /// operand type. The result's DataType is copied from the operand, not derived from the row's
    /// ResultType.
    /// </summary>
    public override void UnaryOp(AeUnaryOp unary)
    {
        for (int i = 0; i < UnaryTypeCheck.UnaryTypeMatrix.Length; i++)
        {
            UnaryTypeCheck candidate = UnaryTypeCheck.UnaryTypeMatrix[i];
            if (candidate.Operator == unary.Operator && candidate.OperandType == unary.Operand.NetType)
            {
                unary.Index = i;
                unary.NetType = candidate.ResultType;
                unary.DataType = unary.Operand.DataType;
                unary.ObjectType = RuleObjectType.Value;
                return;
            }
        }
        
        unary.Index = -1;
        throw new LangException(unary.TextRange, 
            string.Format(Messages.OperatorP0IsNotAllowedWithTypeP1.Text, unary.Token, unary.Operand.NetType.Name));
    }
    
    public override void InClause(AeInClause inClause)
    {
        // The node is typed as boolean up front, before the argument checks run.
        inClause.DataType = DataType.Boolean;
        inClause.NetType = typeof(bool);
        inClause.ObjectType = RuleObjectType.Value;

        var dataType = DataType.Unknown;

        // The first argument with a known DataType becomes the reference, and every later argument
        // must equal it exactly. Unlike BETWEEN there is no numeric widening, so two numeric
        // arguments with different DataType values throw.
        foreach (AeExpression item in inClause.Args.Nodes.Select(item => item))
        {
            if (dataType == DataType.Unknown)
                dataType = item.DataType;
            else
            {
                if (dataType != item.DataType)
                    throw new LangException(inClause.TextRange, Messages.AllArgumentsToInnotinOperatorMustHaveTheSameDataType.Text);
            }
        }

        // The shared argument type must also equal the tested expression's DataType.
        if (dataType != inClause.Left.DataType)
        {
            throw new LangException(inClause.TextRange, 
                string.Format(Messages.TypeOfInnotinArgumentsDoesNotMatchWithP0.Text, inClause.Left.Expression));
        }

        // An empty list is caught here only when Left.DataType is also Unknown. Otherwise the
        // check above throws first, because dataType stays Unknown.
        if (inClause.Args.Nodes.Count == 0)
        {
            throw new LangException(inClause.TextRange, Messages.innotinClauseMustHaveAtLeastOneValue.Text);
        }
    }

    /// <summary>
    /// The dot node takes all of its types from its right side. It then moves the right side's path
    /// onto itself, so the path for a whole a.b.c chain ends up on the outermost access node.
    /// </summary>
    public override void MemberAccess(AeMemberAccess dotOP)
    {
        dotOP.Meta = dotOP.Right.Meta;
        dotOP.NetType = dotOP.Right.NetType;
        dotOP.DataType = dotOP.Right.DataType;
        dotOP.ObjectType = dotOP.Right.ObjectType;

        // An object-function member keeps its own path and does not hand it up to the dot node.
        if (dotOP.Right.Path != null && dotOP.Right.ObjectType != RuleObjectType.ObjectFunction)
        {
            dotOP.Path = dotOP.Right.Path;
            dotOP.Right.Path = null;
        }
    }

    public override void Between(AeBetween aqlBetween)
    {
        // Used by the local check below and by the date handling.
        DataType leftType = aqlBetween.Left.DataType;

        bool AreAllTypesNumeric()
        {
            return leftType.IsNumeric() && aqlBetween.From.DataType.IsNumeric() && aqlBetween.To.DataType.IsNumeric();
        }

        // For a Date left side, string constants used as bounds are parsed in place before the
        // types are compared.
        if (leftType == DataType.Date && aqlBetween.From is AeConstant { DataType:DataType.String } aeConstantFrom2)
        {
            aeConstantFrom2.ParseDateTime();
        }
        if (leftType == DataType.Date && aqlBetween.To is AeConstant { DataType:DataType.String } aeConstantTo)
        {
            aeConstantTo.ParseDateTime();
        }
        
        // All-numeric operands pass even when their widths differ. Otherwise all three DataTypes
        // must be identical.
        if (!AreAllTypesNumeric())
        {
            if (leftType != aqlBetween.From.DataType || leftType != aqlBetween.To.DataType)
            {
                throw new LangException(aqlBetween.TextRange, Messages.AllBETWEENOperandsMustBeOfTheSameDataType.Text);
            }
        }
        
        aqlBetween.DataType = DataType.Boolean;
        aqlBetween.NetType = typeof(bool);
        aqlBetween.ObjectType = RuleObjectType.Value;
    }

    public override void Indexer(AeIndexer indexer)
    {
        // An index is only valid on a collection, and the index expression must be typed exactly
        // as long.
        if (indexer.Left.ObjectType != RuleObjectType.Collection)
        {
            throw new LangException(indexer.TextRange, Messages.CollectionIndexMustBePrecededByACollection.Text);
        }

        if (indexer.Arg.NetType != typeof(long))
        {
            throw new LangException(indexer.TextRange, 
                string.Format(Messages.CollectionIndexExpressionP0DoesNotEvaluateToInteger.Text, indexer.Arg.Expression));
        }

        SetCollectionContentType(indexer);
    }

    /// <summary>
    /// Without collection metadata the indexer node is left untyped here. With metadata, the
    /// indexed item becomes an IDataObject that shares the collection's Meta.
    /// </summary>
    private void SetCollectionContentType(AeIndexer lprp)
    {
        if (lprp.Left.Meta == null)
        {
            return;
        }

        lprp.ObjectType = RuleObjectType.Object;
        lprp.Meta = lprp.Left.Meta;
        lprp.NetType = typeof(IDataObject);

        return;
    }

    public override void Function(AeFunction function)
    {
        // Resolves the overload and its return type first, because the parameter checks read
        // function.Function.
        TypeCheckFunction(function);

        if (function.Function is IRuleFunction { IsAggregate: true })
        {
            TypecheckAggregateFunction(function);
        }
        else
        {
            TypeCheckFunctionParameters(function);
            function.ObjectType = RuleObjectType.Value;
        }
        
    }

    /// <summary>
    /// Only valid where the interpreter allows aggregates. On the first pass it also records the
    /// collection the aggregate iterates over.
    /// </summary>
    private void TypecheckAggregateFunction(AeFunction function)
    {
        if (!Interpreter.SupportsAggregateFunctions)
        {
            throw new LangException(function.TextRange, 
                string.Format(Messages.AggregateFunctionP0IsNotSupportedInThisContext.Text, function.Function.Name));
        }

        // A parameter flagged UseForReturnType may replace the return type set by
        // TypeCheckFunction.
        TypeCheckFunctionParameters(function);

        function.ObjectType = RuleObjectType.Value;

        // second pass is not needed so skip
        if (!IsAggregatePass)
        {
            // At least one dependency must pass through a collection child. For example, an
            // aggregate whose arguments are only constants or scalar fields throws here.
            var dependencies = DependencyGenerator.GetDependencies(function);
            if (dependencies.Length == 0 ||
                !dependencies.Any(item => item.HasChild))
            {
                throw new LangException(function.TextRange, 
                    string.Format(Messages.AggregateFunctionP0MustHaveAtLeastOneCollectionElementInParameters.Text, 
                        function.Function.Name));
            }

            // all parameters to an aggregate function must have consistent cardinality
            // for example, all parameters to the function belong to the same array(s) and no two parameters belong to different arrays
            ObjectPath anchor = ObjectPath.FindCommonAncestor(dependencies, true);

            // make sure all the parameters belong to multiple repeating instances of this collection
            if (dependencies.Any(item => !anchor.IsCardinalityConsistent(item)))
            {
                throw new LangException(function.TextRange, 
                    string.Format(Messages.AggregateFunctionP0ContainsElementsFromMultipleCollections_ThisIsNotAllowed.Text, 
                        function.Function.Name));
            }

            // The anchor is the common ancestor collection that evaluation iterates over.
            function.CollectionAnchor = anchor;
        }
        
        // Balances the Push made when the function name was resolved as an identifier. If any of
        // the checks above throws, this Pop is skipped.
        AggregateStack.Pop();
    }

    private void TypeCheckFunctionParameters(AeFunction lprp)
    {
        // Tracks the declared parameter separately from the argument position. It stops advancing
        // at a params array, so every remaining argument maps to that array.
        int parameterIndex = 0;

        IRuleFunction function = (IRuleFunction)lprp.Function;
        AeExprList arguments = lprp.Args.Nodes;

        for (int i = 0; i < arguments.Count; i++)
        {
            AeArgument arg = (AeArgument)lprp.Args.Nodes[i];

            // Arguments beyond the declared element count are allowed only for variable-length
            // functions.
            if (i >= function.Elements.Count && !function.IsVariableLengthArgs)
            {
                throw new LangException(lprp.Args.TextRange, 
                    string.Format(Messages.FunctionP0DoesNotTakeP1Parameters.Text, lprp.Function.Name, lprp.Args.Nodes.Count));
            }

            // For example, with parameters (a, params b[]) and four arguments, argument 0 maps to
            // a and arguments 1, 2 and 3 all map to b.
            Parameter parameter = function.Parameters[parameterIndex];
            arg.Parameter = parameter;

            // Arguments that map to a params array are checked against the array's element type.
            Type type = parameter.IsParamsArray ? parameter.Type.GetElementType() : parameter.Type;

            // An argument passes if its type equals the declared type exactly, if the target type
            // is object, or if it converts to the target type.
            if (arg.NetType != parameter.Type && type != typeof(object) && !arg.NetType.CanConvertToType(type))
            {
                throw new LangException(lprp.Args.TextRange, 
                    string.Format(Messages.InvalidValueInParameterP0ForFunctionP1_ExpectedP2.Text, 
                        parameter.Name, lprp.Function.Name, 
                        parameter.Type.Name));
            }

            // Parameters that require a path need an argument that carries an ObjectPath of the
            // requested kind. A computed value has no path and throws.
            if (parameter.PathObjectType != PathObjectType.None)
            {
                if (arg.Value.Path == null || ! IsPathCorrectForObjectType(arg.Value.Path, parameter.PathObjectType))
                {
                    throw new LangException(string.Format(Messages.ParameterP0OfFunctionP1MustBeAnIdentifier.Text, 
                        i, lprp.Function.Name));
                }
            }

            if (!parameter.IsParamsArray)
            {
                parameterIndex++;
            }
        }

        // if all arguments to a function must be same type then check if they all match
        if (arguments.Count > 1 && function.AllParametersMustBeSameType)
        {
            // The first argument's type is the reference. Every other argument must equal it or
            // convert to it.
            Type firstType = arguments[0].NetType;

            if (arguments.Any(item => item.NetType != firstType && !item.NetType.CanConvertToType(firstType)))
            {
                throw new LangException(lprp.Args.TextRange, 
                    string.Format(Messages.AllParametersToFunctionP0MustBeOfTheSameType.Text, lprp.Function.Name));
            }
        }

        AeArgument returnTypeSource = null;

        // The return type can come from the argument at the same position as a parameter flagged
        // UseForReturnType. That position is a parameter index, which lines up with the argument
        // index only up to a params array.
        int returnTypeElementIndex = function.Parameters.IndexOf(item => item.UseForReturnType);

        returnTypeSource = returnTypeElementIndex >= 0 ? (AeArgument)lprp.Args.Nodes[returnTypeElementIndex] : null;

        if (returnTypeSource != null)
        {
            lprp.NetType = returnTypeSource.Value.NetType;
            lprp.DataType = returnTypeSource.Value.DataType;
        }
    }

    /// <summary>
    /// The flags are tried in order and any match is accepted. Scalar accepts any path that is not
    /// an element. Element accepts an element path or a path whose last node is an element member.
    /// </summary>
    private bool IsPathCorrectForObjectType(ObjectPath path, PathObjectType objectType)
    {
        if (objectType == PathObjectType.None)
            return true;

        if (objectType.HasFlag(PathObjectType.Element) && path.IsElement)
            return true;

        if (objectType.HasFlag(PathObjectType.Child) && path.IsChild)
            return true;

        if (objectType.HasFlag(PathObjectType.Scalar) && ! path.IsElement)
            return true;

        if (objectType.HasFlag(PathObjectType.Element) && path.LastNode.MemberType == MemberType.Element)
            return true;

        return false;
    }

    private void TypeCheckFunction(AeFunction lprp)
    {
        string strID = lprp.Left.Token;

        // A null result means the name exists but no overload fits the arguments.
        IMetaFunction function = FindFunction(Interpreter.Functions, lprp);

        lprp.Function = function ??
                        throw new LangException(lprp.Left.TextRange, 
                            string.Format(Messages.InvalidArgumentsForFunctionP0.Text, strID));

        lprp.Left.ObjectType = RuleObjectType.Function;
        lprp.NetType = function.ReturnType;
        // The DataType is derived from the overload's .NET return type.
        lprp.DataType = lprp.NetType.GetDataTypeForNetType();
    }

    /// <summary>
    /// Resolution happens in two steps. An unknown name throws InvalidFunction here. A known name
    /// whose arguments fit no overload returns null, and the caller reports that case.
    /// </summary>
    private static IMetaFunction FindFunction(FunctionListCombined list, AeFunction lprp)
    {
        string strID = lprp.Left.Token;

        if (list.GetFunction(strID).ToArray().Length == 0)
        {
            throw new LangException(lprp.Left.TextRange, 
                Messages.InvalidFunction.Text + strID + ">");
        }

        return list.GetFunction(strID, lprp.Args.Nodes);
    }

    public override void Constant(AeConstant constant)
    {

        // Only the exact lowercase token "null" is treated as the null literal. It returns before
        // ObjectType is set, so that property keeps its prior value.
        if (constant.Token == "null")
        {
            constant.NetType = null;
            constant.DataType = DataType.Null;
            return;
        }

        else
        {
            constant.NetType = constant.NetType;
        }

        constant.ObjectType = RuleObjectType.Value;
    }

    /// <summary>
    /// A parent member-access node on NodeStack means this identifier is the right side of a dot
    /// and is resolved as a member of the left side. Otherwise it is a first node.
    /// </summary>
    public override void Identifier(AeIdentifier member)
    {
        // if this identifier is at a nested level, e.g. is part of a chain of identifiers joined
        // with dot (.) operator then we check if it is a member.
        // if there is no dot (.) operator preceding it then it will get handled in the CheckFirstNode method
        if (NodeStack.Count > 0 && NodeStack.Peek() is AeMemberAccess mbAccess)
        {
            // The left side must have metadata to hold members, and an element is a leaf with no
            // members of its own.
            if (mbAccess.Left.Meta == null)
            {
                throw new LangException(member.TextRange, string.Format(Messages.InvalidTokenP01.Text, member.Token));
            }
            
            if (mbAccess.Left.ObjectType == RuleObjectType.Element)
            {
                throw new LangException(member.TextRange, string.Format(Messages.P0IsNotAMemberOfP1.Text, member.Token, mbAccess.Left.Token));
            }
            
            CheckMember(mbAccess.Left, member);
        }
        else
        {
            TypeCheckFirstNode(member);
        }
    }

    /// <summary>
    /// Nothing may follow an object function. A member that is found extends the path. A member
    /// that is not found throws only when its ObjectType is Invalid.
    /// </summary>
    private void CheckMember(AeExpression container, AeExpression member)
    {
        if (container.ObjectType == RuleObjectType.ObjectFunction)
        {
            throw new LangException(member.TextRange, 
                string.Format(Messages.UnexpectedTokenAfterP0.Text, container.Token));
        }

        if (IsMember(container, member) && member.ObjectType != RuleObjectType.ObjectFunction)
        {
            SetMemberPath(container, member);
        }
        else
        {
            if (member.ObjectType == RuleObjectType.Invalid)
            {
                string parentTypeName = container is AeFunction function ? function.Left.Token : container.Expression;

                throw new LangException(member.TextRange, 
                    string.Format(Messages.P0IsNotAMemberOfP1.Text, member.Token, parentTypeName));
            }
        }
    }

    private void SetMemberPath(AeExpression container, AeExpression member)
    {
        // The path is moved rather than shared, because container.Path is cleared after the member
        // takes it over, so only the last node in a chain holds the path.
        member.Path = container.Path;
        AddMemberToPath(member);
        container.Path = null;
    }

    private void AddMemberToPath(AeExpression member)
    {
        // The node records the token, the member kind derived from ObjectType, and the index.
        var node = new ObjectPathNode(member.Token, AeExpression.GetMemberType(member.ObjectType), member.Index)
        {
            Meta = member.Meta, 
            Index = member.Index
        };

        if (node.MemberType == MemberType.Element)
        {
            // Element nodes resolve their element from Meta.Elements using Index, so Index must be
            // a valid position in that list.
            node.Element = node.Meta.Elements[node.Index];
        }

        member.Path.Nodes.Add(node);
    }

    /// <summary>
    /// Marks the identifier as a function, rejects functions without a return value, and pushes
    /// aggregates on AggregateStack. Derived visitors can override this.
    /// </summary>
    protected virtual void ProcessFunctionNode(AeIdentifier member)
    {    
        void ProcessFunctionNodeImp()
        {
            member.ObjectType = RuleObjectType.Function;
            var fn = Interpreter.Functions.GetFunction(member.Token).FirstOrDefault();

            if (fn != null)
            {
                if (fn.ReturnType == null || fn.ReturnType == typeof(void))
                {
                    throw new LangException(member.TextRange, 
                        string.Format(Messages.FunctionP0DoesNotReturnAValueAndCannotBeUsedInExpression.Text, member.Token));
                }
            }

            if (fn is IRuleFunction { IsAggregate: true } aggregateFunction)
            {
                AggregateStack.Push(aggregateFunction);
            }
        }

        if (member.IsFunction && Interpreter.IsFunction(member.Token))
        {
            ProcessFunctionNodeImp();
        }
    }

    /// <summary>
    /// Tries the candidates in a fixed order: function name, then container matching a context
    /// entry, then member of the default context, then any named context entry, and otherwise
    /// throws. A function name therefore wins over a member with the same name.
    /// </summary>
    private void TypeCheckFirstNode(AeIdentifier member)
    {
        void ProcessFunctionNode()
        {
            member.ObjectType = RuleObjectType.Function;
            var fn = Interpreter.Functions.GetFunction(member.Token).FirstOrDefault();

            if (fn != null)
            {
                if (fn.ReturnType == null || fn.ReturnType == typeof(void))
                {
                    throw new LangException(member.TextRange, 
                        string.Format(Messages.FunctionP0DoesNotReturnAValueAndCannotBeUsedInExpression.Text, member.Token));
                }
            }
            
            if (fn is IRuleFunction { IsAggregate: true } aggregateFunction)
            {
                AggregateStack.Push(aggregateFunction);
            }
        }

        void BuildPathForMember(NetContextEntry entry)
        {
            // The path starts with the default context node, followed by the member node.
            member.Path = BuildPath(entry);
            AddMemberToPath(member);
        }

        if (member.IsFunction && Interpreter.IsFunction(member.Token))
        {
            ProcessFunctionNode();
            return;
        }

        if (member.IsContainer && IsInContext(member))
        {
            return;
        }

        if (Interpreter.Context.Default != null && IsValidMember(member))
        {
            if (member.MemberType == MemberType.Child)
            {
                // A null Options passes this test, because null == false is false, so children are
                // allowed in paths.
                if (Interpreter.Options?.AllowChildrenInPaths == false)
                {
                    throw new LangException(member.TextRange, 
                        string.Format(Messages.ExpressionCannotContainACollectionElement.Text, member.Token));
                }
            }

            BuildPathForMember(Interpreter.Context.Default);
            return;
        }

        if (IsInContext(member))
        {
            return;
        }

        throw new LangException(member.TextRange, 
            string.Format(Messages.InvalidIdentifierP0.Text, member.Token));
    }

    private bool IsValidMember(AeIdentifier member)
    {
        return IsMember(Interpreter.Context.Default, member);
    }

    /// <summary>
    /// A metadata lookup rules out unknown names before the fuller RuleTypeChecker test runs.
    /// </summary>
    private bool IsMember(NetContextEntry entry, AeIdentifier member)
    {
        if (entry.Meta.GetMemberType(member.Token) == MemberType.Invalid)
        {
            return false;
        }

        return RuleTypeChecker.IsMember(entry, member, Interpreter);
    }

    private bool IsMember(AeExpression container, AeExpression member)
    {
        return RuleTypeChecker.IsMember(container, member, Interpreter);
    }

    /// <summary>
    /// The first context entry whose ObjectName equals the token exactly, case-sensitive, turns the
    /// identifier into a context object with a one-node path.
    /// </summary>
    private bool IsInContext(AeIdentifier member)
    {
        foreach (NetContextEntry entry in Interpreter.Context)
        {
            if (entry.ObjectName == member.Token)
            {
                member.NetType = entry.NetType;
                member.MemberType = MemberType.Context;
                member.Index = Interpreter.Context.IndexOf(entry);
                member.Meta = entry.Meta;
                member.ObjectType = RuleObjectType.Object;
                member.Path = BuildPath(entry);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds a one-node path that holds the entry's name, the Context member type, its position in
    /// the context and its metadata.
    /// </summary>
    private ObjectPath BuildPath(NetContextEntry entry)
    {
        var path = new ObjectPath();

        int index = Interpreter.Context.IndexOf(entry);
        path.Nodes.Add(new ObjectPathNode(entry.ObjectName, MemberType.Context, index));
        path.Nodes[0].Meta = entry.Meta;

        return path;
    }
    
    public override void Argument(AeArgument node)
    {
        // An argument with no value is left untyped.
        if (node.Value == null)
            return;
        
        node.NetType = node.Value.NetType;
        node.DataType = node.Value.DataType;
        node.ObjectType = node.Value.ObjectType;
    }
    
    /// <summary>
    /// True only when the left side is DateTime or DateTimeOffset and the right side is a string or
    /// a DateTimeOffset. A DateTime right side is not included.
    /// </summary>
    private bool IsDateType(AeBinaryOp binary)
    {
        if (binary.Left?.NetType == typeof(DateTime) || binary.Left?.NetType == typeof(DateTimeOffset))
        {
            return binary.Right?.NetType == typeof(string) || binary.Right?.NetType == typeof(DateTimeOffset);
        }

        return false;
    }
}
