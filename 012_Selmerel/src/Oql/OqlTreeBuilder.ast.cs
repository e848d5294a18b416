/*
 * Turns OQL query text into a tree of statement objects for SELECT, INSERT, UPDATE and DELETE. The
 * public entry point normalizes the text, runs the Grammatica-generated OqlParser, and rethrows
 * parser errors as OqlParsingException. It then walks the parse tree top-down, casting node ids to
 * OqlConstants to pick a Build method for each production. Each Build method reads children at
 * fixed indexes, and repeated items come as a first item followed by separator/item pairs with the
 * item at index 1. The class has no fields, so every call works only on the node it is given.
 */
using System;
using System.IO;
using PerCederberg.Grammatica.Runtime;
using Selmerel.Core;


namespace Selmerel.Oql {
    internal class OqlTreeBuilder {

        /// <summary>
        /// Passes an empty extra filter, which only a SELECT carries through to OqlQuery.
        /// </summary>
        internal OqlStatement BuildStatement(string queryText)
        {
            return BuildStatement(queryText, string.Empty);
        }

        internal OqlStatement BuildStatement (string queryText, string sqlWhere) {
            Node           parseTree = null;

            try
            {
                // Trailing whitespace is trimmed first so the check sees the last real character;
                // "select * from a  " becomes "select * from a;", an input already ending in ';'
                // is left as is, and an empty input becomes ";".
                queryText = queryText.TrimEnd();

                if (queryText.Length == 0 || queryText[queryText.Length - 1] != ';')
                {
                    queryText += ";";
                }
                
                using (var tokenStream = new StringReader(queryText))
                {
                    parseTree = (new OqlParser(tokenStream)).Parse();
                }
            }
            catch (ParserLogException exp)
            {
                // The exception carries the normalized text, so it includes any semicolon appended
                // above.
                throw new OqlParsingException(exp.Message, queryText, exp);
            }

            // Child 0 of the parse root is passed on, and its own child 0 then decides which kind
            // of statement is built.
            return BuildStatement(parseTree.GetChildAt(0),sqlWhere);
        }

        private OqlStatement BuildStatement (Node node, string sqlWhere) {
            Node            child;
            OqlConstants    type;
            OqlStatement    element;

            // The statement kind comes from the first child's id, and any id other than the four
            // statement kinds raises OqlParsingException.
            child = node.GetChildAt(0);
            type = (OqlConstants)child.GetId();

            switch (type)
            {
                case OqlConstants.QUERY:
                    element = BuildQuery(child,sqlWhere);
                    break;

                case OqlConstants.INSERT_STATEMENT:
                    element = BuildInsert(child);
                    break;

                case OqlConstants.UPDATE_STATEMENT:
                    element = BuildUpdate(child);
                    break;

                case OqlConstants.DELETE_STATEMENT:
                    element = BuildDelete(child);
                    break;

                default:
                    throw new OqlParsingException(
                        "Invalid node <" + type + "> encountered.");
            }

            return element;
        }

        private OqlQuery BuildQuery (Node node, string sqlWhere) {
            OqlSelect        select;
            OqlFrom          from = null;
            OqlWhere         where = null;
            OqlOrderByClause orderby = null;
            OqlGroupByClause groupby = null;

            // Child 0 is always the select clause; later clauses are matched by id, so their order
            // doesn't matter here, a repeated clause replaces the earlier one, and unmatched ids
            // are skipped.
            select = BuildSelect(node.GetChildAt(0));

            for (int c1 = 1; c1 < node.GetChildCount(); c1++)
            {
                switch ((OqlConstants)node.GetChildAt(c1).GetId())
                {
                    case OqlConstants.FROM_CLAUSE:
                        from = BuildFrom(node.GetChildAt(c1));
                        break;

                    case OqlConstants.WHERE_CLAUSE:
                        where = BuildWhere(node.GetChildAt(c1));
                        break; 

                    case OqlConstants.ORDER_BY:
                        orderby = BuildOrderBy(node.GetChildAt(c1));
                        break;

                    case OqlConstants.GROUP_BY:
                        groupby = BuildGroupBy(node.GetChildAt(c1));
                        break;
                }
            }

            // The extra SQL filter is stored next to the parsed WHERE and is not merged into it
            // here.
            return new OqlQuery(select, from, where, orderby, groupby,sqlWhere);
        }

