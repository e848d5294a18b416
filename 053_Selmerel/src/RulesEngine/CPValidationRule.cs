/*
 * Holds validation rules, each a boolean expression plus a message, and runs them in list order
 * against an interpreter. The list's Run evaluates each rule, collects messages chosen by
 * ResultOption and may stop early according to ValidationOption. The one-argument Run returns the
 * first failing rule's message, or null when none fails.
 */
using System.Collections.Specialized;
using System.Xml;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Parser;

namespace Selmerel.RulesEngine
{
    public enum ValidationOption
    {
        RunAll = 1, // run all validation and return all messages
        /// <summary>
        /// StopOnFirstFail is zero, so it is the default value of this enum.
        /// </summary>
        StopOnFirstFail = 0,
        StopOnFirstPass = 2
    }

    public enum ResultOption
    {
        ReturnAll=1,
        ReturnPassed=2, // only return passed
        /// <summary>
        /// The values are distinct bits, but Run matches them exactly, so a combined value such as
        /// 6 hits no case and adds no messages.
        /// </summary>
        ReturnFailed = 4, // only return failed
    }
    public class CPValidationRuleList : System.Collections.CollectionBase
    {
        public CPValidationRule this[int index]
        {
            get
            {
                return (CPValidationRule)List[index];
            }

            set
            {
                List[index] = value;
            }
        }

        public void Add(CPValidationRule rule)
        {
            List.Add(rule);
        }

        public string Run(NetInterpreter interpreter)
        {
            var result = Run(interpreter, ValidationOption.StopOnFirstFail, ResultOption.ReturnFailed);
            // With StopOnFirstFail and ReturnFailed the list holds at most one message, the first
            // failing rule's.
            return result.Count == 0 ==true ? null : result[0];
        }

        public StringCollection Run(NetInterpreter interpreter, ValidationOption validationOption, ResultOption resultOption)
        {
            StringCollection result = new StringCollection();
            foreach (CPValidationRule rule in this)
            {
                // Rules without an expression are skipped and never trigger an early stop.
                if (rule.Expression != null)
                {
                    object ruleResult = rule.Run(interpreter);
                    if (ruleResult is bool boolResult)
                    {
                        switch (resultOption)
                        {
                            case ResultOption.ReturnAll:

                                result.Add(rule.Message);
                                break;
                            case ResultOption.ReturnFailed:
                                if(!boolResult)
                                {
                                    result.Add(rule.Message);
                                }
                                break;
                            case ResultOption.ReturnPassed:

                                if (boolResult)
                                {
                                    result.Add(rule.Message);
                                }
                                break;
                        }

                        // The stop checks run after the message is recorded, so the deciding
                        // rule's message is included. Example: rules giving true, false, false
                        // with StopOnFirstFail and ReturnFailed return just the second rule's
                        // message.
                        if (validationOption == ValidationOption.StopOnFirstFail && boolResult == false)
                        {
                            break;
                        }

                        if (validationOption == ValidationOption.StopOnFirstPass && boolResult == true)
                        {
                            break;
                        }
                    }
                    else
                    {
                        throw new LangException(string.Format(Localization.Localizable.Messages.ValidationErrorReturnedUnexpectedDataTypeP0.Text, rule.GetType().Name));
                    }
                }
            }

            return result;
        }
    }

    public class CPValidationRule
    {
        [XmlAttribute] public DateTime EffectiveDate;

        [XmlAttribute] public DateTime ExpirationDate;
        [XmlAttribute] public string Message;
        [XmlAttribute] public object ReferenceDate;

        [XmlAttribute] 
        public int SequenceNumber;

        public CPValidationRule(string expressionText, string message)
        {
            Message = message;
            Expression = new Expression(expressionText, false);
        }

        [XmlAttribute]
        public string ExpressionText
        {
            get { return Expression.Text; }
        }

        public Expression Expression { get; }

        public bool Run(NetInterpreter interpreter)
        {
            // The unboxing cast throws InvalidCastException if the expression yields anything
            // other than a bool.
            return (bool)Expression.Run(interpreter);
        }
    }
}
