/*
 * Turns a parsed rule expression tree into a LINQ expression tree and compiles it into a delegate
 * that takes an IRuntimeInterpreter and returns an object. The base visitor walks the tree and
 * calls one method per node kind; each method pops the expressions already built for the node's
 * operands from ExprStack and pushes the combined expression. Identifier chains build up on
 * MemberStack until an element value is reached, which then moves onto ExprStack. Aggregate
 * functions open a nested scope: OnPushNode pushes a new interpreter and OnPopNode pops it when
 * that function node is left. Each aggregate argument is compiled into its own delegate so that
 * RunAggregate can evaluate it at run time.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using System;
using System.Linq.Expressions;
using LinqExpression = System.Linq.Expressions.Expression;
using System.Reflection;
using Selmerel.Parser;

namespace Selmerel.RulesEngine
{
    class GeneratorVisitor : AeVisitorBase
    {
        /// <summary>
        /// Shared generation state: the interpreter parameter, the block variables and expressions
        /// placed before the result, the result variable and the default data object.
        /// </summary>
        readonly GenContext Context;
        /// <summary>
        /// Aggregate function nodes whose scope is open, innermost on top; OnPopNode matches
        /// against the top by reference.
        /// </summary>
        readonly Stack<AeFunction> AggregateFunctionStack = new Stack<AeFunction>();

        /// <summary>
        /// Operand stack: every visit pops its operands and pushes exactly one result, so after a
        /// full walk the finished expression is on top.
        /// </summary>
        readonly Stack<LinqExpression> ExprStack = new Stack<LinqExpression>();
        /// <summary>
        /// The top entry is the interpreter in scope; each aggregate with a collection anchor
        /// pushes one that also declares the anchor.
        /// </summary>
        readonly Stack<NetInterpreter> InterpreterStack = new Stack<NetInterpreter>();
        /// <summary>
        /// Partial member-access chains: a container expression waits here until the next
        /// identifier in the chain pops it.
        /// </summary>
        readonly Stack<LinqExpression> MemberStack = new Stack<LinqExpression>();
        /// <summary>
        /// Member names read by reflection when building a context item access; they must match the
        /// members of the interpreter's Context and of the entry it returns.
        /// </summary>
        const string STR_Context = "Context";
        const string STR_DataObject = "DataObject";

        public GeneratorVisitor(NetInterpreter interpreter)
        {
            InterpreterStack.Push(interpreter);
            // A new GenContext is built from the interpreter; the other constructor shares a
            // context that the caller already has.
            Context = new GenContext(interpreter);
        }

        public GeneratorVisitor(NetInterpreter interpreter, GenContext context)
        {
            InterpreterStack.Push(interpreter);
            Context = context;
        }


        NetInterpreter Interpreter => InterpreterStack.Peek();

        /// <summary>
        /// Each read builds and compiles the lambda again from the top of ExprStack.
        /// </summary>
        public Func<IRuntimeInterpreter, object> Func => CreateFunc(Expression);

        public LinqExpression Expression => ExprStack.Peek();

        AeFunction AggregateFunction => AggregateFunctionStack.Count == 0 ? null : AggregateFunctionStack.Peek();

        /// <summary>
        /// The block declares Context.Parameters as locals, runs Context.Expressions first, and
        /// ends with exp boxed to object, so that boxed value is what the delegate returns.
        /// </summary>
        public Func<IRuntimeInterpreter, object> CreateFunc(LinqExpression exp)
        {
            return LinqExpression.Lambda<Func<IRuntimeInterpreter, object>>(LinqExpression.Block(Context.Parameters, Context.Expressions.Concat(new[] { LinqExpression.Convert(exp, typeof(object)) })), Context.InterpreterParam).Compile();
        }

        protected override void RunVisitor(AlBase expr)
        {
            expr.Accept(this);
        }

        /// <summary>
        /// Numeric operators leave early; all other operators pop two operands, where the right one
        /// comes off first because it was pushed last.
        /// </summary>
        public override void BinaryOP(AeBinaryOp node)
        {
            if (TypeChecker2.IsNumericOperator(node.Operator))
            {
                DoNumericOperation(node);
                return;
            }

            AeBinaryOpType opType = GetBinaryOperatorType(node.Token);

            LinqExpression expr;
            var rhs = Pop();
            var lhs = Pop();

            // Comparison operands are boxed to object because RunComparisonOperator receives both
            // as object together with the operator kind; And and Or convert to the node's type
            // instead.
            var left = TypeChecker2.IsComparisonOperator(node.Operator) ? Convert(lhs, typeof(object)) : Convert(lhs, node.NetType);
            var right = TypeChecker2.IsComparisonOperator(node.Operator) ? Convert(rhs, typeof(object)) : Convert(rhs, node.NetType);

            switch (opType)
            {
                case AeBinaryOpType.Assign:
                    // Assign uses the unconverted operands, so the left side has to be an
                    // expression that can be assigned to.
                    expr = LinqExpression.Assign(lhs, rhs);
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
                    expr = LinqExpression.Call(typeof(ExpressionMethods).GetMethod("RunComparisonOperator"), left, right, LinqExpression.Constant(opType));
                    break;
                case AeBinaryOpType.Or:
                    // OrElse and AndAlso short-circuit: the right side runs only when the left
                    // side does not settle the result.
                    expr = LinqExpression.OrElse(left, right);
                    break;
                case AeBinaryOpType.And:
                    expr = LinqExpression.AndAlso(left, right);
                    break;
                default: throw new ArgumentOutOfRangeException();
            }

            Push(expr);
        }


        /// <summary>
        /// Each operand is converted to the type that the node's matrix row gives for its side, or
        /// to the node's own type when there is no row.
        /// </summary>
        void DoNumericOperation(AeBinaryOp node)
        {
            AeBinaryOpType opType = GetBinaryOperatorType(node.Token);

            LinqExpression result;
            var rhs = Pop();
            var lhs = Pop();

            var left = Convert(lhs, node.MatrixRow?.ModifiedLeft ?? node.NetType);
            var right = Convert(rhs, node.MatrixRow?.ModifiedRight ?? node.NetType);

            switch (opType)
            {
                // When the divisor equals the value GetInitValue gives for the node's type, the
                // condition returns the divisor itself and Divide is never run.
                case AeBinaryOpType.Divide:
                    result =
                        LinqExpression.Condition(LinqExpression.Equal(right, LinqExpression.Constant(TypeExtensionMethods.GetInitValue(node.NetType, true), node.NetType)), right, LinqExpression.Divide(left, right));
                    break;
                // The same guard as for division: a divisor equal to the initial value is returned
                // in place of the remainder.
                case AeBinaryOpType.Modulo:
                    result =
                        LinqExpression.Condition(LinqExpression.Equal(right, LinqExpression.Constant(TypeExtensionMethods.GetInitValue(node.NetType, true), node.NetType)), right, LinqExpression.Modulo(left, right));
                    break;
                case AeBinaryOpType.Multiply:
                    result = LinqExpression.Multiply(left, right);
                    break;
                case AeBinaryOpType.Minus:
                    result = LinqExpression.Subtract(left, right);
                    break;
                case AeBinaryOpType.Plus:
                    // Plus is a string concatenation only when both operand nodes are strings; in
                    // every other case it is an arithmetic Add on the converted operands.
                    if (node.Left.DataType == DataType.String && node.Right.DataType == DataType.String)
                    {
                        result = LinqExpression.Call(typeof(string).GetMethod("Concat", new[] { typeof(string), typeof(string) }), left, right);
                    }
                    else
                    {
                        result = LinqExpression.Add(left, right);
                    }
                    break;
                default:
                    throw new ArgumentException();
            }

            Push(result);
        }

        void Push(LinqExpression expr)
        {
            ExprStack.Push(expr);
        }

        LinqExpression Pop()
        {
            return ExprStack.Pop();
        }

        /// <summary>
        /// Pops count operands and puts them back in source order: after a, b and c were pushed,
        /// the pops give c, b, a, and inserting each at index 0 gives [a, b, c].
        /// </summary>
        LinqExpression[] Pop(int count)
        {
            List<LinqExpression> list = new List<LinqExpression>();

            for (int i = 0; i < count; i++)
            {
                list.Insert(0, Pop());
            }

            return list.ToArray();
        }

        /// <summary>
        /// The operand is first converted to the node's type, so Not, UnaryPlus and negation all
        /// work on that type.
        /// </summary>
        public override void UnaryOp(AeUnaryOp unary)
        {
            LinqExpression value = Pop();
            value = Convert(value, unary.NetType);

            LinqExpression exp;

            // A "!" token and the Not operator kind lead to the same logical or bitwise Not.
            if (unary.Token == "!" || unary.Operator == AeUnaryOpType.Not)
            {
                exp = LinqExpression.Not(value);
            }
            else
            {
                AeBinaryOpType op = GetBinaryOperatorType(unary.Token);
                if (op == AeBinaryOpType.Plus)
                {
                    exp = LinqExpression.UnaryPlus(value);
                }
                else if (op == AeBinaryOpType.Minus)
                {
                    // Negation is written as 0 minus the value, with the 0 converted to the
                    // operand's type; for an int operand 5 this gives 0 - 5 = -5.
                    exp = LinqExpression.Subtract(Convert(LinqExpression.Constant(0), value.Type), value);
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
            // Strings are always typed as string, so a null string stays a string-typed constant.
            if (node.DataType == DataType.String)
            {
                var str = (string)node.GetValue();
                Push(LinqExpression.Constant(str, typeof(string)));
            }
            else
                if (node.GetValue() == null)
            {
                // A null with no NetType becomes an object-typed null; for a value type NetType
                // the null is typed as the Nullable of that type, for example int? for int.
                Type constType = node.NetType == null ? typeof(object) : typeof(Nullable<>).MakeGenericType(node.NetType);
                Push(node.NetType == null || node.NetType.IsValueType
                    ? LinqExpression.Constant(null, constType)
                    : LinqExpression.Constant(node.GetValue(), Common.GetSystemType(node.DataType)));
            }
            else
                Push(LinqExpression.Constant(node.GetValue(), Common.GetSystemType(node.DataType)));
        }

        public override void Indexer(AeIndexer node)
        {
            // The index is pushed after the array, so it comes off the stack first.
            LinqExpression index = Pop();
            LinqExpression obj = Pop();

            ExprStack.Push(LinqExpression.ArrayIndex(obj, index));
        }

        /// <summary>
        /// Routing happens in order: tokens starting with "$" become document function calls, "If"
        /// becomes a conditional, then functions that accept raw parameters, and the rest become
        /// direct method calls.
        /// </summary>
        public override void Function(AeFunction node)
        {
            IRuleFunction func = (IRuleFunction)node.Function;

            if (node.Left.Token.StartsWith("$"))
            {
                GenerateDocumentFunctionCall(node);
                return;
            }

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

        /// <summary>
        /// The list items are rebuilt by GetArgs; the tested value was pushed before them, so it is
        /// popped only after they are.
        /// </summary>
        public override void InClause(AeInClause node)
        {
            var args = GetArgs(node.Args);

            for (int i = 0; i < args.Length; i++)
            {
                args[i] = LinqExpression.Convert(args[i], typeof(object));
            }

            var expr = LinqExpression.Convert(Pop(), typeof(object));
            // RunInClause gets the boxed value and an object array of the boxed items; for the NOT
            // form the call is wrapped in Not.
            var callexpr = LinqExpression.Call(typeof(ExpressionMethods).GetMethod("RunInClause"), expr, LinqExpression.NewArrayInit(typeof(object), args));

            LinqExpression finalexpr;

            if (!node.IsNot)
            {
                finalexpr = callexpr;
            }
            else
            {
                finalexpr = LinqExpression.Not(callexpr);
            }

            Push(finalexpr);
        }

        public override void Interpolated(AeInterpolated node)
        {
            // One expression per interpolated part is popped in source order, boxed, and passed as
            // an object array to BuildInterpolated.
            LinqExpression[] args = Pop(node.Nodes.Count);
            LinqExpression[] convertedArgs = new LinqExpression[node.Nodes.Count];

            for (int i = 0; i < args.Length; i++)
            {
                convertedArgs[i] = LinqExpression.Convert(args[i], typeof(object));
            }

            var expr = LinqExpression.Call(typeof(ExpressionMethods).GetMethod("BuildInterpolated"), LinqExpression.NewArrayInit(typeof(object), convertedArgs));

            Push(expr);
        }

        void GenerateFunctionCall(AeFunction node)
        {
            IRuleFunction function = (IRuleFunction)node.Function;

            // Aggregates are handed to RunAggregate instead of being called directly, so that
            // their arguments can be evaluated once per collection item.
            if (function.IsAggregate)
            {
                var aggcall = GenerateAggregateCall(node, function);
                Push(aggcall);
                return;
            }

            // Instance methods are called on the function's instance, embedded as a constant;
            // static methods are called without a target.
            if (function.Instance != null)
            {
                var cst = LinqExpression.Constant(function.Instance);

                // A call with no arguments skips GetParameters only when the function also
                // declares no parameters; otherwise GetParameters still runs to supply defaults
                // and the context.
                if (node.Args == null || node.Args.Nodes.Count == 0)
                {
                    if (node.Function.Parameters.Count == 0)
                    {
                        Push(LinqExpression.Call(LinqExpression.Constant(function.Instance), function.MethodInfo));
                        return;
                    }
                }
                var methodParameters = GetParameters(node);
                Push(LinqExpression.Call(cst, function.MethodInfo, methodParameters));
            }
            else
            {
                if (node.Args == null || node.Args.Nodes.Count == 0)
                {
                    Push(LinqExpression.Call(function.MethodInfo));
                    return;
                }

                var methodParameters = GetParameters(node);
                Push(LinqExpression.Call(function.MethodInfo, methodParameters));
            }
        }

        /// <summary>
        /// Entering a function with a collection anchor opens a scope: a new interpreter declares
        /// every entry of the current context again and then declares the anchor with the flag set
        /// to true.
        /// </summary>
        protected override void OnPushNode(AlBase tree)
        {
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

        /// <summary>
        /// The scope closes only when the node being left is the same object as the innermost open
        /// aggregate, so scopes nest in the same order as the tree.
        /// </summary>
        protected override void OnPopNode(AlBase tree)
        {
            if (ReferenceEquals(tree, AggregateFunction))
            {
                AggregateFunctionStack.Pop();
                InterpreterStack.Pop();
            }

            base.OnPopNode(tree);
        }

        /// <summary>
        /// Compiles the argument into a separate delegate over the same interpreter parameter and
        /// shared block, then embeds that delegate as a constant instead of inlining the
        /// expression.
        /// </summary>
        LinqExpression CreateDelegateForAggregateParameter(LinqExpression expression)
        {
            var converted = LinqExpression.Convert(expression, typeof(object));

            return LinqExpression.Constant(
                LinqExpression.Lambda<Func<IRuntimeInterpreter, object>>(
                    LinqExpression.Block(Context.Parameters, Context.Expressions.Concat(new[] { converted })), Context.InterpreterParam).Compile());
        }

        /// <summary>
        /// RunAggregate receives the interpreter parameter, the aggregate's runtime type, the
        /// collection anchor path, the scope object and one compiled delegate per argument.
        /// </summary>
        MethodCallExpression GenerateAggregateCall(AeFunction node, IRuleFunction function)
        {
            var method = typeof(ExpressionMethods).GetMethod("RunAggregate");
            LinqExpression[] parameters = GetParameters(node);
            var nativeTypeExpr = LinqExpression.Constant(function.AggregateRuntimeType, typeof(Type));
            var localContext = Context.ScopeObject;
            var pathExpr = LinqExpression.Constant(node.CollectionAnchor, typeof(ObjectPath));
            var convertedParams = parameters.Select(CreateDelegateForAggregateParameter).ToArray();

            var expr = LinqExpression.Call(method, Context.InterpreterParam, nativeTypeExpr, pathExpr, localContext, LinqExpression.NewArrayInit(typeof(Func<IRuntimeInterpreter, object>), convertedParams));
            return expr;
        }

        /// <summary>
        /// The argument expressions already built by the walk are popped and dropped; each argument
        /// node is then generated again on its own with CodeGenerator2, using the interpreter in
        /// scope and the shared context.
        /// </summary>
        public void GenerateRawParameterFunction(AeFunction node)
        {
            IRuleFunction function = (IRuleFunction)node.Function;
            Pop(node.Args.Nodes.Count);

            LinqExpression[] args = new LinqExpression[node.Args.Nodes.Count];

            for (int i = 0; i < args.Length; i++)
            {
                args[i] = new CodeGenerator2(Interpreter, node.Args.Nodes[i]).GeneratePartial(Context);
            }

            Push(LinqExpression.Call(function.MethodInfo, args));
        }

        /// <summary>
        /// Matches the popped argument expressions to the method's parameters, filling in defaults,
        /// the context argument and a packed array for variable-length arguments.
        /// </summary>
        LinqExpression[] GetParameters(AeFunction node)
        {
            var function = (IRuleFunction)node.Function;
            var csharpParams = function.MethodInfo.GetParameters();

            // With no arguments nothing is popped; otherwise the arguments come off the stack in
            // source order.
            var argExpressions = node.Args.Nodes.Count == 0 ? Array.Empty<LinqExpression>() : Pop(node.Args.Nodes.Count);

            argExpressions = AddOptionalArguments(function, argExpressions);

            // A null placeholder is appended for the context parameter; the loop below replaces it
            // with Context.InterpreterContext where the parameter type is NetContext.
            if (node.Function.Parameters.Any(item => item.IsContext))
            {
                argExpressions = argExpressions.Concat(new LinqExpression[1]).ToArray();
            }

            var varLengthVars = new List<LinqExpression>();

            LinqExpression[] expressions = new LinqExpression[function.Parameters.Count];

            // For example, with parameters (int a, NetContext ctx) and one argument, the
            // placeholder makes two entries: entry 0 is converted to int and entry 1 becomes the
            // interpreter context.
            for (int i = 0; i < argExpressions.Length; i++)
            {
                // Arguments past the declared parameter count all map to the last parameter, which
                // is the variable-length one.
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
                    // Arguments at or after the last parameter of a variable-length function are
                    // converted to the array's element type, not to the array type.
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
                // The collected variable-length arguments are packed into one new array of the
                // last parameter's element type, placed in the last slot.
                expressions[expressions.Length - 1] = LinqExpression.NewArrayInit(function.Parameters[function.Parameters.Count - 1].Type.GetElementType(), varLengthVars.ToArray());
            }

            return expressions;
        }

        /// <summary>
        /// Works like GenerateRawParameterFunction: the arguments already built are popped and
        /// discarded, and each argument node is generated again.
        /// </summary>
        LinqExpression[] GetArgs(AeArguments @params)
        {
            Pop(@params.Nodes.Count);

            LinqExpression[] args = new LinqExpression[@params.Nodes.Count];

            for (int i = 0; i < args.Length; i++)
            {
                args[i] = new CodeGenerator2(Interpreter, @params.Nodes[i]).GeneratePartial(Context);
            }

            return args;
        }

        /// <summary>
        /// No defaults are added when the function takes variable-length arguments, when every
        /// parameter already has an argument, or when only the context parameter is missing.
        /// </summary>
        static LinqExpression[] AddOptionalArguments(IRuleFunction function, LinqExpression[] args)
        {
            if (function.IsVariableLengthArgs
                || args.Length == function.Parameters.Count
                || ((args.Length + 1 == function.Parameters.Count) && function.Parameters.Any(item => item.IsContext)))
            {
                return args;
            }

            var csharpParams = function.MethodInfo.GetParameters();
            // For example, with three parameters and one argument, the defaults of method
            // parameters 1 and 2 are appended, each converted to its parameter's type.
            var optionals = new LinqExpression[function.Parameters.Count - args.Length];

            for (int i = 0; i < optionals.Length; i++)
            {
                var param = csharpParams[i + args.Length];
                optionals[i] = Convert(LinqExpression.Constant(param.DefaultValue), param.ParameterType);
            }

            args = args.Concat(optionals).ToArray();

            return args;
        }

        /// <summary>
        /// Unlike Convert, this keeps a nullable source as it is and can produce a nullable target
        /// type.
        /// </summary>
        static LinqExpression ConvertWithNullables(LinqExpression value, Type netType)
        {
            // Without a conversion method from GetConvertMethod, a plain LINQ cast is used.
            MethodInfo mi = netType.GetConvertMethod();

            if (mi == null)
            {
                return LinqExpression.Convert(value, netType);
            }

            // A null source is replaced by a typed null for a nullable value type or a reference
            // type, and by GetInitValue's value for a plain value type.
            var initializeExpr = netType.IsNullable() && netType.GetUnderlyingNullableType().IsValueType
                ? (LinqExpression)LinqExpression.Convert(LinqExpression.Constant(null, netType), netType)
                : netType.IsValueType
                    ? LinqExpression.Constant(TypeExtensionMethods.GetInitValue(netType, true))
                    : LinqExpression.Constant(null, netType);

            LinqExpression conversionExpr = LinqExpression.Call(mi, Convert(value, typeof(object)));

            // When the conversion method returns the underlying type of a nullable target, the
            // result is wrapped into the nullable; otherwise it is cast only when the types
            // differ.
            if (netType.IsNullable() && netType.GetUnderlyingNullableType() == conversionExpr.Type)
            {
                conversionExpr = LinqExpression.Convert(conversionExpr, netType);
            }
            else
            {
                conversionExpr = conversionExpr.Type == netType ? conversionExpr : LinqExpression.Convert(conversionExpr, netType);
            }

            // A value-type source can never be null, so the null check is left out.
            if (value.Type.IsValueType)
            {
                return conversionExpr;
            }
            else
            {
                return LinqExpression.Condition(LinqExpression.Equal(value, LinqExpression.Constant(null)), initializeExpr, conversionExpr);
            }
        }

        /// <summary>
        /// The call goes through the interpreter's "invoker" property with one object array: the
        /// function token, "$" included, followed by the boxed arguments.
        /// </summary>
        void GenerateDocumentFunctionCall(AeFunction lprp)
        {
            var invoker = LinqExpression.Property(Context.InterpreterParam, "invoker");
            LinqExpression[] parameters = Pop(lprp.Args.Nodes.Count);

            var name = LinqExpression.Constant(lprp.Left.Token);

            LinqExpression[] @params = new LinqExpression[parameters.Length + 1];
            @params[0] = name;

            for (int i = 0; i < parameters.Length; i++)
            {
                @params[i + 1] = LinqExpression.Convert(parameters[i], typeof(object));
            }

            var method = typeof(IFunctionInvoker).GetMethod("Invoke");
            var containerExpr = LinqExpression.NewArrayInit(typeof(object), @params);

            Push(LinqExpression.Call(invoker, method, containerExpr));
        }


        /// <summary>
        /// The three operands are taken as condition, then-value and else-value; the popped count
        /// comes from the argument list.
        /// </summary>
        void GenerateIfFunction(AeFunction node)
        {
            LinqExpression[] args = Pop(node.Args.Nodes.Count);

            var condition = args[0];
            var ifTrue = args[1];
            var ifFalse = args[2];

            // IsTrue gets the condition boxed to object and decides at run time which branch runs.
            var isTrue = LinqExpression.Call(typeof(ExpressionMethods).GetMethod("IsTrue"), LinqExpression.Convert(condition, typeof(object)));

            // Both branches store into the shared Context.Result variable, and the block ends with
            // that variable, so its value becomes the block's value; only the chosen branch is
            // evaluated.
            var trueChunk = LinqExpression.Assign(Context.Result, Convert(ifTrue, typeof(object)));
            var falseChunk = LinqExpression.Assign(Context.Result, Convert(ifFalse, typeof(object)));
            var helper = LinqExpression.Block(LinqExpression.IfThenElse(isTrue, trueChunk, falseChunk), Context.Result);

            Push(helper);
        }

        public override void MemberAccess(AeMemberAccess node)
        {
        }

        public override void Argument(AeArgument node)
        {
            // For a parameter whose path object type is Global, the argument's path is pushed as a
            // string-typed constant instead of visiting its value.
            if (node.Parameter?.PathObjectType == PathObjectType.Global)
            {
                ObjectPath path = node.Value.Path;
                var constId = new AeConstant(path, DataType.String, false);
                Constant(constId);
            }
            else
            {
                base.Argument(node);
            }
        }

        /// <summary>
        /// Builds member chains: a context name starts from the interpreter context, a first
        /// identifier starts from the default data object, and later identifiers extend the
        /// container on MemberStack.
        /// </summary>
        public override void Identifier(AeIdentifier node)
        {
            LinqExpression exp;

            if (node.MemberType == MemberType.Context)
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

            // Only an element ends a chain and becomes an operand; any other member stays on
            // MemberStack for the next identifier, so in a.b.c with c an element, a and a.b wait
            // there and the value of c goes to ExprStack.
            if (node.MemberType == MemberType.Element)
            {
                Push(exp);
            }
            else
            {
                MemberStack.Push(exp);
            }
        }

        LinqExpression GenerateContextItem(string token)
        {
            // The entry's position is fixed at generation time, so the runtime context has to hold
            // its entries in the same order as the interpreter in scope.
            NetContextEntry entry = Interpreter.Context[token];
            MethodInfo method = typeof(NetContext).GetMethod("GetByIndex");

            // At run time this reads the interpreter's Context, calls GetByIndex with that
            // position and takes the DataObject of the entry returned.
            var expr = LinqExpression.PropertyOrField(LinqExpression.Call(LinqExpression.PropertyOrField(Context.InterpreterParam, STR_Context),
                    method, LinqExpression.Constant(Interpreter.Context.IndexOf(entry))), STR_DataObject);

            return expr;
        }

        LinqExpression GenerateMember(LinqExpression container, AeExpression member)
        {
            LinqExpression expr;

            // The member's object type decides the data object call; its index is embedded as a
            // constant.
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

        static LinqExpression GetChild(LinqExpression container, int index)
        {
            MethodInfo method = typeof(IDataObject).GetMethod("GetChild", new Type[] { typeof(int) });
            return LinqExpression.Call(container, method, LinqExpression.Constant(index));
        }

        static LinqExpression GetParent(LinqExpression container)
        {
            var parent = LinqExpression.PropertyOrField(container, "Parent");
            var nullObject = LinqExpression.PropertyOrField(LinqExpression.PropertyOrField(parent, "Meta"), "NullObject");
            return LinqExpression.Condition(LinqExpression.Equal(parent, LinqExpression.Constant(null)), nullObject, parent);
        }

        LinqExpression GetElement(LinqExpression container, int index)
        {
            MethodInfo method = typeof(IDataObject).GetMethod("GetValue", new Type[] { typeof(int) });
            return LinqExpression.Call(container, method, LinqExpression.Constant(index));
        }

        /// <summary>
        /// Returns a parameter unchanged when the target is object, and turns a null constant into
        /// a null of type object.
        /// </summary>
        static LinqExpression Convert(LinqExpression valueToConvert, Type netType)
        {
            if (valueToConvert is ParameterExpression && netType == typeof(object))
                return valueToConvert;

            if (valueToConvert is ConstantExpression ce && ce.Value == null && netType == typeof(object))
                return LinqExpression.Constant(null, typeof(object));

            var effectiveValue = valueToConvert;

            // A Nullable source is first unwrapped with GetValueOrDefault, so a null int? becomes
            // 0 before any further conversion.
            if (effectiveValue.Type.IsGenericType && effectiveValue.Type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                var method = effectiveValue.Type.GetMethod("GetValueOrDefault", Array.Empty<Type>());
                effectiveValue = LinqExpression.Call(effectiveValue, method);
            }

            if (effectiveValue.Type == netType)
                return effectiveValue;

            // Types without a conversion method from GetConvertMethod get a plain LINQ cast.
            MethodInfo mi = netType.GetConvertMethod();

            if (mi == null)
            {
                return LinqExpression.Convert(effectiveValue, netType);
            }

            // The conversion method receives the value boxed to object; for a value-type source no
            // null check is needed.
            var conversionExpr = LinqExpression.Call(mi, Convert(effectiveValue, typeof(object)));

            if (effectiveValue.Type.IsValueType)
            {
                return conversionExpr;
            }

            // A reference-type source that is null at run time gives null for reference targets
            // and GetInitValue's value for value-type targets.
            var defaultValueExpr = !netType.IsValueType ?
                (LinqExpression)LinqExpression.Constant(null, netType)
                : LinqExpression.Constant(TypeExtensionMethods.GetInitValue(netType, true));

            return LinqExpression.Condition(LinqExpression.Equal(effectiveValue, LinqExpression.Constant(null)), defaultValueExpr, conversionExpr);
        }

        static LinqExpression GetReferenced(LinqExpression container, int index)
        {
            MethodInfo method = typeof(IDataObject).GetMethod("GetReferenced", new Type[] { typeof(int) });
            return LinqExpression.Call(container, method, LinqExpression.Constant(index));
        }

        static LinqExpression GetMessage(LinqExpression container)
        {
            return LinqExpression.Call(container, typeof(IMetaObject).GetMethod("Messages"));
        }

        internal static AeBinaryOpType GetBinaryOperatorType(string token)
        {
            AeBinaryOpType opType;

            // The token is lowercased before matching, so "AND", "Or" and "Is Not" are accepted,
            // and both "<>" and "!=" map to NotEqual.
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