        private OqlSelect BuildSelect (Node node) {
            OqlSelect       select = new OqlSelect();
            OqlElements    element = null;

            // Child 1 picks the select form: after DISTINCT the element list moves to child 2,
            // while COUNT, STAR and VARIABLE only set a flag or a name and leave Elements unset.
            if ((OqlConstants)node.GetChildAt(1).GetId() == OqlConstants.DISTINCT)
            {
                select.IsDistinct = true;
                element = BuildElements(node.GetChildAt(2));
            }
            else if ((OqlConstants)node.GetChildAt(1).GetId() == OqlConstants.COUNT)
            {
                select.IsCount = true;
            }
            else if ((OqlConstants)node.GetChildAt(1).GetId() ==OqlConstants.STAR)
            {
                select.IsStar = true;
            }
            else if ((OqlConstants)node.GetChildAt(1).GetId() ==OqlConstants.VARIABLE)
            {
                // The variable's raw token image is stored, so child 1 must be a Token.
                select.Variable = GetToken(node.GetChildAt(1));
            }
            else
            {
                element = BuildElements(node.GetChildAt(1));
            }
                
            if(element != null)
            {
                select.Elements = element;
            }

            return select;
        }

        /// <summary>
        /// For "a, b, c" the children are a, (',' b) and (',' c), so the list becomes a, b, c.
        /// </summary>
        private OqlList BuildNames (Node node) {
            Node   child;
            OqlList   names = new OqlList();
            OqlIdentifier name;

            child = node.GetChildAt(0);
            name = BuildElement(child);
            names.Add(name);

            for (int c1 = 1; c1 < node.GetChildCount(); c1++)
            {
                child = node.GetChildAt(c1);
                name = BuildElement(child.GetChildAt(1));
                names.Add(name);
            }

            return names;
        }

        private OqlElements BuildElements (Node node) {
            Node    child;
            OqlElements   elements = new OqlElements();
            OqlAlias   element;

            child = node.GetChildAt(0);
            // Each selected element is wrapped in an OqlAlias built from the identifier alone.
            element = new OqlAlias(BuildElement(child));
            elements.Add(element);

            for (int c1 = 1; c1 < node.GetChildCount(); c1++)
            {
                child = node.GetChildAt(c1).GetChildAt(1);
                element = new OqlAlias(BuildElement(child));
                elements.Add(element);
            }

            return elements;
        }

        private OqlAlias BuildAlias (Node node) {
            Node    child;
            OqlAlias   alias;
            
            // Only child 0 is read, so any alias name that follows it is ignored.
            child = node.GetChildAt(0);
            alias = new OqlAlias(BuildElement(child));               

            return alias;
        }

        private OqlTimePeriod BuildTimePeriod(Node argument)
        {
            // The period kind comes from the grandchild at child 0; the numbers sit at children 2
            // and 4, skipping the tokens between them.
            var period = GetNodeType(argument.GetChildAt(0).GetChildAt(0));

            var first = ((Token) argument.GetChildAt(2)).GetImage();

            string second = string.Empty;
            // With more than four children both numbers are read, so children [P, x, 3, y, 5] give
            // (P, 3, 5); with four or fewer the second number defaults to 1. Convert.ToInt32
            // throws on an image that isn't an integer, and that exception is not wrapped.
            if (argument.GetChildCount() > 4)
            {
                 second = ((Token) argument.GetChildAt(4)).GetImage();

                return new OqlTimePeriod(period, Convert.ToInt32(first), Convert.ToInt32(second));
            }

            return new OqlTimePeriod(period, Convert.ToInt32(first), 1);
        }

        private string GetToken(Node node)
        {
            return ((Token) node).GetImage();
        }

        private OqlConstants GetNodeType(Node node)
        {
            return (OqlConstants)node.GetId();
        }

