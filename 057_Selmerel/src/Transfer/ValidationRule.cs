/*
 * Models a validation rule: an expression that must yield a bool, an optional attached field path,
 * a message and a warning flag. The compiled Expression is cached and rebuilt lazily from
 * ExpressionText. Verify against a layout compiles the expression, checks that it returns bool and
 * checks the field path; only a clean pass sets RuleStatus to Valid, which CanRun requires
 * together with IsActive. Run evaluates the expression and updates shared pass and fail counts in
 * ValidationRuleSummary, while MakePathRelative and the attached-field methods move the expression
 * and field onto a common anchor path.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;

using System;
using System.Collections.Concurrent;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents a validation rule that used to validated a field or record posted to a destination.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(DataQualityValidationRule))]
    public class ValidationRule : INotifyPropertyChanged
    {   
        private Expression _Expression;
        private string _ExpressionText;
        private string _FieldName;
        private string _description;
        private bool _isWarning;
        private string _errorMessage;
        /// <summary>
        /// Rules start active; the copy constructor reads this field directly.
        /// </summary>
        private bool _IsActive = true;

        public ValidationRule()
        {
        }

        /// <summary>
        /// Copies the editable settings and leaves Expression to be rebuilt from ExpressionText on
        /// first use; statistics, status, paths and the created fields start fresh.
        /// </summary>
        public ValidationRule(ValidationRule source)
        {
            Description = source.Description;
            ErrorMessage = source.ErrorMessage;
            ExpressionText = source.ExpressionText;
            IsActive = source._IsActive;
            IsWarning = source.IsWarning;
            Expression = null; // Lazy loaded
            FieldName = source.FieldName;
        }

        /// <summary>
        /// IsActive stays true and IsWarning stays false.
        /// </summary>
        public ValidationRule(string expressionText, string message, string description)
        {
            Description = description;
            ExpressionText = expressionText;
            ErrorMessage = message;
           
        }

        /// <summary>
        /// Holds a reference to the text being parsed that is associated with this expression
        /// </summary>
        /// <remarks>We use a lazy reference here so that it only gets created when its needed</remarks>
        [XmlIgnore]
        public Expression Expression
        {
            get
            {
                if (_Expression == null)
                {   
                    _Expression = new Expression(ExpressionText, false);
                }
                return _Expression;
            }
            set
            {
                _Expression = value;
            }
        }
        
        /// <summary>
        /// Assigned a text expression to this expression - clears out the precompiled version which will be compiled
        /// the next time its executed 
        /// </summary>
        [XmlElement("ExprString")]
        public string ExpressionText
        {
            set
            {
                _ExpressionText = value;
                // Clearing the cached object makes the next Expression read build it from the new
                // text.
                _Expression = null;
                OnPropertyChanged("ExpressionText");
            }
            get { return _ExpressionText; }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public bool IsActive
        {
			get { return _IsActive; }
            set
            {
                _IsActive = value;
                OnPropertyChanged("IsActive");
            }
        }

        public string FieldDescription { get; set; }

        public bool IsWarning
        {
            get {return _isWarning;}
            set { 
                _isWarning = value; 
                OnPropertyChanged("IsWarning");
            }                        
        }

        [XmlElement("ErrorMsg")]
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { 
                _errorMessage = value; 
                OnPropertyChanged("ErrorMessage");
            }            
        }

        /// <summary>
        /// XmlSerializer writes public fields unless they are ignored, so these runtime values stay
        /// out of the saved rule.
        /// </summary>
        [XmlIgnore] 
        public ValidationRuleSummary Statistics = new ValidationRuleSummary();

        [XmlIgnore] 
        internal int FieldIndex = -1;

        /// <summary>
        /// Every rule starts Invalid, so CanRun is false until Verify against a layout succeeds.
        /// </summary>
        [XmlIgnore] 
        public RuleStatus RuleStatus = RuleStatus.Invalid;
       

        public string FieldName
        {
            get { return _FieldName; }
            set { _FieldName = value; }
        }

        public DateTime CreatedDate { get; set; }

        public string CreatedBy { get; set; }

        [XmlIgnore]
        public ObjectPath FieldPath { get; set; }

        [XmlIgnore]
        public ObjectPath AnchorObject { get; set; }

        [XmlIgnore]
        internal bool CanRun
        {
            get 
            { 
                return IsActive && RuleStatus == RuleStatus.Valid;
            }
        }

        /// <summary>
        /// Resets the counters and prepares the expression with the interpreter; reading Expression
        /// here creates it if needed.
        /// </summary>
        public void Initialize(NetInterpreter interpreter)
        {
            Statistics.Initialize();
            Expression.Initialize(interpreter);
        }

        /// <summary>
        /// The result is cast to bool; Verify reports any other return type as an error. With
        /// addToStats false, the result is returned without touching the counters.
        /// </summary>
        internal bool Run(IRuntimeInterpreter interpreter, bool addToStats)
        {
            try
            {
                bool isValid = (bool)Expression.Run(interpreter);

                if(!addToStats)
                {
                    return isValid;
                }

                // The lock on the summary keeps Ran equal to Passed plus Failed when rules run on
                // several threads; e.g. 3 passes and 1 failure give Ran 4.
                lock (Statistics)
                {
                    Statistics.Ran++;
                    if (isValid)
                    {
                        Statistics.Passed++;
                    }
                    else
                    {
                        Statistics.Failed++;
                    }

                    return isValid;
                }
            }
            catch (CPException e)
            {
                // Runtime errors in the expression become TransferExceptions that carry the error
                // text.
                throw new TransferException(String.Format(Localizable.Messages.ErrorInRule_P0.Text, e.Message), e);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Reports problems to the verifier instead of throwing. A blank expression gives one
        /// message and stops; otherwise a compile error and an invalid attached path each add a
        /// message. RuleStatus is left unchanged.
        /// </summary>
        public void Verify(FlowDocumentVerifier verifier, NetInterpreter interpreter, string name)
        {
            if (string.IsNullOrWhiteSpace(ExpressionText))
            {
                verifier.AddMessage(name, Localizable.Messages.RuleExpressionTextCannotBeNull.Text);
                return;
            }

            try
            {
                interpreter.Compile(ExpressionText, false);
            }
            catch(LangException compileException)
            {
                verifier.AddMessage(name, String.Format(Localizable.Messages.ErrorCompilingRuleExpressionP0_P1.Text, ExpressionText, compileException.Message));
            }

            if (!string.IsNullOrWhiteSpace(FieldName) && !ObjectPath.IsValid(FieldName, interpreter.Context))
            {
                verifier.AddMessage(name, String.Format(Localizable.Messages.RuleIsAttachedToPathP0WhichIsInvalid.Text, FieldName));
            }
        }

        /// <summary>
        /// Collects every path the expression depends on, stores their common ancestor as
        /// AnchorObject with its first node renamed to the declared object's name, and rewrites the
        /// expression relative to it. A second interpreter declares that name with the anchor's
        /// metadata and without child paths. The rewritten expression must validate, keep
        /// consistent cardinality and compile there. With no dependencies nothing changes.
        /// </summary>
        public void MakePathRelative(NetInterpreter interpreter, string name)
        {
            try
            {
                var rule = this;

                var paths = DependencyGenerator.GetDependencies(rule.ExpressionText, interpreter);
                var meta = interpreter.Context[name].Meta;

                if (paths.Count > 0)
                {
                    var anchor = ObjectPath.FindCommonAncestor(paths.ToArray(), false);
                    rule.AnchorObject = anchor;
                    rule.AnchorObject?.Nodes.SetName(0, meta.Name);
                    var interpreter2 = new NetInterpreter(false);
                    interpreter2.Declare(name, anchor.Meta, true);
                    interpreter2.Options.AllowChildrenInPaths = false;
                    rule.Expression = interpreter.MakePathsRelativeTo(rule.ExpressionText, new[] { rule.AnchorObject });
                    paths = DependencyGenerator.GetDependencies(rule.Expression.Text, interpreter2);
                    foreach (var p in paths)
                    {
                        p.Validate(interpreter2.Context);
                    }
                    if (!ObjectPath.IsCardinalityConsistent(paths.ToArray()))
                    {
                        var txt = string.Format(Localizable.Messages.ExpressionForValidationRuleP0ReferencesElementsWithInconsistentCardinality.Text, rule.Description);

                        throw new TransferException(txt);
                    }
                    interpreter2.Compile(rule.Expression.Text, false);
                }
            }
            catch (LangException e)
            {
                // Language errors are rethrown naming the object and, when set, the description in
                // angle brackets, e.g. " <Amount check>".
                var ex = string.IsNullOrEmpty(Description) ? string.Empty : " <" + Description + ">";

                throw new TransferException(String.Format(Localizable.Messages.ErrorInP0P1_P2.Text, name, ex, e.Message), e);
            }
        }

        /// <summary>
        /// Does nothing unless an anchor has been set, as MakePathRelative does. An explicit
        /// FieldName must be valid on the declared object and reachable from the anchor without
        /// going into children; without one, the field is derived from the expression.
        /// </summary>
        public void ValidateAttachedFieldName(NetInterpreter interpreter, string name)
        {
            if (AnchorObject == null)
            {
                return;
            }
            var meta = interpreter.Context[name].Meta;
            if (!string.IsNullOrWhiteSpace(FieldName))
            {
                var fieldPath = new ObjectPath(FieldName);

                if (!fieldPath.IsValid(meta, name))
                { 
                    throw new TransferException(string.Format(Localizable.Messages.RuleIsAttachedToAnInvalidFieldPathP0.Text, fieldPath));
                }
                else
                {
                   
                    FieldPath = ObjectPath.BuildRelativeTo(fieldPath, AnchorObject, name);
                    FieldPath.IsValid(AnchorObject.Meta, name);
        
                    if (FieldPath.HasChild)
                    {
                        var text = string.Format(Localizable.Messages.ValidationRuleP0IsAttachedToFieldP1ThatCannotBeReachedFromP2.Text, Description, FieldName, AnchorObject);
                        throw new TransferException(text);
                        
                    }
                }
            }
            else
            {
                SetAttachedFieldName(interpreter, AnchorObject);
            }
        }


        /// <summary>
        /// FieldPath is set only when the expression depends on exactly one path, built relative to
        /// the anchor under the name "Record". With zero or several dependencies, FieldPath is left
        /// as it was.
        /// </summary>
        public void SetAttachedFieldName(NetInterpreter interpreter, ObjectPath anchor)
        {
            try
            {
                var paths = DependencyGenerator.GetDependencies(ExpressionText, interpreter);

                if (paths.Count == 1)
                {
                    
                    FieldPath = ObjectPath.BuildRelativeTo(paths[0], anchor, "Record");
                    FieldPath.IsValid(anchor.Meta, "Record");
                }
            }
            catch (LangException e)
            {
                throw new TransferException(e.Message, e);
            }
        }

        /// <summary>
        /// Resets the rule to Invalid and notes the error count, so only errors added by this call
        /// decide the outcome: the rule becomes Valid when the count is unchanged at the end. The
        /// expression is rebuilt and compiled on every call.
        /// </summary>
        public void Verify(LayoutVerificationContext context, object contextType, int index, NetInterpreter interpreter,
            string name = "Record")
        {
            
            RuleStatus = RuleStatus.Invalid;
            var errorCountBeforeVerification = context.Errors.Count;
            try
            {
                if (!string.IsNullOrEmpty(ExpressionText))
                {                    
                    Expression = new Expression(ExpressionText, false);
                    Expression.Compile(interpreter);

                    // Validation rules must return a boolean value
                    if (Expression.ReturnType != typeof(bool))
                    {
                        var msg = String.Format(Localizable.Messages.ExpressionP0EvaluatesToTypeP1_OnlyRulesEvaluatingToTypeSystem_BooleanAreAllowed.Text, ExpressionText, Expression.ReturnType);
                        context.Errors.Add(new VerificationMessage(msg, ExpressionText, index, contextType));
                    }
                }
                else
                {
                    var msg = String.Format(Localizable.Messages.EmptyExpressionDetectedInRuleP0.Text, Description);
                    context.Errors.Add(new VerificationMessage(msg, Description, index, contextType));
                }
            }
            catch (LangException e)
            {
                var ex = String.Empty;

                if (!string.IsNullOrEmpty(Description))
                {
                    ex = " : (" + Description + ")";
                }

                var msg = String.Format(Localizable.Messages.ErrorCompilingExpressionP0_P1_P2.Text, ExpressionText, Description, e.Message);

                context.Errors.Add(new VerificationMessage(msg, ex, index, contextType)
                {
                    ErrorInfo = new ErrorInfo(e)
                });
            }
            catch (CPException e)
            {
                var source = string.Format(Localizable.Messages.ErrorCompilingExpression_P0P1_P2.Text, ExpressionText, Description, e.Message);

                context.Errors.Add(new VerificationMessage(source, Description, index, contextType)
                {
                    ErrorInfo = new ErrorInfo(e)
                });
            }

            // A FieldName without a dot is prefixed with name and stored back, e.g. "Amount"
            // becomes "Record.Amount". Later calls see the dot and leave it alone, and the error
            // message uses the name as it was before the prefix.
            if (!String.IsNullOrEmpty(FieldName))
            {
                var fieldName = FieldName;

                //Make doted path
                if (!FieldName.Contains("."))
                {
                    FieldName = name + "." + FieldName;
                }

                if (!ObjectPath.IsValid(FieldName, interpreter.Context))
                {
                    var msg = String.Format(Localizable.Messages.ValidationRuleIsAttachedToPathP0WhichIsInvalid.Text, fieldName);

                    context.Errors.Add(new VerificationMessage(msg, "", index, contextType));
                }
            }

            if (context.Errors.Count == errorCountBeforeVerification)
            {
                RuleStatus = RuleStatus.Valid;
            }
        }
    }

    /// <summary>
    /// Counts for one rule; the percentages are fractions from 0 to 1, not multiplied by 100.
    /// </summary>
    public class ValidationRuleSummary
    {
        public double PercentPassed
        {
            get
            {
                // With no runs the result is 0 instead of a division by zero; 3 passes in 4 runs
                // give 0.75.
                if (Ran == 0)
                {
                    return 0.0d;
                }

                return (double)Passed / Ran; 
            }
        }

        public double PercentFailed
        {
            get
            {
                if (Ran == 0)
                {
                    return 0.0d;
                }

                return (double)Failed / Ran;
            }
        }

        public int Failed;
        public int Passed;
        public int Ran;

        internal void Initialize()
        {
            Ran = 0;
            Passed = 0;
            Failed = 0;
        }
    }

    public class WriteConditionRuleList : RuleListBase
    {
        public WriteConditionRuleList() { }

        public WriteConditionRuleList(WriteConditionRuleList source) : base(source) { }

        /// <summary>
        /// The verification context must be a LayoutVerificationContext, or the cast throws.
        /// </summary>
        protected override NetInterpreter CreateInterpreter(VerificationContext context)
        {
            var layoutContext = (LayoutVerificationContext)context;
            return layoutContext.Layout.CreateWriteConditionInterpreter();
        }
    }
}
