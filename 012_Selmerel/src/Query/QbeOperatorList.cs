/*
 * Keeps one process-wide list of QBE operators, filled once under a lock on first access to
 * Instance. Add stores each operator both in the ordered CollectionBase list and in a Hashtable
 * keyed by its Operator value. The Operator indexer reads the hash and throws for unknown
 * operators, while the int indexer reads by position. GetQbeOperatorList builds a new, separate
 * list holding the operators whose ApplicableTypes cover a given data type.
 */
using System;
using System.Collections;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Oql.Qbe_and_Filter;

namespace Selmerel.Query
{
    [Serializable]
    public class QbeOperatorList : CollectionBase
    {
        #region Singleton code

        /// <summary>
        /// Marked volatile so that the unlocked null check in Instance reads the reference only
        /// after it has been assigned under the lock.
        /// </summary>
        private static volatile QbeOperatorList _Instance;

        public static QbeOperatorList Instance
        {
            get
            {
                // Double-checked lock on the type object. _Instance is assigned after
                // InitializeOperatorList has run, so other threads only see a filled list.
                if (_Instance == null)
                {
                    lock (typeof(QbeOperatorList))
                    {
                        if (_Instance == null)
                        {
                            var instance = new QbeOperatorList();
                            instance.InitializeOperatorList();
                            _Instance = instance;
                        }
                    }
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Filled only by Add, alongside List, so that lookup by Operator does not scan the list.
        /// When two entries share an Operator, the later one wins here but both stay in List.
        /// </summary>
        private readonly Hashtable _OperatorHash = new Hashtable();

        /// <summary>
        /// Singleton contructor. Should not be visible to outside code.
        /// </summary>
        private QbeOperatorList() { }

        #endregion

        #region Public Members

        public QbeOperator this[int index] => List[index] as QbeOperator;

        public QbeOperator this[Operator oper]
        {
            get
            {
                // The Hashtable indexer returns null for a missing key, and the cast of null
                // succeeds, so the null check below is what rejects an unknown operator.
                var op = (QbeOperator) _OperatorHash[oper];
                if (op == null)
                {
                    throw new OqlTypeCheckingException(string.Format(Localization.Localizable.Messages.InvalidOperatorP0.Text, oper));
                }
                return op;
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Registers 17 operators, each with a distinct Operator value. Their order here is the
        /// order of the int indexer and of the filtered lists.
        /// </summary>
        private void InitializeOperatorList()
        {
            // EqualTo, NotEqualTo, IsNull and IsNotNull use this set, so these operators apply to
            // Integer, Real, String and Date.
            var numberTypes = DataType.Integer |
                              DataType.Real |
                              DataType.String |
                              DataType.Date;

            // InList and NotInList use this set, so list input is offered for Integer and String
            // but not for Real or Date.
            var stringTypes = DataType.Integer | DataType.String;

            // Covers the same four types as numberTypes; the ordering comparisons and the range
            // operators use it.
            var ordinalTypes = DataType.Date | DataType.String | DataType.Integer |
                               DataType.Real;
            
            Add(new QbeOperator(Operator.EqualTo, "Equal",
                                "{0} = {1}",
                                "= {0}",
                                InputType.SingleValue,
                                numberTypes));

            Add(new QbeOperator(Operator.NotEqualTo, "Not equal",
                                "{0} != {1}",
                                "!= {0}", InputType.SingleValue,
                                numberTypes));

            Add(new QbeOperator(Operator.LessThan, "Less",
                                "{0} < {1}",
                                "< {0}", InputType.SingleValue,
                                ordinalTypes));

            Add(new QbeOperator(Operator.LessThanEqualTo, "Less or equal",
                                "{0} <= {1}",
                                "<= {0}", InputType.SingleValue,
                                ordinalTypes));

            Add(new QbeOperator(Operator.GreaterThan, "Greater",
                                "{0} > {1}",
                                "> {0}", InputType.SingleValue,
                                ordinalTypes));

            Add(new QbeOperator(Operator.GreaterThanEqualTo, "Greater or equal",
                                "{0} >= {1}",
                                ">= {0}", InputType.SingleValue,
                                ordinalTypes));

            Add(new QbeOperator(Operator.InList, "In list",
                                "{0} in ({1})",
                                "In ({0})", InputType.List,
                                stringTypes));

            Add(new QbeOperator(Operator.NotInList, "Not in list",
                                "{0} not in ({1})",
                                "Not In ({0})", InputType.List,
                                stringTypes));

            Add(new QbeOperator(Operator.Between, "In range",
                                "{0} between {1} and {2}",
                                "Range({0}-{1})", InputType.Range,
                                ordinalTypes));

            Add(new QbeOperator(Operator.NotBetween, "Not in range",
                                "{0} not between {1} and {2}",
                                "Not in Range({0}-{1})", InputType.Range,
                                ordinalTypes));

            Add(new QbeOperator(Operator.BeginsWith, "Begins with",
                                "{0} like {1}",
                                "Begins with ({0})", InputType.SingleValue,
                                DataType.String));

            Add(new QbeOperator(Operator.PartialMatch, "Partial match",
                                "{0} like {1}",
                                "Partial Match ({0})", InputType.SingleValue,
                                DataType.String));

            Add(new QbeOperator(Operator.RelativeRange, "Time period",
                                "{0} during {1}",
                                "During {0}", InputType.SingleValue,
                                DataType.Date));

            // InputType.None marks operators that take no user value; their format uses only the
            // path.
            Add(new QbeOperator(Operator.IsEmptyString, "Is Empty String",
                                "{0} = ''",
                                "= ''", InputType.None,
                                DataType.String));

            Add(new QbeOperator(Operator.IsNotEmptyString, "Is Not Empty String",
                                "{0} != ''",
                                "!= ''", InputType.None,
                                DataType.String));

            Add(new QbeOperator(Operator.IsNull,
                                "Is null",
                                "{0} is null",
                                "is null", InputType.None,
                                numberTypes));

            Add(new QbeOperator(Operator.IsNotNull,
                                "Is not null",
                                "{0} is not null",
                                "is not null", InputType.None,
                                numberTypes));
        }

        /// <summary>
        /// Returns the index from CollectionBase, not a status code.
        /// </summary>
        private int Add(QbeOperator op)
        {
            _OperatorHash[op.Operator] = op;
            return List.Add(op);
        }

        /// <summary>
        /// Called on Instance, it returns a new list rather than the singleton. The new list gets
        /// its own hash through Add, so its Operator indexer throws for operators that were
        /// filtered out.
        /// </summary>
        public QbeOperatorList GetQbeOperatorList(DataType dataType)
        {
            var list = new QbeOperatorList();

            foreach (QbeOperator op in List)
            {
                // Subset test: for DataType.Real this keeps EqualTo, the ordering comparisons and
                // the ranges, but drops InList, BeginsWith and RelativeRange, whose sets lack the
                // Real bit.
                if ((dataType & op.ApplicableTypes) == dataType)
                {
                    // The same QbeOperator objects are shared with the source list, so changing
                    // one affects every list that holds it.
                    list.Add(op);
                }
            }

            return list;
        }

        #endregion
    }
}