        private OqlTimePeriod BuildTimePeriod2(Node timePeriod)
        {
            // A single child means only the period kind was given.
            if (timePeriod.GetChildCount() == 1)
            {
                return
                    new OqlTimePeriod(GetNodeType(timePeriod.GetChildAt(0).GetChildAt(0)));
            }
            var period = GetNodeType(timePeriod.GetChildAt(0).GetChildAt(0));
            int number = 0;
            int count = 1;

            bool isFiscal = false;

            // count walks past optional parts: an ICON number, then FISCAL. Children [P, 2,
            // FISCAL, S] give number 2, fiscal true and a sub-period from index 3; children [P, S]
            // give number 0, fiscal false and index 1.
            if (GetNodeType(timePeriod.GetChildAt(count)) == OqlConstants.ICON)
            {
                number = Convert.ToInt32(GetToken(timePeriod.GetChildAt(count)));
                count++;
            }
            if (GetNodeType(timePeriod.GetChildAt(count)) == OqlConstants.FISCAL)
            {
                isFiscal = true;
                count++;
            }

            var subPeriod = GetNodeType(timePeriod.GetChildAt(count).GetChildAt(0)); 


            // The sub-period is passed before the outer period.
            return
                new OqlTimePeriod(subPeriod, period, number, isFiscal);
        }

        /// <summary>
        /// An ELEMENT node wraps the dotted name, and a plain name node is used directly. The first
        /// token is the root, and each later child is a separator/part pair.
        /// </summary>
        private OqlIdentifier BuildElement (Node node) {
            Node         child = null;
            OqlIdentifier    element;

            if((OqlConstants)node.GetId() == OqlConstants.ELEMENT)
            {
                child = node.GetChildAt(0);        
            }
            else
            {
                child = node;
            }


            // The first token's image becomes the root name as is; only the later parts have
            // brackets stripped.
            element = new OqlIdentifier(((Token)child.GetChildAt(0)).GetImage());
            
            for (int c1 = 1; c1 < child.GetChildCount(); c1++)
            {
                Node temp = child.GetChildAt(c1);
                
                string csep = ((Token)temp.GetChildAt(1)).GetImage();
            
                // A part starting with '[' loses its first and last characters, so "[Order Date]"
                // becomes "Order Date"; images shorter than two characters are kept unchanged.
                if (csep.Length >= 2)
                {
                    if (csep[0] == '[')
                        csep = csep.Substring(1, csep.Length - 2);
                }
                
                element.Add(csep);
            }
            
            return element;
        }

        private OqlFrom BuildFrom (Node node) {

            // Child 0 is the keyword token, so the source name is at child 1.
            return new OqlFrom(BuildElement(node.GetChildAt(1)));
        }

        private OqlWhere BuildWhere (Node node) {

            // The condition sits at child 1, after the keyword token.
            return new OqlWhere(BuildExpression(node.GetChildAt(1)));
        }

        private OqlBase BuildExpression (Node node) {

            return BuildOrCondition(node.GetChildAt(0));
        }

        private OqlBase BuildOrCondition (Node node) {
            OqlBase   binaryOperator;
            OqlBase   element;
            Node    child;
            string  or;

            // OR chains fold to the left, so "a or b or c" becomes ((a OR b) OR c); since each
            // operand is an AND chain, AND binds tighter.
            element = BuildAndCondition(node.GetChildAt(0));

            for (int c1 = 1; c1 < node.GetChildCount(); c1++)
            {
                child = node.GetChildAt(c1);
                // The token image is kept so the operator's original spelling travels with the
                // node.
                or = ((Token)child.GetChildAt(0)).GetImage();
                binaryOperator = BuildAndCondition(child.GetChildAt(1));
                element = new OqlBinaryOperator(element, OqlConstants.OR, 
                    binaryOperator, or);
            }

            return element;
        }

