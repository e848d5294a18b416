using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using System;
using System.Linq.Expressions;
using System.Reflection;
using Selmerel.Language;
using Selmerel.Parser;

namespace Selmerel.RulesEngine
{
    /// <summary>
    /// Compiles a parsed rule tree into a LINQ expression by post-order visiting: each node pops
    /// its operands' expressions from ExprStack and pushes its own result, so when the visit ends
    /// the finished expression is the single item on top.
    /// </summary>
    class GeneratorVisitor : AeVisitorBase
    {
        /// <summary>
        /// Shared across nested generators; its Parameters and Expressions are prepended to every
        /// compiled lambda, and InterpreterParam is the lambda's single input.
        /// </summary>
        readonly GenContext Context;
        /// <summary>
        /// Holds aggregate functions being visited; OnPushNode pushes one and OnPopNode pops it, so
        /// the top is the innermost aggregate.
        /// </summary>
        readonly Stack<AeFunction> AggregateFunctionStack = new Stack<AeFunction>();

        readonly Stack<Expression> ExprStack = new Stack<Expression>();
        /// <summary>
        /// The top interpreter decides which context items resolve; an aggregate pushes a child
        /// interpreter that also declares its collection anchor, and pops it again on leaving the
        /// aggregate node.
        /// </summary>
        readonly Stack<NetInterpreter> InterpreterStack = new Stack<NetInterpreter>();
        /// <summary>
        /// Holds data-object expressions that are not properties yet, so the next identifier in a
        /// navigation chain uses them as its container instead of the default data object.
        /// </summary>
        readonly Stack<Expression> MemberStack = new Stack<Expression>();
        const string STR_Context = "Context";
        const string STR_DataObject = "DataObject";

        public GeneratorVisitor(NetInterpreter interpreter)
        {
            InterpreterStack.Push(interpreter);
            Context = new GenContext(interpreter);
        }

        public GeneratorVisitor(NetInterpreter interpreter, GenContext context)
        {
            InterpreterStack.Push(interpreter);
            Context = context;
        }


        NetInterpreter Interpreter => InterpreterStack.Peek();

        /// <summary>
        /// Compiles a new delegate on each read, so callers should keep the result rather than read
        /// this property repeatedly.
        /// </summary>
        public Func<IRuntimeInterpreter, object> Func => CreateFunc(Expression);

        /// <summary>
        /// Valid only after a visit has run; on an empty stack Peek throws.
        /// </summary>
        public Expression Expression => ExprStack.Peek();

        AeFunction AggregateFunction => AggregateFunctionStack.Count == 0 ? null : AggregateFunctionStack.Peek();

        /// <summary>
        /// Context variables and setup statements run before the result, and the result is boxed so
        /// that every rule compiles to the same delegate type.
        /// </summary>
        public Func<IRuntimeInterpreter, object> CreateFunc(Expression exp)
        {
            return Expression.Lambda<Func<IRuntimeInterpreter, object>>(Expression.Block(Context.Parameters, Context.Expressions.Concat(new[] { Expression.Convert(exp, typeof(object)) })), Context.InterpreterParam).Compile();
        }

        protected override void RunVisitor(AlBase expr)
        {
            expr.Accept(this);
        }

        public override void BinaryOP(AeBinaryOp node)
        {
            // Numeric operators are handled elsewhere so that operand types can follow the matrix
            // row and division by zero can be guarded.
            if (node.Operator.IsNumericOperator())
            {
                DoNumericOperation(node);
                return;
            }

            AeBinaryOpType opType = GetBinaryOperatorType(node.Token);

            Expression expr;
            // Operands were pushed left first, so the right one comes off the stack first.
            var rhs = Pop();
            var lhs = Pop();

            // Comparisons box both sides and compare at run time, so mixed operand types need no
            // common static type here.
            var left = node.Operator.IsComparisonOperator() ? Convert(lhs, typeof(object)) : Convert(lhs, node.NetType);
            var right = node.Operator.IsComparisonOperator() ? Convert(rhs, typeof(object)) : Convert(rhs, node.NetType);

            switch (opType)
            {
                case AeBinaryOpType.Assign:
                    // Assignment uses the raw operands, because a converted left side may no
                    // longer be a writable expression.
                    expr = Expression.Assign(lhs, rhs);
                    break;
                case AeBinaryOpType.Like:
                case AeBinaryOpType.NotLike:
                case AeBinaryOpType.LessThan:
                case AeBinaryOpType.LessThanOrEqual:
                case AeBinaryOpType.GreaterThan:
                case AeBinaryOpType.GreaterThanOrEqual:
                case AeBinaryOpType.NotEqual:
                case AeBinaryOpType.Equal:
                case AeBinaryOpType.Is:
                case AeBinaryOpType.IsNot:
                    // Like, Is and the relational operators all pass through one runtime helper,
                    // which receives the operator kind as a constant.
                    expr = Expression.Call(typeof(ExpressionMethods).GetMethod("RunComparisonOperator"), left, right, Expression.Constant(opType));
                    break;
                case AeBinaryOpType.Or:
                    // OrElse and AndAlso short-circuit, so the right side is not evaluated once
                    // the left side settles the result.
                    expr = Expression.OrElse(left, right);
                    break;
                case AeBinaryOpType.And:
                    expr = Expression.AndAlso(left, right);
                    break;
                default: throw new ArgumentOutOfRangeException();
            }

            Push(expr);
        }


