/*
 * Family-tree column node that carries a comparison: an operator, a minimum value, an optional
 * maximum value and the CLR type of the value. ToString renders it as a one-line tagged debug
 * string.
 */
using System;

namespace Selmerel.Oql
{
    internal class OqlFilter : Column
    {
        public Type DataType;
        public string MaximumValue;
        public string MinimumValue;
        public string Operator;

        public OqlFilter(FamilyTree tree, string oper, string minValue, Type type, string maxValue) : base(tree)
        {
            Tree = tree;

            Operator = oper;

            MinimumValue = minValue;

            MaximumValue = maxValue;

            DataType = type;
        }

        /// <summary>
        /// Leaves MaximumValue null. The other constructor is for filters that also need an upper
        /// value.
        /// </summary>
        public OqlFilter(FamilyTree tree, string oper, string minValue, Type type) : base(tree)
        {
            Tree = tree;

            Operator = oper;

            MinimumValue = minValue;

            DataType = type;
        }

        public override string ToString(int level)
        {
            return ToString(level, 0);
        }

        /// <summary>
        /// Example: operator "=" and value 5 give "&lt;tabs&gt;Filter&lt;alias.table.column =
        /// 5&gt;\n". MaximumValue and DataType are not printed.
        /// </summary>
        public override string ToString(int level, int indentLevel)
        {
            string ret = Common.GetTabs(indentLevel) + "Filter<" + GetTableAlias(level) + "." + GetTable(level) + "." +
                         GetColumn(level) + " ";

            ret += Operator + " ";

            ret += MinimumValue + ">\n";

            return ret;
        }
    }
}