        private OqlBase BuildAndCondition (Node node) {
            OqlBase   binaryOperator;
            OqlBase   element;
            Node    child;
            String  and;

            // Same left fold as OR, over single conditions.
            element = BuildCondition(node.GetChildAt(0));

            for (int c1 = 1; c1 < node.GetChildCount(); c1++)
            {
                child = node.GetChildAt(c1);
                and = ((Token)child.GetChildAt(0)).GetImage();
                binaryOperator = BuildCondition(child.GetChildAt(1));
                element = new OqlBinaryOperator(element,
                    OqlConstants.AND, binaryOperator, and);
            }

            return element;
        }

        /// <summary>
        /// Child 0 is the left-hand identifier and child 1 is the operator part. A leading NOT
        /// shifts the operator to index 1, which makes atom the index of the first operand: 2 after
        /// NOT, otherwise 1. A bracketed condition holds its expression at child 1.
        /// </summary>
        private OqlBase BuildCondition (Node node) {
            var not = false;    

            OqlBase  element;
            Node   child;

            OqlConstants     type;
            string  value;
            int     atom;

            // A bracketed condition recurses into a full expression.
            if ((OqlConstants)node.GetChildAt(0).GetId() == OqlConstants.LP)
            {
                return new OqlParantheses(BuildExpression(node.GetChildAt(1)));
            }

            element = BuildElement(node.GetChildAt(0));

            child = node.GetChildAt(1);

            type = (OqlConstants)child.GetChildAt(0).GetId();
            value = string.Empty;
            
            // A NOT before the operator moves the operator token to index 1, and its image becomes
            // the operator text.
            if (type == OqlConstants.NOT)
            {

                not = true;

                type = (OqlConstants)child.GetChildAt(1).GetId();
                value = (((Token)(child.GetChildAt(1)))).GetImage();
                
            }
            else
            {
                value = (((Token)(child.GetChildAt(0)))).GetImage();                
            }


            atom = (not) ? 2 : 1;                     
            
            switch (type)
            {
                case OqlConstants.EQUAL:
                case OqlConstants.COMPARISON:
                case OqlConstants.LIKE:
                case OqlConstants.IS:
                
                     // For these operators the NOT flag is recomputed from the child count alone:
                     // "x is not null" yields [IS, NOT, NULL], so type stays IS, count 3 sets not,
                     // and atom 2 selects NULL; "x = 5" yields two children and atom 1.
                     not = (child.GetChildCount() == 3);
                     atom = (not) ? 2 : 1;                     
                
                    element = new OqlBinaryOperator(element, type,
                        BuildAtom(child.GetChildAt((atom))), value) { HasNot = not }; 
                    break; 

                case OqlConstants.BETWEEN:
                    // The low bound is at atom and the high bound at atom + 2, skipping the child
                    // between them; after NOT both shift by one.
                    element = new OqlRange(element as OqlIdentifier,
                        BuildAtom(child.GetChildAt(atom)),
                        BuildAtom(child.GetChildAt(atom + 2))) { HasNot = not };
                   
                    break;

                case OqlConstants.IN:
                    // The IN list is built from atoms only, and NOT sets NotIn instead of HasNot.
                    element = new OqlInClause(element as OqlIdentifier,
                        BuildList(child.GetChildAt(atom)),
                        false) { NotIn = not };
                    break;

                case OqlConstants.DURING:
                    OqlDuring exp = null;
                    
                    // A TIME_PERIOD node uses the numbered form; any other node is read as the
                    // keyword form with an optional count and FISCAL.
                    if(GetNodeType(child.GetChildAt(atom))== OqlConstants.TIME_PERIOD)
                    {
                        exp = new OqlDuring(element as OqlIdentifier,
                        BuildTimePeriod(child.GetChildAt(atom)));
                    }
                    else
                    {
                    exp = new OqlDuring(element as OqlIdentifier,
                        BuildTimePeriod2(child.GetChildAt(atom)));
                    }

                    element = exp;

                    break;
                default:
                    // Any other operator id fails, naming the enum member in the message.
                    throw new OqlParsingException(string.Format("Unexpected token <{0}> found.", type.ToString()));

            }
                      
             return element;
        }