        void DoNumericOperation(AeBinaryOp node)
        {
            AeBinaryOpType opType = GetBinaryOperatorType(node.Token);

            Expression result;
            var rhs = Pop();
            var lhs = Pop();

            // The matrix row may widen each side on its own; with no row both sides use the node's
            // result type.
            var left = Convert(lhs, node.MatrixRow?.ModifiedLeft ?? node.NetType);
            var right = Convert(rhs, node.MatrixRow?.ModifiedRight ?? node.NetType);

            switch (opType)
            {
                // When the divisor equals the type's init value the result is the divisor itself,
                // so with that value at zero, 10 / 0 gives 0 and no exception is thrown.
                case AeBinaryOpType.Divide:
                    result =
                        Expression.Condition(Expression.Equal(right, Expression.Constant(TypeExtensionMethods.GetInitValue(node.NetType, true), node.NetType)), right, Expression.Divide(left, right));
                    break;
                // Same guard as Divide: 7 % 0 yields the divisor instead of throwing.
                case AeBinaryOpType.Modulo:
                    result =
                        Expression.Condition(Expression.Equal(right, Expression.Constant(TypeExtensionMethods.GetInitValue(node.NetType, true), node.NetType)), right, Expression.Modulo(left, right));
                    break;
                case AeBinaryOpType.Multiply:
                    result = Expression.Multiply(left, right);
                    break;
                case AeBinaryOpType.Minus:
                    result = Expression.Subtract(left, right);
                    break;
                case AeBinaryOpType.Plus:
                    // Text plus text becomes string.Concat; every other Plus is numeric addition
                    // on the converted operands.
                    if (node.Left.DataType == DataType.Text && node.Right.DataType == DataType.Text)
                    {
                        result = Expression.Call(typeof(string).GetMethod("Concat", new[] { typeof(string), typeof(string) }), left, right);
                    }
                    else
                    {
                        result = Expression.Add(left, right);
                    }
                    break;
                default:
                    throw new ArgumentException();
            }

            Push(result);
        }

        void Push(Expression expr)
        {
            ExprStack.Push(expr);
        }

        Expression Pop()
        {
            return ExprStack.Pop();
        }

        /// <summary>
        /// Pops count items but returns them in push order; if A, B, C were pushed, Pop(3) gives
        /// [A, B, C].
        /// </summary>
        Expression[] Pop(int count)
        {
            List<Expression> list = new List<Expression>();

            for (int i = 0; i < count; i++)
            {
                // Inserting at the front reverses the stack order back to source order.
                list.Insert(0, Pop());
            }

            return list.ToArray();
        }

        public override void UnaryOp(AeUnaryOp unary)
        {
            Expression value = Pop();
            value = Convert(value, unary.NetType);

            Expression exp;

            // Not is matched by the "!" token as well as by the operator kind.
            if (unary.Token == "!" || unary.Operator == AeUnaryOpType.Not)
            {
                exp = Expression.Not(value);
            }
            else
            {
                AeBinaryOpType op = GetBinaryOperatorType(unary.Token);
                if (op == AeBinaryOpType.Plus)
                {
                    exp = Expression.UnaryPlus(value);
                }
                else if (op == AeBinaryOpType.Minus)
                {
                    // Negation is written as 0 minus value, with 0 converted to the operand's
                    // type, so for an int 5 it computes 0 - 5 = -5.
                    exp = Expression.Subtract(Convert(Expression.Constant(0), value.Type), value);
                }
                else
                    throw new LangException("Invalid operator " + unary.Token);
            }
            Push(exp);
        }

