/*
 * Runs layout expressions for report objects. Each expression can refer by name to the other
 * layouts under the same parent, and a failing expression is logged on the data object instead of
 * throwing.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
	internal class ReportObjectExpressionProcessor : LayoutExpressionExecutionProcessor
	{
		public ReportObjectExpressionProcessor(BaseLayout layout, IRuleFunction[] actionFunctions = null)
			: base(layout, actionFunctions) {
		}

		/// <summary>
		/// Routes instance compiles to the hiding static overload below, so compile-time
		/// interpreters also see sibling layouts.
		/// </summary>
		public override NetInterpreter BuildCompileInterpreter(IMetaObject meta)
			=> BuildCompileInterpreter(meta, ActionFunctions, FlowContext);

		public static new NetInterpreter BuildCompileInterpreter(IMetaObject meta, IRuleFunction[] actionFunctions,
			IFlowContext flowContext = null)
		{
			var tp = TreeExpressionExecutionProcessor.BuildCompileInterpreter(meta, actionFunctions, flowContext);

			if (meta.Parent != null)
			{
				// Each referenced layout except the one being compiled is declared by name with no
				// value, for compiling only.
				foreach (var referencedLayout in meta.Parent.Referenced.Cast<BaseLayout>()
					         .Where(referencedLayout => referencedLayout.Name != meta.Name))
				{
					tp.Declare(referencedLayout.Name, referencedLayout, null, false);
				}
			}

			return tp;
		}

		protected override void DeclareSiblings(RuntimeInterpreter interpreter, IDataObject obj)
		{
			if (obj.Meta.Parent != null)
			{
				foreach (var referencedLayout in obj.Meta.Parent.Referenced.Cast<BaseLayout>()
					         .Where(referencedLayout => referencedLayout.Name != obj.Meta.Name))
				{
					// At run time the same names are bound to the parent's referenced data
					// objects.
					interpreter.Declare(referencedLayout.Name, referencedLayout,
						obj.Parent.GetReferenced(referencedLayout.Name), false);
				}
			}
		}

		protected override void RunExpressionAndSetValue(ElementExpression tee, IRuntimeInterpreter interpreter,
			IEditableObject obj)
		{
			try
			{
				base.RunExpressionAndSetValue(tee, interpreter, obj);
			}
			catch (Exception e)
			{
				// The error records the element index, element name and message, and the exception
				// goes no further, so the caller's loop moves on to later objects and expressions;
				// obj must be a CDataObject.
				var error = new LogMessageInfo
				{
					FieldIndex = tee.ElementIndex,
					FieldName = tee.ObjectPath.Meta.Elements[tee.ElementIndex].Name,
					Message = e.Message,
					MessageType = LogMessageType.Error
				};

				((CDataObject)obj).Messages.Add(error);
			}
		}
	}
}