        private OqlBase BuildInClause (Node node) {

            OqlConstants    type;

            // Child 1 decides between a literal list and a subquery; a subquery gets no extra SQL
            // filter.
            type = (OqlConstants)node.GetChildAt(1).GetId();

            
            if (type == OqlConstants.LIST)
            {
                

                return BuildList(node.GetChildAt(1));
            }
            
            if (type == OqlConstants.QUERY)
            {

                return BuildQuery(node.GetChildAt(1),string.Empty);
            }

            throw new OqlParsingException(
                    "Unexpected token <" + type + "> found.");
        }

        private OqlList BuildList (Node node) {
            Node    child;
            Node    webs;
            OqlList    list;
            OqlBase     element;

            // The items sit under child 1; the first is an atom, and each later child is a
            // separator/atom pair.
            child = node.GetChildAt(1);

            list = new OqlList();
            element = BuildAtom(child.GetChildAt(0));
            
            list.Add(element);

            for (int c1 = 1; c1 < child.GetChildCount(); c1++)
            {
                webs = child.GetChildAt(c1);
                element = BuildAtom(webs.GetChildAt(1));
                list.Add(element);
            }

            return list;
        }

        private OqlBase BuildAtom (Node node) {
            OqlConstants     type;
            string  value;
            OqlBase element;

            // The kind comes from the first child token, and constants keep their raw image text,
            // with the DataType telling how to read it.
            type = (OqlConstants)node.GetChildAt(0).GetId();
            value = GetToken(node.GetChildAt(0));

            switch (type)
            {
                case OqlConstants.ICON:
                    element = new OqlConstant(value, DataType.Integer);
                    break;
                case OqlConstants.CCON:
                    element = new OqlConstant(value, DataType.String);
                    break;
                case OqlConstants.RCON:
                    element = new OqlConstant(value, DataType.Real);
                    break;
                case OqlConstants.NULL:
                    element = new OqlNullKeyword();
                    break;
                // Parameters and names are not atoms here and fail; BuildValue handles parameters
                // separately.
                default:
                    throw new OqlParsingException(
                        "Unexpected token <" + type + "> found.");
            }

            return element;
        }

        private OqlOrderByClause BuildOrderBy (Node node) {
            Node               child;
            OqlOrderByClause   list;
            OqlOrderIdentifier element;

            // Children 0 and 1 are skipped, and the list of sort items is at child 2.
            child = node.GetChildAt(2);

            list = new OqlOrderByClause();
            element = BuildOrderIdentifier(child.GetChildAt(0));
            list.List.Add(element);

            for (int c1 = 1; c1 < child.GetChildCount(); c1++)
            {
                node = child.GetChildAt(c1);
                element = BuildOrderIdentifier(node.GetChildAt(1));
                list.List.Add(element);
            }

            return list;
        }

        private OqlOrderIdentifier BuildOrderIdentifier (Node node) {
            Node         child;
            SortOrder   type;

            // With a single child no direction was written, so the identifier uses
            // OqlOrderIdentifier's default order.
            if (node.GetChildCount() == 1)
            {
                return new OqlOrderIdentifier(BuildElement(node.GetChildAt(0)));
            }

            child = node.GetChildAt(1);
            // ASC gives Ascending and any other direction token gives Descending.
            type = ((OqlConstants)child.GetChildAt(0).GetId() == OqlConstants.ASC) ?
                SortOrder.Ascending : SortOrder.Descending;

            return new OqlOrderIdentifier(BuildElement(node.GetChildAt(0)),
                    type);
        }

        private OqlGroupByClause BuildGroupBy (Node node) {
            Node               child;
            OqlGroupByClause   list;
            OqlBase            element;

            // Same layout as ORDER BY, but the items are bare identifiers with no direction.
            child = node.GetChildAt(2);

            list = new OqlGroupByClause();
            element = BuildElement(child.GetChildAt(0));
            list.List.Add(element);

            for (int c1 = 1; c1 < child.GetChildCount(); c1++)
            {
                node = child.GetChildAt(c1);
                element = BuildElement(node.GetChildAt(1));
                list.List.Add(element);
            }

            return list;
        }