        public override void Constant(AeConstant node)
        {
            PushConstant(node);
        }

        public void PushConstant(AeConstant node)
        {
            if (node.DataType == DataType.Text)
            {
                var str = (string)node.GetValue();
                Push(Expression.Constant(str, typeof(string)));
            }
            else
                if (node.GetValue() == null)
            {
                // A null constant of a value type is typed as Nullable of that type so it can
                // stand where a typed operand is expected; with no known type it becomes an object
                // null.
                Type constType = node.NetType == null ? typeof(object) : typeof(Nullable<>).MakeGenericType(node.NetType);
                Push(node.NetType == null || node.NetType.IsValueType
                    ? Expression.Constant(null, constType)
                    : Expression.Constant(node.GetValue(), Common.GetSystemType(node.DataType)));
            }
            else
                Push(Expression.Constant(node.GetValue(), Common.GetSystemType(node.DataType)));
        }

        public override void Indexer(AeIndexer node)
        {
            Expression index = Pop();
            Expression obj = Pop();

            // Pushes straight onto ExprStack, the same effect as Push.
            ExprStack.Push(Expression.ArrayIndex(obj, index));
        }

        public override void Function(AeFunction node)
        {
            IRuleFunction func = (IRuleFunction)node.Function;

            // A name starting with "$" is routed to a document function resolved at run time
            // through the invoker, before the If and raw-parameter checks.
            if (node.Left.Token.StartsWith("$"))
            {
                GenerateDocumentFunctionCall(node);
                return;
            }

            // If is built inline so that only the selected branch is evaluated.
            if (node.Left.Token == "If")
            {
                GenerateIfFunction(node);
                return;
            }

            if (func.AcceptsRawParams)
            {
                GenerateRawParameterFunction(node);
                return;
            }

            GenerateFunctionCall(node);
        }

        public override void InClause(AeInClause node)
        {
            // GetArgs discards the argument expressions already on the stack and rebuilds each
            // argument with its own generator, so the subject expression left underneath can be
            // popped next.
            var args = GetArgs(node.Args);

            for (int i = 0; i < args.Length; i++)
            {
                args[i] = Expression.Convert(args[i], typeof(object));
            }

            // The subject is popped after the arguments, because it was pushed before them.
            var expr = Expression.Convert(Pop(), typeof(object));
            var callexpr = Expression.Call(typeof(ExpressionMethods).GetMethod("RunInClause"), expr, Expression.NewArrayInit(typeof(object), args));

            Expression finalexpr;

            if (!node.IsNot)
            {
                finalexpr = callexpr;
            }
            else
            {
                finalexpr = Expression.Not(callexpr);
            }

            Push(finalexpr);
        }

        public override void Interpolated(AeInterpolated node)
        {
            // Each interpolation part is already on the stack in order; they are boxed and passed
            // as one object array.
            Expression[] args = Pop(node.Nodes.Count);
            Expression[] convertedArgs = new Expression[node.Nodes.Count];

            for (int i = 0; i < args.Length; i++)
            {
                convertedArgs[i] = Expression.Convert(args[i], typeof(object));
            }

            var expr = Expression.Call(typeof(ExpressionMethods).GetMethod("BuildInterpolated"), Expression.NewArrayInit(typeof(object), convertedArgs));

            Push(expr);
        }

        void GenerateFunctionCall(AeFunction node)
        {
            IRuleFunction function = (IRuleFunction)node.Function;

            if (function.IsAggregate)
            {
                var aggcall = GenerateAggregateCall(node, function);
                Push(aggcall);
                return;
            }

            if (function.Instance != null)
            {
                var cst = Expression.Constant(function.Instance);

                // With no source arguments and no declared parameters, the instance method is
                // called directly and the stack is left alone.
                if (node.Args == null || node.Args.Nodes.Count == 0)
                {
                    if (node.Function.Parameters.Count == 0)
                    {
                        Push(Expression.Call(Expression.Constant(function.Instance), function.MethodInfo));
                        return;
                    }
                }
                var methodParameters = GetParameters(node);
                Push(Expression.Call(cst, function.MethodInfo, methodParameters));
            }
            else
            {
                if (node.Args == null || node.Args.Nodes.Count == 0)
                {
                    Push(Expression.Call(function.MethodInfo));
                    return;
                }

                var methodParameters = GetParameters(node);
                Push(Expression.Call(function.MethodInfo, methodParameters));
            }
        }

