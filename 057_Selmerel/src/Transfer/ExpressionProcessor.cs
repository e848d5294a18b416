/*
 * Runs an expression map's expression at runtime, either once per mapped record or as a detached
 * call with positional arguments. The constructor prepares an ExpressionTransformation from the
 * map's text, and OnInitialize initializes it with the map's interpreter. Both Process overloads
 * run it against a runtime interpreter built from the map, and record results are wrapped as the
 * map's single Output value.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    internal class ExpressionProcessor : SingleProcessorBase, IDetachedProcessor
    {
        public ExpressionProcessor(DataflowRuntimeContext context, DataflowItemDataExpressionMap map)
            : base(map.Name)
        {
            Map = map;
            Context = context;
            Expression = new ExpressionTransformation(map.Name, map.ExpressionText, Context);
        }

        protected DataflowItemDataExpressionMap Map { get; set; }

        internal ExpressionTransformation Expression { get; }

        public object Process(string name, object[] args)
        {
            try
            {
                var inMeta = Map.InboundMeta.GetReferencedAt(0);
                // The argument count must equal the Input object's element count; with three input
                // elements and two args, the message reports 2, Name and 3 through
                // RaiseUnhandledException.
                if (args == null || args.Length != inMeta.Elements.Count)
                {
                    RaiseUnhandledException(
                        new TransferException(
                            string.Format(Localizable.Messages.ParameterCountP0ForDetachedCallToActionP1DoesNotMatchInputElementsP2.Text, args?.Length ?? 0, Name, inMeta.Elements.Count),
                            Name));
                }
                // The input objects come from the context cache; the Input target is linked as
                // reference 0 and filled by position, so args[i] goes to element i.
                var inbound = Context.GetFromCacheOrCreate(Map.InboundMeta);
                var inTarget = Context.GetFromCacheOrCreate(inMeta);
                inbound.SetReferenced(inTarget, 0);
                for (var i = 0; i < args.Length; i++)
                {
                    inTarget.SetValue(i, args[i]);
                }
                return Expression.Run(Map.CreateRuntimeInterpreter(Context, inbound ?? Map.InboundMeta.NullObject));
            }
            catch (CPException x)
            {
                throw new TransferException(x.Message, x, Name);
            }
        }

        protected override void OnInitialize()
        {
            Expression.Initialize(Map.CreateInterpreter(Context));
        }

        /// <summary>
        /// Compile errors abort through TransferException. Any other CPException still yields an
        /// output object, holding value as it stood (null if Run threw) plus an error message on
        /// the Output's first element.
        /// </summary>
        public override object Process(RecordObject mapped)
        {
            object value = null;
            LookupSimpleObject outObj;
            try
            {
                value = Expression.Run(
                    Map.CreateRuntimeInterpreter(Context, mapped ?? Map.InboundMeta.NullObject));
                outObj = new LookupSimpleObject(Map.OutboundMeta.GetReferencedAt(0), new[] { 0 }, new[] { value });
            }
            catch (CPAssemblyCompileErrorException x)
            {
                throw new TransferException(x.Message, x, Name);
            }
            catch (CPException ex)
            {
                outObj = new LookupSimpleObject(Map.OutboundMeta.GetReferencedAt(0), new[] { 0 }, new[] { value });
                var prop = Map.OutboundMeta.GetReferencedAt(0).Elements[0].Name;
                outObj.Messages.Add(new LogMessageInfo(0, prop, ex.Message, Name) { MessageType = LogMessageType.Error });
            }
            return new SimpleWrapperObject(Map.OutboundMeta, outObj);
        }

        protected override void OnTerminate()
        {
            Close();
            base.OnTerminate();
        }
    }
}
