/*
 * Describes an anchor, which ties a source path to a destination path. It can also carry a filter
 * expression, a distinct-value expression, order-by paths and a first-item-only switch. Verify
 * builds DestinationPath, SourcePath and the compiled expressions from their text and records
 * errors in the verification context. At run time MeetsFilter and MeetsDistinctFilter rely on
 * those compiled expressions, so filtering and deduplication take effect only after Verify has
 * built them. The anchor does not process records itself.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    public class Anchor : FieldMapperBase, IDirectMapper
    {
        private const string STR_Anchor = "Anchor";
        /// <summary>
        /// Backing field for SourcePath. The getter creates it lazily, and VerifySourcePath
        /// replaces it.
        /// </summary>
        private ObjectPath _SourcePath;
        public List<ObjectPath> OrderByPaths { get; } = new List<ObjectPath>();

        /// <summary>
        /// Determines if this anchor was automatically generated
        /// </summary>
        public bool IsAutoDetermined { get; set; } = true;

        public Anchor()
        { }

        /// <summary>
        /// The source path stays unset, so Verify reports a missing source until SourceFieldPath is
        /// given a value.
        /// </summary>
        public Anchor(string destinationPath)
        {
            DestinationFieldPath = destinationPath;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="destinationPath"></param>
        /// <param name="isAutoDetermined"></param>
        public Anchor(string sourcePath, string destinationPath, bool isAutoDetermined)
        {
            SourceFieldPath = sourcePath;
            DestinationFieldPath = destinationPath;
            // When false, AnchorManager.UpdateAnchor adds the anchor to the mapper's user-defined
            // anchors, which win over an auto anchor for the same destination.
            IsAutoDetermined = isAutoDetermined;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="destinationPath"></param>
        public Anchor(string destinationPath, string sourcePath)
        {
            // Unlike the three-argument constructor, this one takes the destination first;
            // IsAutoDetermined keeps its default of true.
            DestinationFieldPath = destinationPath;
            SourceFieldPath = sourcePath;
        }

        /// <summary>
        /// Marks this anchor as representing a collection mapping if true.
        /// </summary>
        [XmlIgnore]
        public bool IsCollection => SourcePath != null && SourcePath.IsChild;

        /// <summary>
        /// Boolean expression that acts as an additional filter for this anchor.
        /// Only those records which match this filter will be mapped.
        /// </summary>
        public string FilterExpressionText { get; set; }

        /// <summary>
        /// Filter expression
        /// </summary>
        [XmlIgnore]
        internal ExpressionTransformation FilterExpression { get; private set; }

        /// <summary>
        /// Boolean expression that acts as an additional filter for this anchor.
        /// Only distinct values which match this filter will be mapped.
        /// </summary>
        public string DistinctValueExpressionText { get; set; }

        /// <summary>
        /// Distinct Value expression
        /// </summary>
        [XmlIgnore]
        internal ExpressionTransformation DistinctValueExpression { get; private set; }

        /// <summary>
        /// When this flag is enabled, only first non-null record from the distinct values group will be mapped to the destination.
        /// </summary>
        public bool ReadOnlyFirstItem { get; set; }

        /// <summary>
        /// Adjust all path properties of the field to paths relative to the reference paths,
        /// such that evaluation of the adjusted paths gives the same result as the evaluation
        /// of those paths, with the specified reference paths as context during evaluation.
        /// </summary>
        /// <param name="interpreter"></param>
        /// <param name="referencePaths"></param>
        public override void MakePathsRelativeTo(NetInterpreter interpreter, ObjectPath[] referencePaths)
        {
            // The expressions are null until Verify has compiled them, and are skipped while null.
            base.MakePathsRelativeTo(interpreter, referencePaths);
            FilterExpression?.MakePathsRelativeTo(interpreter, referencePaths);
            DistinctValueExpression?.MakePathsRelativeTo(interpreter, referencePaths);
        }

        private void VerifyOrderByPaths(MapperVerificationContext mvc, int contextIndex)
        {
            foreach (var path in OrderByPaths)
            {
                try
                {
                    // A failing path adds its own error and the loop goes on, so every invalid
                    // order-by path is reported.
                    path.Validate(mvc.MapContext.SourceMeta);
                }
                catch (CPException ex)
                {
                    string message = string.Format(Localizable.Messages.AnchorP0_OrderByPathP1IsInvalid_P2.Text, DestinationFieldPath, path, ex.Message);
                    mvc.Errors.Add(new VerificationMessage(message, DestinationFieldPath, contextIndex, ContextType.Mapper)
                    {
                        ErrorInfo = new ErrorInfo(ex)
                    });
                }
            }
        }

        private void VerifyDestinationPath(MapperVerificationContext mvc, int contextIndex)
        {
            // An empty destination is reported without looking at the source, so Verify stops
            // before any source check.
            if (string.IsNullOrEmpty(DestinationFieldPath))
            {
                var message = string.Format(Localizable.Messages.DestinationFieldInAnchorCannotBeNull.Text, DestinationFieldPath);                
                mvc.Errors.Add(new VerificationMessage(message, Detail, contextIndex, ContextType.Mapper));
                return;
            }

            try
            {
                // The path object is rebuilt from its text on every Verify.
                DestinationPath = new ObjectPath(DestinationFieldPath);
                DestinationPath.Validate(mvc.MapContext.DestinationMeta);
            }
            catch (CPException ex)
            {
                var message = string.Format(Localizable.Messages.ErrorValidatingDestinationPathP0_P1.Text, DestinationFieldPath, ex.Message);
                mvc.Errors.Add(new VerificationMessage(message, DestinationFieldPath, contextIndex, ContextType.Mapper) { ErrorInfo = new ErrorInfo(ex) });

                return;
            }

            // This source check runs only once the destination is valid. When it adds an error,
            // Verify stops, so VerifySourcePath does not report the same problem again.
            if (string.IsNullOrEmpty(SourceFieldPath))
            {
                var message = string.Format(Localizable.Messages.SourceFieldInAnchorCannotBeNull.Text, DestinationFieldPath);                
                mvc.Errors.Add(new VerificationMessage(message, Detail, contextIndex, ContextType.Mapper));
            }
        }

        private void VerifySourcePath(MapperVerificationContext mvc, int contextIndex)
        {
            if (string.IsNullOrEmpty(SourceFieldPath))
            {
                var message = string.Format(Localizable.Messages.SourceFieldInAnchorCannotBeNull.Text, DestinationFieldPath);                
                mvc.Errors.Add(new VerificationMessage(message, Detail, contextIndex, ContextType.Mapper));
                return;
            }

            try
            {
                // If Validate then throws, SourcePath still holds this new path, which has not
                // passed validation.
                SourcePath = new ObjectPath(SourceFieldPath);
                SourcePath.Validate(mvc.MapContext.SourceMeta);
            }
            catch (CPException ex)
            {
                var message = string.Format(Localizable.Messages.AnchorForP0ErrorValidatingSourcePathP1_P2.Text, 
                    DestinationFieldPath, SourceFieldPath, ex.Message);
                mvc.Errors.Add(
                    new VerificationMessage(message, DestinationFieldPath, contextIndex, ContextType.Mapper)
                    {
                        ErrorInfo = new ErrorInfo(ex)
                    });
            }
        }

        private void VerifyFilterExpression(MapperVerificationContext mvc, int contextIndex)
        {
            if (string.IsNullOrEmpty(FilterExpressionText))
            {
                return;
            }

            // Compiled only when text is present; with empty text, FilterExpression is left as it
            // was.
            FilterExpression = new ExpressionTransformation(DestinationFieldPath, FilterExpressionText);
            FilterExpression.Verify(mvc, contextIndex, ContextType.Mapper);

            // The type check runs whatever the expression's own Verify found, and its error
            // carries index -1 rather than contextIndex.
            if (FilterExpression.ReturnType != typeof(bool))
            {
                var message = string.Format(Localizable.Messages.AnchorForP0FilterExpressionMustReturnABooleanValue.Text, DestinationFieldPath);
                mvc.Errors.Add(new VerificationMessage(message, DestinationFieldPath, -1, ContextType.Mapper));
            }

            VerifyCardinality(mvc, Localizable.Strings.FilterExpression, FilterExpression);
        }

        /// <summary>
        /// Rejects an expression that refers to destination paths. Otherwise it checks each source
        /// path the expression reads against the anchor's source path. Each branch returns after
        /// adding one error, so at most one cardinality problem is reported per expression.
        /// </summary>
        private void VerifyCardinality(MapperVerificationContext mvc, string description, ExpressionTransformation expressionTransformation)
        {
            var message = string.Empty;
            var destinationPaths = expressionTransformation.GetDestinationPaths(mvc.MapContext, mvc.Interpreter);
            if (destinationPaths.Length > 0)
            {
                message = string.Format(Localizable.Messages.AnchorForP0DestinationPathsAreNotAllowedInP1.Text, DestinationFieldPath, description);
                mvc.Errors.Add(new VerificationMessage(message, DestinationFieldPath, -1, ContextType.Mapper));
                return;
            }

            message = string.Empty;
            var paths = expressionTransformation.GetPaths(mvc.Interpreter, mvc.MapContext.SourceMeta);

            foreach (var path in paths)
            {
                // By now SourcePath is the path built and validated in VerifySourcePath, because
                // Verify stops before this point if that check failed.
                if (
                    !this.SourcePath.IsCardinalityConsistent(
                        path))
                {
                    message = string.Format(Localizable.Messages.AnchorForP0ObjectPathP1UsedInP2HasInconsistentCardinalityWithAnchorSourceP3.Text, 
                        DestinationFieldPath, path, description, SourceFieldPath);
                    mvc.Errors.Add(new VerificationMessage(message, DestinationFieldPath, -1, ContextType.Mapper));
                    return;
                }
            }
        }

        public void VerifyDistinctValueExpression(MapperVerificationContext mvc, int contextIndex)
        {
            // Text made only of whitespace counts as empty here, whereas the filter check skips
            // only null or empty text.
            if (string.IsNullOrEmpty(DistinctValueExpressionText)
                || string.IsNullOrEmpty(DistinctValueExpressionText.Trim()))
            {
                return;
            }

            DistinctValueExpression = new ExpressionTransformation(DestinationFieldPath, DistinctValueExpressionText);
            DistinctValueExpression.Verify(mvc, contextIndex, ContextType.Mapper);

            VerifyCardinality(mvc, Localizable.Strings.DistinctValueExpression, DistinctValueExpression);
        }

        /// <summary>
        /// Anchors need no setup before running, so this does nothing.
        /// </summary>
        public override void Initialize(NetInterpreter interpreter)
        {

        }

        public override void Process(IDataflowTask args, IDataObject obj)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Evaluates whether a collection meets the filter condition
        /// </summary>
        /// <param name="interpreter"></param>
        /// <returns></returns>
        public bool MeetsFilter(IRuntimeInterpreter interpreter)
        {
            if (FilterExpression == null)
            {
                // filter expression not defined, assume condition is met
                return true;
            }

            var result = FilterExpression.Run(interpreter);
            // A null result counts as no match. Any other result goes through Convert.ToBoolean,
            // which throws if the value can't be converted.
            if (result == null)
            {
                return false;
            }
            
            return FilterExpression == null || Convert.ToBoolean(result);
        }

        /// <summary>
        /// Evaluates whether distinct value meets the filter condition
        /// </summary>
        internal bool MeetsDistinctFilter(
            IRuntimeInterpreter interpreter, 
            DistinctItems distinctItems, 
            int itemIndex,
            out object distinctValue)
        {
            // A true result means the item is mapped. distinctValue stays null unless the
            // expression actually runs.
            distinctValue = null;
            if (string.IsNullOrEmpty(DistinctValueExpressionText)
                || string.IsNullOrEmpty(DistinctValueExpressionText.Trim()))
            {
                return true;
            }

            // With ReadOnlyFirstItem set, items at index 1, 2 and later all return false before
            // the expression is evaluated.
            if (ReadOnlyFirstItem && itemIndex > 0)
            {
                return false;
            }

            // With no compiled expression (Verify not run) or no set of seen values, there is
            // nothing to deduplicate against, so every item passes.
            if (DistinctValueExpression == null || distinctItems == null)
            {
                return true;
            }

            var result = DistinctValueExpression.Run(interpreter);
            distinctValue = result;

            if (distinctValue == null)
            {
                // The caller sees a null result as DBNull.Value.
                distinctValue = DBNull.Value;
            }

            // string with same casing will now trigger distinct error since there's no case sensitivity mechanism yet.
            if (distinctItems.ContainsKey(result))
            {
                return false;
            }
            
            // The first item with a given value is recorded and passes, and later equal values
            // fail. For example, values A, B, A give true, true, false.
            distinctItems.Add(result, null);

            return true;
        }

        /// <summary>
        /// Object path of the source
        /// </summary>
        [XmlIgnore]
        public ObjectPath SourcePath
        {
            get
            {
                // Built from SourceFieldPath on first read without validation. It is not rebuilt
                // if SourceFieldPath changes later, until VerifySourcePath replaces it.
                if (_SourcePath == null)
                {
                    _SourcePath = new ObjectPath(SourceFieldPath);
                }

                return _SourcePath;
            }
            private set
            {
                _SourcePath = value;
            }
        }

        /// <summary>
        /// Path of the source field
        /// </summary>
        public string SourceFieldPath { get; set; }

        /// <summary>
        /// Verifies the Anchor
        /// </summary>
        /// <param name="context"></param>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // The context must be a MapperVerificationContext; with any other type mvc is null and
            // the first check throws NullReferenceException.
            var mvc = context as MapperVerificationContext;

            VerifyDestinationPath(mvc, contextIndex);

            // Check if any verification error occurred before proceeding
            if (mvc.Errors.Count > 0)
            {
                // The count covers every error in the shared context, including errors added
                // before this anchor. An earlier error elsewhere therefore also skips this
                // anchor's remaining checks.
                return;
            }

            VerifySourcePath(mvc, contextIndex);

            // Bail if any verification error occurred.
            if (mvc.Errors.Count > 0)
            {
                return;
            }

            VerifyFilterExpression(mvc, contextIndex);

            VerifyOrderByPaths(mvc, contextIndex);

            VerifyDistinctValueExpression(mvc, contextIndex);
        }

        /// <summary>
        /// Deep clones this Anchor
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Copies the paths, the filter, distinct and order-by settings, ReadOnlyFirstItem
            // and IsAutoDetermined.
            var clone = new Anchor(SourceFieldPath, DestinationFieldPath, IsAutoDetermined)
            {
                FilterExpressionText = FilterExpressionText,
                DistinctValueExpressionText = DistinctValueExpressionText,
                ReadOnlyFirstItem = ReadOnlyFirstItem
            };
            // The paths go into the clone's own list, so later adds or removes on one anchor leave
            // the other unchanged. Compiled expressions and resolved paths are not copied, so the
            // clone needs its own Verify.
            clone.OrderByPaths.AddRange(OrderByPaths);
            return clone;
        }

        public override Type SourceType { get => throw new NotImplementedException(); }     
        public override string Detail
        {
            get
            {
                // Destination first, then source, in the message arguments.
                return String.Format(Localizable.Strings.AnchorBetweenP0AndP1, DestinationFieldPath, SourceFieldPath);
            }
        }

        public override string MapperType => STR_Anchor;

        public override ObjectPath[] GetSourcePaths(IMapContext context, NetInterpreter interpreter)
        {
            // Validates on demand if Verify has not already done so. Nothing here catches a
            // failure, so the exception Validate throws reaches the caller.
            if (SourcePath.Status != ObjectPath.ValidationStatus.Valid)
            {
                SourcePath.Validate(context.SourceMeta);
            }

            return new[] { SourcePath };
        }
    }
}