        protected override void OnPushNode(AlBase tree)
        {
            // Only functions with a collection anchor start an aggregate scope; the child
            // interpreter copies every outer context entry and adds the anchor, so names inside
            // the aggregate resolve against the current collection item.
            if (tree is AeFunction lp && lp.CollectionAnchor != null)
            {
                AggregateFunctionStack.Push(lp);
                NetInterpreter inter = new NetInterpreter(false);

                foreach (NetContextEntry entry in Interpreter.Context)
                {
                    inter.Declare(entry.Meta.Name, entry.Meta, false);
                }

                inter.Declare(lp.CollectionAnchor.Meta.Name, lp.CollectionAnchor.Meta, true);
                InterpreterStack.Push(inter);
            }

            base.OnPushNode(tree);
        }

        protected override void OnPopNode(AlBase tree)
        {
            // Compares by reference, so only the node that opened the scope closes it.
            if (ReferenceEquals(tree, AggregateFunction))
            {
                AggregateFunctionStack.Pop();
                InterpreterStack.Pop();
            }

            base.OnPopNode(tree);
        }

        /// <summary>
        /// Each aggregate argument is compiled into its own delegate and captured as a constant, so
        /// RunAggregate can evaluate it once per collection item rather than once overall.
        /// </summary>
        Expression CreateDelegateForAggregateParameter(Expression expression)
        {
            var converted = Expression.Convert(expression, typeof(object));

            return Expression.Constant(
                Expression.Lambda<Func<IRuntimeInterpreter, object>>(
                    Expression.Block(Context.Parameters, Context.Expressions.Concat(new[] { converted })), Context.InterpreterParam).Compile());
        }

        MethodCallExpression GenerateAggregateCall(AeFunction node, IRuleFunction function)
        {
            var method = typeof(ExpressionMethods).GetMethod("RunAggregate");
            Expression[] parameters = GetParameters(node);
            var nativeTypeExpr = Expression.Constant(function.AggregateRuntimeType, typeof(Type));
            var localContext = Context.ScopeObject;
            var pathExpr = Expression.Constant(node.CollectionAnchor, typeof(ObjectPath));
            // Parameters are wrapped after GetParameters has converted them to the target method's
            // parameter types.
            var convertedParams = parameters.Select(CreateDelegateForAggregateParameter).ToArray();

            var expr = Expression.Call(method, Context.InterpreterParam, nativeTypeExpr, pathExpr, localContext, Expression.NewArrayInit(typeof(Func<IRuntimeInterpreter, object>), convertedParams));
            return expr;
        }

        public void GenerateRawParameterFunction(AeFunction node)
        {
            IRuleFunction function = (IRuleFunction)node.Function;
            // The evaluated arguments are thrown away; raw-parameter functions receive the
            // expressions that CodeGenerator2 builds from the argument nodes instead.
            Pop(node.Args.Nodes.Count);

            Expression[] args = new Expression[node.Args.Nodes.Count];

            for (int i = 0; i < args.Length; i++)
            {
                args[i] = new CodeGenerator2(Interpreter, node.Args.Nodes[i]).GeneratePartial(Context);
            }

            Push(Expression.Call(function.MethodInfo, args));
        }

