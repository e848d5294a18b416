/*
 * Builds a tree of field expressions that mirrors a layout and its referenced and child layouts,
 * then evaluates them against records. The constructor collects a FieldExpression for each field
 * with a non-blank expression and recurses into nested layouts with the same flags. Initialization
 * compiles with an interpreter built from the layout and action functions, and forwards nested
 * unhandled exceptions to this node. Run writes each expression's result into the record and
 * descends into referenced objects and child lists by index.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    public class LayoutExpressions : ProcessorBase
    {
        public BaseLayout Layout;
        private readonly bool AddParents;

        private readonly bool AddSiblings;

        /// <summary>
        /// Rule functions added to the compile interpreter at every level of the tree.
        /// </summary>
        private readonly IRuleFunction[] ActionFunctions;

        public LayoutExpressions(BaseLayout layout, VerificationContext context, IRuleFunction[] actionFunctions, bool addSiblings, bool addParents = false)
        {
            Layout = layout;
            ActionFunctions = actionFunctions;
            AddSiblings = addSiblings;
            AddParents = addParents;
            BuildExpressions(layout);
            BuildReferenced(layout, context);
            BuildChildren(layout, context);
        }

        public FieldExpression[] Fields { get; set; }
        public LayoutExpressions[] Children { get; set; }

        public LayoutExpressions[] Referenced { get; set; }

        /// <summary>
        /// Nested nodes are initialized after this node's own expressions, each compiled with its
        /// own interpreter built for its layout.
        /// </summary>
        protected override void OnInitialize()
        {
            var interpreter = BuildCompileInterpreter(Layout, ActionFunctions, AddSiblings, AddParents);

            foreach (var exp in Fields)
                exp.Initialize(interpreter);

            foreach (var exp in Referenced)
                SetErrorHandlerAndInitialize(exp);

            foreach (var exp in Children)
                SetErrorHandlerAndInitialize(exp);
        }

        private void SetErrorHandlerAndInitialize(LayoutExpressions exp)
        {
            // The handler is attached before Initialize, so exceptions raised during the nested
            // node's initialization reach this node's listeners.
            exp.UnhandledException += (_, info) => RaiseUnhandledException(info);
            exp.Initialize();
        }

        private void BuildChildren(BaseLayout layout, VerificationContext context)
        {
            Children = new LayoutExpressions[layout.Children.Count];
            for (int i = 0; i < layout.Children.Count; i++)
                Children[i] = new LayoutExpressions(layout.Children[i], context, ActionFunctions, AddSiblings, AddParents);
        }

        private void BuildReferenced(BaseLayout layout, VerificationContext context)
        {
            Referenced = new LayoutExpressions[layout.Referenced.Count];
            for (int i = 0; i < layout.Referenced.Count; i++)
                Referenced[i] = new LayoutExpressions(layout.Referenced[i], context, ActionFunctions, AddSiblings, AddParents);
        }

        private void BuildExpressions(BaseLayout layout)
        {
            var expressions = new List<FieldExpression>();

            for (int i = 0; i < layout.Fields.Count; i++)
            {
                var field = layout.Fields[i];
                // Fields with null or blank expressions get no FieldExpression, so Fields can be
                // shorter than layout.Fields.
                if (string.IsNullOrWhiteSpace(field.Expression))
                    continue;

                var expression = new FieldExpression(field, layout);
                expressions.Add(expression);
            }

            Fields = expressions.ToArray();
        }

        /// <summary>
        /// Referenced and Children are indexed like obj.Meta.Referenced and obj.Meta.Children, so
        /// the record's metadata must match the layout this tree was built from.
        /// </summary>
        public void Run(IEditableObject obj, bool deep = true)
        {
            RunExpressions(obj);

            if (!deep)
                return;

            for (int i = 0; i < obj.Meta.Referenced.Count; i++)
            {
                // A null referenced object is skipped rather than passed down.
                if (obj.IsReferencedNull(i))
                    continue;

                Referenced[i].Run(obj.GetReferenced(i) as IEditableObject, true);
            }

            for (int i = 0; i < obj.Meta.Children.Count; i++)
            {
                var list = obj.GetChild(i);

                foreach (IEditableObject child in list)
                    Children[i].Run(child, true);
            }
        }

        /// <summary>
        /// Expressions run in field order against one interpreter, so a later expression can read
        /// values written by an earlier one.
        /// </summary>
        private void RunExpressions(IEditableObject obj)
        {
            if (Fields.Length == 0)
                return;

            var interpreter = BuildRuntimeInterpreter(obj, Layout);

            for (int i = 0; i < Fields.Length; i++)
            {
                var exp = Fields[i];
                try
                {
                    var result = exp.Run(interpreter);
                    obj.SetValue(exp.Index, result);
                }
                catch (Exception e)
                {
                    var log = new LogMessageInfo
                    {
                        FieldIndex = exp.Index,
                        FieldName = obj.Meta.Elements[exp.Index].Name,
                        Message = e.Message,
                        MessageType = LogMessageType.Error
                    };
                    ((CDataObject)obj).Messages.Add(log);
                }
            }
        }

        /// <summary>
        /// Declares the layout with no data object, which is enough to compile expressions against
        /// the layout's shape.
        /// </summary>
        public static NetInterpreter BuildCompileInterpreter(BaseLayout layout, IRuleFunction[] actionFunctions, bool addSiblings = true, bool addParent = false)
        {
            var interpreter = new NetInterpreter(false);
            interpreter.AddFunctionList(actionFunctions);
            DeclareObjects(interpreter, layout, null, addSiblings, addParent);
            return interpreter;
        }

        public static RuntimeInterpreter BuildRuntimeInterpreter(
            IEditableObject obj,
            BaseLayout layout,
            IFlowContext context = null,
            bool addSiblings = true,
            bool addParent = true)
        {
            var interpreter = new RuntimeInterpreter();
            // When a flow context is given, it configures the interpreter before any objects are
            // declared.
            context?.SetContext(interpreter);
            return DeclareObjects(interpreter, layout, obj, addSiblings, addParent);
        }

        public static RuntimeInterpreter DeclareObjects(RuntimeInterpreter interpreter, BaseLayout layout, IEditableObject obj, bool addSiblings, bool addParent = true)
        {
            // The layout itself is declared under its own name with the flag set to true; siblings
            // below get false.
            interpreter.Declare(layout.Name, layout, obj, true);

            // Siblings are the other layouts referenced by this layout's parent; a root layout has
            // none.
            if (!addSiblings || layout.Parent == null)
                return interpreter;

            foreach (BaseLayout l in layout.Parent.Referenced)
            {
                if (l.Name == layout.Name)
                    continue;

                // At compile time obj is null and siblings are declared with no object; at run
                // time a record without a parent gets the sibling's NullObject, otherwise the
                // parent's referenced object of the same name.
                var o = obj == null ? null : obj.Parent == null ? l.NullObject : obj.Parent.GetReferenced(l.Name);
                interpreter.Declare(l.Name, l, o, false);
            }

            return interpreter;
        }
    }
}
