/*
 * Builds, stores and resolves the parameters of one flow item. Meta builds a metadata shape from
 * the item on first use. For a dataprep transformation item the shape comes from its dynamic
 * parameters. Otherwise it comes from reflection over the public properties that carry
 * ParameterizeAttribute: single-value properties become elements and the supported structured
 * types become referenced sub-objects. BuildParameters reads the stored ParameterXml against that
 * shape and SaveParameters writes it back, so both depend on the same Meta. Resolve evaluates
 * expressions against the context variables, and the two interpreter factories expose either Meta
 * or the document and context variables to expressions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public class ActionParameterProcessor
    {
        private readonly FlowDocumentContext Context;
        private readonly Job Job;
        private readonly IHasResolvableParameters ItemData;
        
        /// <summary>
        /// These caches are filled on first read by VariableData, ParameterData and Meta. A null
        /// result is stored as null, so the lookup simply runs again on the next read.
        /// </summary>
        private IDataObject _VariablesData;
        private IDataObject _ParameterData;
        private IMetaObject _Meta;
        /// <summary>
        /// The job is optional. Without one, the trace writer and config file passed on to
        /// GetVariables and to the resolver are null.
        /// </summary>
        public ActionParameterProcessor(IHasResolvableParameters itemData, FlowDocumentContext context, Job job = null)
        {
            this.ItemData = itemData;
            this.Context = context;
            this.Job = job;
        }

        IDataObject VariableData
        {
            get { return _VariablesData ?? (_VariablesData = Context.Variables); }
        }
        IDataObject ParameterData
        {
            get { return _ParameterData ?? (_ParameterData = Context.Document.GetVariables(Job?.TraceWriter, Job?.ConfigFile)); }
        }

        /// <summary>
        /// Blank or whitespace-only ParameterXml gives an empty CDataObject instead of a parse.
        /// Either way the result is shaped by Meta, so the first call also builds the metadata.
        /// </summary>
        public CDataObject BuildParameters()
        {
            if (!string.IsNullOrWhiteSpace(ItemData.ParameterXml))
            {
                return ObjectXmlConverter.ReadXml(Meta, ItemData.ParameterXml);
            }

            return new CDataObject(Meta, null, null);
        }
        public IMetaObject Meta
        {
            get { return _Meta ?? (_Meta = BuildMeta()); }
        }

        private MetaObject BuildMeta()
        {
            var obj = new MetaObject(ItemData.Name);
            // Only a DataflowItemDataDataprep whose IsTransformation is set takes its elements
            // from DynamicParameters. Any other item, including a dataprep that isn't a
            // transformation, goes through reflection.
            if (ItemData is DataflowItemDataDataprep ruleData && ruleData.IsTransformation)
            {
                foreach (ParameterInfoBase item in ruleData.DynamicParameters)
                {
                    MetaElement element = new MetaElement(item.Name, DataType.Any);
                    element.DataType = item.DataType;
                    obj.Elements.Add(element);
                }
            }
            else
            {
                // Passing true to HasAttribute lets an inherited ParameterizeAttribute count as
                // well.
                IEnumerable<PropertyInfo> properties = from item in ItemData.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                                                       where item.HasAttribute(typeof(ParameterizeAttribute), true)
                                                       select item;

                foreach (PropertyInfo item in properties)
                {
                    // A parameterized property must be both readable and writable. A single
                    // read-only or write-only one aborts the whole build with a TransferException
                    // naming the property and the item type.
                    if (item.SetMethod == null || item.GetMethod == null)
                    {
                        throw new TransferException(string.Format(Localizable.Messages.ParameterizedPropertyP0InTypeP1IsMissingEitherSetOrGetMethod.Text, item.Name, ItemData.GetType().Name), null);
                    }

                    var attr = (ParameterizeAttribute)item.GetCustomAttributes(typeof(ParameterizeAttribute)).First();

                    // A non-null ParameterLabel replaces the property name. For example, a
                    // property Host labelled "Server" appears in the metadata as Server.
                    var name = attr.ParameterLabel ?? item.Name;

                    if (item.PropertyType.IsSingleValue())
                    {
                        AddElement(obj, item, name);
                    }
                    else
                    {
                        AddReferenced(obj, item, name);
                    }
                }
            }

            return obj;
        }

        /// <summary>
        /// Matches the property type exactly, so a subclass of a listed type falls through to the
        /// exception. DatabaseInfo, FtpConnectInfo and RestApiConnectInfo build their sub-object
        /// from the property's current value on ItemData. WebConnectInfo and TableInfo use static
        /// builders that need only the name.
        /// </summary>
        private void AddReferenced(MetaObject meta, PropertyInfo prop, string name)
        {
            if (prop.PropertyType == typeof(DatabaseInfo))
            {
                MetaObject paramMeta = ((DatabaseInfo)prop.GetValue(ItemData)).BuildParameterInfoMetaObject(name);
                // Tag keeps the PropertyInfo so later processing can map the entry back to the
                // property, as ItemDataParameterProcessor.GetPropertyInfo does for elements.
                paramMeta.Tag = prop;

                meta.Referenced.Add(paramMeta);
                return;
            }

            if (prop.PropertyType == typeof(WebConnectInfo))
            {
                MetaObject paramMeta = WebConnectInfo.BuildWebConnectInfoParameterMetaObject(name);
                paramMeta.Tag = prop;

                meta.Referenced.Add(paramMeta);
                return;
            }

            if (prop.PropertyType == typeof(FtpConnectInfo))
            {
                MetaObject paramMeta = ((FtpConnectInfo)prop.GetValue(ItemData)).BuildFtpConnectInfoParameterMetaObject(name);
                paramMeta.Tag = prop;

                meta.Referenced.Add(paramMeta);
                return;
            }

            // FilePath becomes a plain element of type Any rather than a referenced sub-object.
            if (prop.PropertyType == typeof(FilePath))
            {
                var element = new MetaElement(name, DataType.Any) { Tag = prop };
                meta.Elements.Add(element);
                return;
            }

            if (prop.PropertyType == typeof(TableInfo))
            {
                MetaObject paramMeta = TableInfo.BuildTableInfoParamMetaObject(name);
                paramMeta.Tag = prop;

                meta.Referenced.Add(paramMeta);
                return;
            }

            if (prop.PropertyType == typeof(RestApiConnectInfo))
            {
                MetaObject paramMeta = ((RestApiConnectInfo)prop.GetValue(ItemData)).BuildRestApiConnectInfoParameterMetaObject(name);
                paramMeta.Tag = prop;

                meta.Referenced.Add(paramMeta);
                return;
            }

            throw new TransferException(string.Format(Localizable.Messages.UnsupportedParameterTypeP0.Text, prop.PropertyType.FullName), null);
        }

        private void AddElement(MetaObject meta, PropertyInfo prop, string name)
        {
            MetaElement element = new MetaElement(name, DataType.Any);
            // The element type comes from the .NET property type; the Any passed to the
            // constructor is overwritten here.
            element.DataType = prop.PropertyType.GetDataTypeForNetType();
            element.Tag = prop;

            meta.Elements.Add(element);
        }

        public void SaveParameters(CDataObject obj)
        {
            // Replaces any stored XML. This is the counterpart of BuildParameters, which reads it
            // back against Meta.
            ItemData.ParameterXml = ObjectXmlConverter.WriteXml(obj);
        }

        public void Resolve()
        {
            // Expressions resolve against the context variables (VariableData), not the document
            // variables that CreateParameterInterpreter uses.
            ParameterContext context = new ParameterContext()
            {
                Instance = VariableData,
                Operation = ParameterOperation.ResolveExpressions,
                TraceWriter = Job?.TraceWriter,
                ActionName = ItemData.Name
            };

            ItemDataParameterResolver resolver = new ItemDataParameterResolver(context, ItemData);
            resolver.Resolve();
        }

        public NetInterpreter CreateTreeInterpreter()
        {
            var interpreter = new NetInterpreter(false);
            // Declares the metadata under its own name, the same name BuildMeta took from
            // ItemData.Name.
            interpreter.Declare(Meta.Name, Meta, true);
            return interpreter;
        }
        
        public NetInterpreter CreateParameterInterpreter()
        {
            var interpreter = new NetInterpreter(false);

            // When the document yields no variables, the interpreter is returned with nothing
            // declared, and the context variables are skipped too.
            if (ParameterData != null)
            {
                interpreter.Declare(ParameterData.Meta.Name, ParameterData, true);
                // Reads Context.Variables directly rather than through the VariableData cache. It
                // is declared with false, whereas the parameter data uses true.
                var variableData = Context.Variables;
                if (variableData != null)
                {
                    interpreter.Declare(variableData.Meta.Name, variableData, false);    
                }
            }

            return interpreter;
        }
    }
}