        Expression[] GetParameters(AeFunction node)
        {
            var function = (IRuleFunction)node.Function;
            var csharpParams = function.MethodInfo.GetParameters();

            // Arguments are popped in source order; optional defaults and a context placeholder
            // slot are appended after them.
            var argExpressions = node.Args.Nodes.Count == 0 ? Array.Empty<Expression>() : Pop(node.Args.Nodes.Count);

            argExpressions = AddOptionalArguments(function, argExpressions);

            if (node.Function.Parameters.Any(item => item.IsContext))
            {
                // An empty slot is added for the context parameter; the loop fills it with the
                // interpreter context, because the C# parameter at that position has type
                // NetContext.
                argExpressions = argExpressions.Concat(new Expression[1]).ToArray();
            }

            var varLengthVars = new List<Expression>();

            Expression[] expressions = new Expression[function.Parameters.Count];

            for (int i = 0; i < argExpressions.Length; i++)
            {
                // Arguments beyond the declared parameters map onto the last one, which is where
                // variable-length arguments are collected.
                int j = (i >= function.Parameters.Count) ? function.Parameters.Count - 1 : i;

                ParameterInfo param = csharpParams[j];

                if (param.ParameterType == typeof(NetContext))
                {
                    expressions[i] = Context.InterpreterContext;
                    continue;
                }

                if (argExpressions[i].Type == param.ParameterType)
                {
                    expressions[i] = argExpressions[i];
                }
                else
                {
                    // Variable-length arguments are converted to the array's element type, not to
                    // the array type.
                    Type type = (i >= function.Parameters.Count - 1 && function.IsVariableLengthArgs)
                        ? param.ParameterType.GetElementType()
                        : param.ParameterType;

                    var converted = ConvertWithNullables(argExpressions[i], type);

                    if (j == function.Parameters.Count - 1 && function.IsVariableLengthArgs)
                    {
                        varLengthVars.Add(converted);
                    }
                    else
                    {
                        expressions[i] = converted;
                    }
                }
            }

            if (varLengthVars.Count > 0)
            {
                // The collected variable-length arguments replace the final slot with one array of
                // the last parameter's element type.
                expressions[expressions.Length - 1] = Expression.NewArrayInit(function.Parameters[function.Parameters.Count - 1].Type.GetElementType(), varLengthVars.ToArray());
            }

            return expressions;
        }

        Expression[] GetArgs(AeArguments @params)
        {
            Pop(@params.Nodes.Count);

            Expression[] args = new Expression[@params.Nodes.Count];

            for (int i = 0; i < args.Length; i++)
            {
                args[i] = new CodeGenerator2(Interpreter, @params.Nodes[i]).GeneratePartial(Context);
            }

            return args;
        }

        static Expression[] AddOptionalArguments(IRuleFunction function, Expression[] args)
        {
            // Defaults are not added for variable-length functions, when the count already
            // matches, or when only the context parameter is missing, because GetParameters
            // supplies that one.
            if (function.IsVariableLengthArgs
                || args.Length == function.Parameters.Count
                || ((args.Length + 1 == function.Parameters.Count) && function.Parameters.Any(item => item.IsContext)))
            {
                return args;
            }

            var csharpParams = function.MethodInfo.GetParameters();
            var optionals = new Expression[function.Parameters.Count - args.Length];

            for (int i = 0; i < optionals.Length; i++)
            {
                // Defaults are read from the C# parameters that follow the supplied arguments, in
                // order.
                var param = csharpParams[i + args.Length];
                optionals[i] = Convert(Expression.Constant(param.DefaultValue), param.ParameterType);
            }

            args = args.Concat(optionals).ToArray();

            return args;
        }

        static Expression ConvertWithNullables(Expression value, Type netType)
        {
            MethodInfo mi = netType.GetConvertMethod();

            if (mi == null)
            {
                return Expression.Convert(value, netType);
            }

            // The value returned when the input is null: a typed null for nullable value types,
            // the init value for other value types, and null for reference types.
            var initializeExpr = netType.IsNullable() && netType.GetUnderlyingNullableType().IsValueType
                ? (Expression)Expression.Convert(Expression.Constant(null, netType), netType)
                : netType.IsValueType
                    ? Expression.Constant(TypeExtensionMethods.GetInitValue(netType, true))
                    : Expression.Constant(null, netType);

            Expression conversionExpr = Expression.Call(mi, Convert(value, typeof(object)));

            if (netType.IsNullable() && netType.GetUnderlyingNullableType() == conversionExpr.Type)
            {
                conversionExpr = Expression.Convert(conversionExpr, netType);
            }
            else
            {
                conversionExpr = conversionExpr.Type == netType ? conversionExpr : Expression.Convert(conversionExpr, netType);
            }

            // A value-type input cannot be null, so no null check is wrapped around it.
            if (value.Type.IsValueType)
            {
                return conversionExpr;
            }
            else
            {
                return Expression.Condition(Expression.Equal(value, Expression.Constant(null)), initializeExpr, conversionExpr);
            }
        }