         private OqlValueList BuildIdentifierValueList (Node node) {
           // Column names are at child 1 and values at child 5; the children between them are
           // skipped.
           OqlList  identifiers = BuildNames(node.GetChildAt(1));
            OqlExprList values = new OqlExprList();

            // BuildValues fills the list passed in and returns that same instance.
            values = BuildValues(node.GetChildAt(5), values);

            return new OqlValueList(identifiers, values,false);
        }


        private OqlExprList BuildValues (Node node, OqlExprList list) {
            Node   child;
            OqlBase element;

            child = node.GetChildAt(0);
            element = BuildValue(child);
            list.Add(element);

            for (int c1 = 1; c1 < node.GetChildCount(); c1++)
            {
                child = node.GetChildAt(c1);
                element = BuildValue(child.GetChildAt(1));
                list.Add(element);
            }

            return list;
        }

        private OqlConstants GetChildNodeType(Node node, int index = 0)
        {
            return (OqlConstants)node.GetChildAt(index).GetId();
        }

        private OqlBase BuildValue (Node node) {
            OqlConstants     type;


            type = GetChildNodeType(node);

            // An ATOM child becomes a constant; any other child is taken as a parameter token
            // whose image names the parameter.
            if (type == OqlConstants.ATOM)
            {
                return BuildAtom(node.GetChildAt(0));
            }

            return BuildParameter(node.GetChildAt(0));
        }

        private OqlValue BuildParameter (Node node) {
            OqlParameter parameter = new OqlParameter(GetToken(node));


            return parameter;
        }

        private OqlValueList BuildSetNameValues (Node node) {
            OqlList    names = new OqlList();
            OqlExprList    values = new OqlExprList();

            // The first assignment is at child 1; each child from index 2 on carries its
            // assignment at index 1, behind a separator.
            BuildSetNameValue(node.GetChildAt(1), names, values);

            for (int c1 = 2; c1 < node.GetChildCount(); c1++)
            {
                Node child = node.GetChildAt(c1);
                BuildSetNameValue(child.GetChildAt(1), names, values);
            }

            // The true flag marks SET name/value pairs, while INSERT builds its list with false.
            return new OqlValueList(names, values,true);
        }

        private void BuildSetNameValue (Node node, OqlList elements, OqlExprList values) {
            Node   child;
            OqlIdentifier element;
            OqlBase value;

            // The name is at child 0 and the value at child 2, skipping the child between them.
            child = node.GetChildAt(0);
            element = BuildElement(child);
            child = node.GetChildAt(2);
            value = BuildValue(child);

            // Names and values are appended together, so index i in each list refers to the same
            // assignment.
            elements.Add(element);
            values.Add(value);
        }

        private OqlInsert BuildInsert (Node node) {
            // An optional INTO moves the table name from child 1 to child 2, and the column/value
            // list follows directly.
            var start = GetChildNodeType(node,1) == OqlConstants.INTO? 2:1;

            OqlIdentifier element = BuildElement(node.GetChildAt(start));
            OqlValueList clause = BuildIdentifierValueList(node.GetChildAt(start+1));

            return new OqlInsert(element, clause);
        }

        private OqlDelete BuildDelete (Node node) {

            // An optional FROM shifts the name the same way; a WHERE is read only when another
            // child follows the name.
            var start = GetChildNodeType(node,1) == OqlConstants.FROM? 2:1;

            OqlIdentifier element = BuildElement(node.GetChildAt(start));
            OqlWhere where = null;
            if (node.GetChildCount() > (start  + 1))
            {
                where = BuildWhere(node.GetChildAt(start + 1));
            }

            return new OqlDelete(element, where);
        }

        private OqlUpdate BuildUpdate (Node node) {
            OqlWhere where = null;
            // UPDATE has no optional keyword, so the name is at child 1, the assignments at 2 and
            // any WHERE at 3.
            int start = 1;
            OqlIdentifier element = BuildElement(node.GetChildAt(start));
            OqlValueList clause = BuildSetNameValues(node.GetChildAt(start + 1));

            if (node.GetChildCount() > (start + 2))
            {
                where = BuildWhere(node.GetChildAt(start + 2));
            }

            return new OqlUpdate(element, clause, where);
        }
    }
}
