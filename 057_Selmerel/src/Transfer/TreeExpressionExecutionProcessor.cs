/*
 * Evaluates per-element expressions over a tree of data objects. On initialization, a subclass
 * registers expressions through AddElement, which records what each one depends on.
 * CalculationSequenceBuilderTree orders those dependencies, and each expression is compiled in
 * that order. Process then runs the compiled expressions in sequence over an editable object,
 * declaring the affected objects in a fresh runtime interpreter and writing each result into its
 * element. Until OnInitialize has run, no expressions exist and Process does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
	internal abstract class TreeExpressionExecutionProcessor : ProcessorBase
	{
		protected TreeExpressionExecutionProcessor(IMetaObject rawMeta, IRuleFunction[] actionFunctions = null,
			IFlowContext flowContext = null)
		{
			TopMeta         = rawMeta;
			// A null function list becomes an empty array, so it can be passed on without checks.
			ActionFunctions = actionFunctions ?? Array.Empty<IRuleFunction>();
			FlowContext     = flowContext;
		}

		/// <summary>
		/// Keyed by expression name, which is the full element path string; this map is what the
		/// sequence builder orders.
		/// </summary>
		private readonly Dictionary<string, DependencyList> Dependencies = new();

		private readonly NamedObjectList<ElementExpression> Expressions = new();

		private readonly NamedObjectList<ElementExpression> ExpressionsByCalculationSequence = new();

		protected readonly IRuleFunction[] ActionFunctions;
		protected readonly IFlowContext    FlowContext;

		protected readonly IMetaObject TopMeta;

		public bool HasExpressions => Expressions.Count > 0;

		protected override void OnInitialize()
		{
			base.OnInitialize();

			AddElements();
			ComputeCalculationSequence();
		}

		public virtual NetInterpreter BuildCompileInterpreter(IMetaObject meta)
			=> BuildCompileInterpreter(meta, ActionFunctions, FlowContext);

		public static NetInterpreter BuildCompileInterpreter(IMetaObject meta, IRuleFunction[] actionFunctions,
			IFlowContext flowContext = null)
		{
			// Builds a compile-time interpreter that allows child paths and declares the meta
			// under its name; a nested meta also gets its top meta declared.
			var tp = new NetInterpreter(true) { Options = { AllowChildrenInPaths = true } };

			if (flowContext != null)
				flowContext.SetContext(tp, true);
			
			if (actionFunctions != null)
				tp.AddFunctionList(actionFunctions);

			tp.Declare(meta.Name, meta, true);
			if (meta.Parent != null)
			{
				tp.Declare(meta.GetTop().Name, meta.GetTop());
			}

			return tp;
		}

		public IRuntimeInterpreter BuildRuntimeInterpreter(IDataObject obj)
		{
			var interpreter = new RuntimeInterpreter();

			FlowContext?.SetContext(interpreter);


			// Runtime counterpart of the compile interpreter: the flow context is applied first,
			// then the object is declared and, when nested, its top object too.
			interpreter.Declare(obj.Meta.Name, obj, true);
			if (obj.Parent != null)
			{
				interpreter.Declare(obj.GetTop().Meta.Name, obj.GetTop());
			}

			return interpreter;
		}

		private void ComputeCalculationSequence()
		{
			var calculationSequenceBuilderTree = new CalculationSequenceBuilderTree();

			var calculationSequence = calculationSequenceBuilderTree.GetCalculationSequence(Dependencies);

			foreach (var element in calculationSequence)
			{
				var tee         = Expressions[element];
				// Each expression is compiled against its own path's meta, and the sequence list
				// keeps dependency order for Process.
				var interpreter = BuildCompileInterpreter(tee.ObjectPath.Meta);

				var transformation = InitializeExpression(tee.Name, tee.ExpressionText, interpreter);

				tee.ExpressionTransformation = transformation;

				ExpressionsByCalculationSequence.Add(Expressions[element]);
			}
		}

		private ExpressionTransformation InitializeExpression(string name, string expressionText,
			NetInterpreter interpreter)
		{
			var tr = new ExpressionTransformation(name, expressionText, Context);
			tr.Initialize(interpreter);

			return tr;
		}

		public void Process(IEditableObject obj)
		{
			foreach (var tee in ExpressionsByCalculationSequence)
			{
				RunExpression(obj, tee);
			}
		}

		public void Process(IEditableObject obj, Func<ObjectPath, bool> filter)
		{
			foreach (var tee in ExpressionsByCalculationSequence.Where(item => filter(item.ObjectPath)))
			{
				RunExpression(obj, tee);
			}
		}

		public object RunExpression(ExpressionTransformation expr, IDataObject obj)
		{
			var top          = obj.GetTop() ?? obj;
			var interpreter  = BuildRuntimeInterpreter(top);
			// The interpreter is built from the top object, then obj itself and its siblings are
			// declared so names resolve from both.
			interpreter.Declare(obj.Meta.Name, obj, true);
			DeclareSiblings((RuntimeInterpreter)interpreter, obj);

			return expr.Run(interpreter);
		}

		private void RunExpression(IEditableObject ancestor, ElementExpression tee)
		{
			var interpreter = BuildRuntimeInterpreter(ancestor);
			// One interpreter serves every object the path matches; before each run, the object is
			// redeclared under its meta name, which rebinds that name to the current item.
			var affectedObj = tee.ObjectPath.GetObjects(ancestor);

			foreach (IEditableObject item in affectedObj)
			{
				interpreter.Declare(item.Meta.Name, item, true);
				DeclareSiblings((RuntimeInterpreter)interpreter, item);

				RunExpressionAndSetValue(tee, interpreter, item);
			}
		}

		protected virtual void RunExpressionAndSetValue(ElementExpression tee, IRuntimeInterpreter interpreter,
			IEditableObject obj)
		{
			var value = tee.ExpressionTransformation.Run(interpreter);

			obj.SetValue(tee.ElementIndex, value);
		}

		protected virtual void DeclareSiblings(RuntimeInterpreter interpreter, IDataObject obj)
		{
		}

		protected void AddElement(ObjectPath path, string elementName, string expression)
		{
			var interpreter = BuildCompileInterpreter(path.Meta);

			var objectPath = new ObjectPath(path,elementName);
			var element = new ElementExpression
			{
				Name = objectPath.ToString(),
				ExpressionText = expression,
				ObjectPath = path,
				ElementIndex = objectPath.ElementIndex
			};

			// Dependencies are found with a compile interpreter for the owning meta, and each is
			// extended by AddAncestorNodes before it is stored.
			var dependencies = DependencyGenerator.GetDependencies(expression, interpreter);
			var dependencyList = new List<ObjectPath>();

			foreach (var dependency in dependencies)
			{
				dependencyList.Add(dependency.AddAncestorNodes());
			}

			// Dictionary.Add throws ArgumentException when the same element is registered twice.
			Dependencies.Add(element.Name, new DependencyList(dependencyList));

			Expressions[element.Name] = element;
		}

		protected abstract void AddElements();

		/// <summary>
		/// ObjectPath is the owning object's path, not the element's path; ElementIndex selects the
		/// target element in that meta, and ExpressionTransformation stays null until the sequence
		/// is computed.
		/// </summary>
		internal class ElementExpression : NamedBase
		{
			public int ElementIndex;
			public string ExpressionText;
			public ExpressionTransformation ExpressionTransformation;
			public ObjectPath ObjectPath;
		}
	}
}