        void GenerateDocumentFunctionCall(AeFunction lprp)
        {
            var invoker = Expression.Property(Context.InterpreterParam, "invoker");
            Expression[] parameters = Pop(lprp.Args.Nodes.Count);

            var name = Expression.Constant(lprp.Left.Token);

            // The function name goes first in the array, followed by the boxed arguments in source
            // order.
            Expression[] @params = new Expression[parameters.Length + 1];
            @params[0] = name;

            for (int i = 0; i < parameters.Length; i++)
            {
                @params[i + 1] = Expression.Convert(parameters[i], typeof(object));
            }

            var method = typeof(IFunctionInvoker).GetMethod("Invoke");
            var containerExpr = Expression.NewArrayInit(typeof(object), @params);

            Push(Expression.Call(invoker, method, containerExpr));
        }


        void GenerateIfFunction(AeFunction node)
        {
            // Takes exactly three arguments in order: condition, value if true, value if false.
            Expression[] args = Pop(node.Args.Nodes.Count);

            var condition = args[0];
            var ifTrue = args[1];
            var ifFalse = args[2];

            var isTrue = Expression.Call(typeof(ExpressionMethods).GetMethod("IsTrue"), Expression.Convert(condition, typeof(object)));

            // Both branches write to the shared Result variable and the block yields it, which
            // lets branches of different types produce one object result.
            var trueChunk = Expression.Assign(Context.Result, Convert(ifTrue, typeof(object)));
            var falseChunk = Expression.Assign(Context.Result, Convert(ifFalse, typeof(object)));
            var helper = Expression.Block(Expression.IfThenElse(isTrue, trueChunk, falseChunk), Context.Result);

            Push(helper);
        }

        public override void MemberAccess(AeMemberAccess node)
        {
        }

        public override void Argument(AeArgument node)
        {
            // For a global path parameter, the path itself is passed as a text constant rather
            // than evaluating the argument.
            if (node.Parameter?.PathObjectType == Language.PathObjectType.Global)
            {
                ObjectPath path = node.Value.Path;
                var constId = new AeConstant(path, DataType.Text, false);
                Constant(constId);
            }
            else
            {
                base.Argument(node);
            }
        }

        public override void Identifier(AeIdentifier node)
        {
            Expression exp;

            if (node.MemberType == MemberType.ContextItem)
            {
                exp = GenerateContextItem(node.Token);
            }
            else if (MemberStack.Count == 0)
            {
                // Could be a function
                if (node.ObjectType == RuleObjectType.Function)
                    return;

                // Default declaration (variable or in/out parameter)
                exp = GenerateMember(Context.DefaultDataObject, node);
            }
            else
            {
                exp = GenerateMember(MemberStack.Pop(), node);
            }

            // Only a property finishes a chain and is pushed as a value; any other member becomes
            // the container for the next identifier.
            if (node.MemberType == MemberType.Property)
            {
                Push(exp);
            }
            else
            {
                MemberStack.Push(exp);
            }
        }

        Expression GenerateContextItem(string token)
        {
            NetContextEntry entry = Interpreter.Context[token];
            MethodInfo method = typeof(NetContext).GetMethod("GetByIndex");

            // The entry is read by its index in the interpreter context at compile time, so the
            // runtime context must keep the same entry order.
            var expr = Expression.PropertyOrField(Expression.Call(Expression.PropertyOrField(Context.InterpreterParam, STR_Context),
                    method, Expression.Constant(Interpreter.Context.IndexOf(entry))), STR_DataObject);

            return expr;
        }

        Expression GenerateMember(Expression container, AeExpression member)
        {
            Expression expr;

            switch (member.ObjectType)
            {
                case RuleObjectType.Collection:
                    expr = GetChild(container, member.Index);
                    break;
                case RuleObjectType.Parent:
                    expr = GetParent(container);
                    break;
                case RuleObjectType.Element:
                    expr = GetElement(container, member.Index);
                    break;
                case RuleObjectType.EmbeddedObject:
                    expr = GetReferenced(container, member.Index);
                    break;
                case RuleObjectType.Message:
                    expr = GetMessage(container);
                    break;
                default:
                    throw new LangException(member.TextRange,
                        string.Format("Invalid object <{0}> type found", member.ObjectType));
            }
            return expr;
        }

        static Expression GetChild(Expression container, int index)
        {
            MethodInfo method = typeof(IDataObject).GetMethod("GetChild", new Type[] { typeof(int) });
            return Expression.Call(container, method, Expression.Constant(index));
        }

        static Expression GetParent(Expression container)
        {
            var parent = Expression.PropertyOrField(container, "Parent");
            var nullObject = Expression.PropertyOrField(Expression.PropertyOrField(parent, "Meta"), "NullObject");
            // A missing parent is replaced by the NullObject from the parent's meta, so navigation
            // can continue past the top of the tree.
            return Expression.Condition(Expression.Equal(parent, Expression.Constant(null)), nullObject, parent);
        }

        Expression GetElement(Expression container, int index)
        {
            MethodInfo method = typeof(IDataObject).GetMethod("GetValue", new Type[] { typeof(int) });
            return Expression.Call(container, method, Expression.Constant(index));
        }

        static Expression Convert(Expression valueToConvert, Type netType)
        {
            // Parameters and nulls already typed as object are returned unchanged, which avoids a
            // redundant boxing conversion.
            if (valueToConvert is ParameterExpression && netType == typeof(object))
                return valueToConvert;

            if (valueToConvert is ConstantExpression ce && ce.Value == null && netType == typeof(object))
                return Expression.Constant(null, typeof(object));

            var effectiveValue = valueToConvert;

            // A Nullable operand is unwrapped with GetValueOrDefault, so a null turns into the
            // underlying default value before conversion.
            if (effectiveValue.Type.IsGenericType && effectiveValue.Type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                var method = effectiveValue.Type.GetMethod("GetValueOrDefault", Array.Empty<Type>());
                effectiveValue = Expression.Call(effectiveValue, method);
            }

            if (effectiveValue.Type == netType)
                return effectiveValue;

            // Types that have a registered converter go through it on a boxed value; all other
            // types use a plain cast.
            MethodInfo mi = netType.GetConvertMethod();

            if (mi == null)
            {
                return Expression.Convert(effectiveValue, netType);
            }

            var conversionExpr = Expression.Call(mi, Convert(effectiveValue, typeof(object)));

            if (effectiveValue.Type.IsValueType)
            {
                return conversionExpr;
            }

            var defaultValueExpr = !netType.IsValueType ?
                (Expression)Expression.Constant(null, netType)
                : Expression.Constant(TypeExtensionMethods.GetInitValue(netType, true));

            // Reference-type input is checked for null first, giving null or the init value
            // instead of calling the converter.
            return Expression.Condition(Expression.Equal(effectiveValue, Expression.Constant(null)), defaultValueExpr, conversionExpr);
        }

        static Expression GetReferenced(Expression container, int index)
        {
            MethodInfo method = typeof(IDataObject).GetMethod("GetReferenced", new Type[] { typeof(int) });
            return Expression.Call(container, method, Expression.Constant(index));
        }

        static Expression GetMessage(Expression container)
        {
            return Expression.Call(container, typeof(IMetaObject).GetMethod("Messages"));
        }

        internal static AeBinaryOpType GetBinaryOperatorType(string token)
        {
            AeBinaryOpType opType;

            // Matching ignores case, so "AND", "And" and "and" all give And; multi-word tokens
            // must use one space, as in "not like".
            switch (token.ToLower())
            {
                case ">": opType = AeBinaryOpType.GreaterThan; break;
                case "<": opType = AeBinaryOpType.LessThan; break;
                case "=": opType = AeBinaryOpType.Equal; break;
                case "<=": opType = AeBinaryOpType.LessThanOrEqual; break;
                case ">=": opType = AeBinaryOpType.GreaterThanOrEqual; break;
                case "<>":
                case "!=": opType = AeBinaryOpType.NotEqual; break;
                case "+": opType = AeBinaryOpType.Plus; break;
                case "-": opType = AeBinaryOpType.Minus; break;
                case "*": opType = AeBinaryOpType.Multiply; break;
                case "/": opType = AeBinaryOpType.Divide; break;
                case "%": opType = AeBinaryOpType.Modulo; break;
                case "and": opType = AeBinaryOpType.And; break;
                case "or": opType = AeBinaryOpType.Or; break;
                case "is": opType = AeBinaryOpType.Is; break;
                case "is not": opType = AeBinaryOpType.IsNot; break;
                case "like": opType = AeBinaryOpType.Like; break;
                case "not like": opType = AeBinaryOpType.NotLike; break;
                default: throw new LangException("Unsupported operator <" + token + ">.");
            }

            return opType;
        }
    }
}
