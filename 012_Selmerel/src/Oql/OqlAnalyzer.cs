/*
 * Routes each node event from the Grammatica runtime to a hook for that node kind of the Oql
 * grammar, so a subclass can handle one token or production by overriding one small method. The
 * runtime reports a node three ways: Enter when the node starts, Child each time a finished child
 * is ready to join a production, and Exit when the node is done. Enter, Exit and Child switch on
 * node.Id against OqlConstants and cast the node to Token or Production before calling the
 * matching hook. Every default Enter hook does nothing, every default Exit hook hands back its
 * argument and every default Child hook attaches the child, so an analyzer that overrides nothing
 * leaves the tree as it was built. Enter and Child ignore ids they do not list, while Exit returns
 * such a node unchanged.
 */
using PerCederberg.Grammatica.Runtime;

namespace Selmerel.Oql {
    #region Analyzer

    /// <summary>
    /// Abstract although it declares no abstract members, because every hook already has a working
    /// default and a concrete subclass overrides only the ones it needs. Token kinds get an Enter
    /// and Exit pair with no Child method, since a token never has children. Production kinds get
    /// an Enter, Exit and Child triple.
    /// </summary>
    public abstract class OqlAnalyzer : Analyzer {
        /// <summary>
        /// Called for a node before any of its children are handled. It returns void, so a hook
        /// reached from here can read or change the node but cannot replace it with another one;
        /// replacing is only possible in Exit. Example: a node whose Id equals (int)
        /// OqlConstants.WHERE is cast to Token and handed to EnterWhere, which does nothing unless
        /// overridden.
        /// </summary>
        public override void Enter(Node node){
            // Each case label is an OqlConstants value cast to int so that it can match the int
            // Id. The cast inside each branch relies on the id telling token kinds apart from
            // production kinds. If a node carrying a token id were not a Token, the cast would
            // throw InvalidCastException before any hook ran.
            switch (node.Id) {
                // Token cases come first and cast to Token. Every call is followed by break, so at
                // most one hook runs for any node.
                case ((int) OqlConstants.AND):
                    EnterAnd((Token)node);
                    break;
                case ((int) OqlConstants.OR):
                    EnterOr((Token)node);
                    break;
                case ((int) OqlConstants.NOT):
                    EnterNot((Token)node);
                    break;
                case ((int) OqlConstants.TRUE):
                    EnterTrue((Token)node);
                    break;
                case ((int) OqlConstants.FALSE):
                    EnterFalse((Token)node);
                    break;
                // CCON, ICON and RCON are separate token kinds, so a subclass that wants to treat
                // every literal alike has to override each of their hooks.
                case ((int) OqlConstants.CCON):
                    EnterCcon((Token)node);
                    break;
                // BAD_CCON is routed like any other token, and its default hooks do nothing.
                // Reporting or rejecting such input is therefore left entirely to a subclass.
                case ((int) OqlConstants.BAD_CCON):
                    EnterBadCcon((Token)node);
                    break;
                case ((int) OqlConstants.BAD_IDENTIFIER):
                    EnterBadIdentifier((Token)node);
                    break;
                case ((int) OqlConstants.ICON):
                    EnterIcon((Token)node);
                    break;
                case ((int) OqlConstants.RCON):
                    EnterRcon((Token)node);
                    break;
                case ((int) OqlConstants.LP):
                    EnterLp((Token)node);
                    break;
                case ((int) OqlConstants.RP):
                    EnterRp((Token)node);
                    break;
                case ((int) OqlConstants.STAR):
                    EnterStar((Token)node);
                    break;
                // COMPARISON and EQUAL are dispatched as two different kinds, so an override of
                // EnterComparison never sees a token whose Id is EQUAL; that token reaches
                // EnterEqual instead.
                case ((int) OqlConstants.COMPARISON):
                    EnterComparison((Token)node);
                    break;
                case ((int) OqlConstants.EQUAL):
                    EnterEqual((Token)node);
                    break;
                case ((int) OqlConstants.COMMA):
                    EnterComma((Token)node);
                    break;
                case ((int) OqlConstants.SEMICOLON):
                    EnterSemicolon((Token)node);
                    break;
                case ((int) OqlConstants.DOT):
                    EnterDot((Token)node);
                    break;
                // BAD_TOKEN, like BAD_CCON and BAD_IDENTIFIER, gets no special treatment in this
                // switch; without an override it passes through Enter silently.
                case ((int) OqlConstants.BAD_TOKEN):
                    EnterBadToken((Token)node);
                    break;
                case ((int) OqlConstants.LIKE):
                    EnterLike((Token)node);
                    break;
                case ((int) OqlConstants.DISTINCT):
                    EnterDistinct((Token)node);
                    break;
                case ((int) OqlConstants.FROM):
                    EnterFrom((Token)node);
                    break;
                case ((int) OqlConstants.AS):
                    EnterAs((Token)node);
                    break;
                case ((int) OqlConstants.ASC):
                    EnterAsc((Token)node);
                    break;
                case ((int) OqlConstants.DESC):
                    EnterDesc((Token)node);
                    break;
                case ((int) OqlConstants.COUNT):
                    EnterCount((Token)node);
                    break;
                case ((int) OqlConstants.ORDER):
                    EnterOrder((Token)node);
                    break;
                case ((int) OqlConstants.GROUP):
                    EnterGroup((Token)node);
                    break;
                case ((int) OqlConstants.BY):
                    EnterBy((Token)node);
                    break;
                case ((int) OqlConstants.SELECT):
                    EnterSelect((Token)node);
                    break;
                case ((int) OqlConstants.NULL):
                    EnterNull((Token)node);
                    break;
                case ((int) OqlConstants.IS):
                    EnterIs((Token)node);
                    break;
                case ((int) OqlConstants.WHERE):
                    EnterWhere((Token)node);
                    break;
                case ((int) OqlConstants.IN):
                    EnterIn((Token)node);
                    break;
                case ((int) OqlConstants.BETWEEN):
                    EnterBetween((Token)node);
                    break;
                case ((int) OqlConstants.DURING):
                    EnterDuring((Token)node);
                    break;
                case ((int) OqlConstants.DAYS):
                    EnterDays((Token)node);
                    break;
                case ((int) OqlConstants.WEEKS):
                    EnterWeeks((Token)node);
                    break;
                case ((int) OqlConstants.MONTHS):
                    EnterMonths((Token)node);
                    break;
                case ((int) OqlConstants.QUARTERS):
                    EnterQuarters((Token)node);
                    break;
                case ((int) OqlConstants.YEARS):
                    EnterYears((Token)node);
                    break;
                case ((int) OqlConstants.CURRENT):
                    EnterCurrent((Token)node);
                    break;
                case ((int) OqlConstants.PREVIOUS):
                    EnterPrevious((Token)node);
                    break;
                case ((int) OqlConstants.NEXT):
                    EnterNext((Token)node);
                    break;
                case ((int) OqlConstants.FISCAL):
                    EnterFiscal((Token)node);
                    break;
                case ((int) OqlConstants.TODAY):
                    EnterToday((Token)node);
                    break;
                case ((int) OqlConstants.TOMORROW):
                    EnterTomorrow((Token)node);
                    break;
                case ((int) OqlConstants.YESTERDAY):
                    EnterYesterday((Token)node);
                    break;
                case ((int) OqlConstants.UPDATE):
                    EnterUpdate((Token)node);
                    break;
                case ((int) OqlConstants.DELETE):
                    EnterDelete((Token)node);
                    break;
                case ((int) OqlConstants.INSERT):
                    EnterInsert((Token)node);
                    break;
                case ((int) OqlConstants.UPSERT):
                    EnterUpsert((Token)node);
                    break;
                case ((int) OqlConstants.VALUES):
                    EnterValues((Token)node);
                    break;
                case ((int) OqlConstants.INTO):
                    EnterInto((Token)node);
                    break;
                case ((int) OqlConstants.SET):
                    EnterSet((Token)node);
                    break;
                case ((int) OqlConstants.PARAMETER):
                    EnterParameter((Token)node);
                    break;
                case ((int) OqlConstants.VARIABLE):
                    EnterVariable((Token)node);
                    break;
                case ((int) OqlConstants.TERMINALIDENTIFIER):
                    EnterTerminalidentifier((Token)node);
                    break;
                // From here on the ids name productions, and the node is cast to Production. The
                // split between token and production cases matches the parameter types of the
                // hooks further down.
                case ((int) OqlConstants.OQLSTATEMENT):
                    EnterOqlstatement((Production)node);
                    break;
                case ((int) OqlConstants.STATEMENT):
                    EnterStatement((Production)node);
                    break;
                case ((int) OqlConstants.QUERY):
                    EnterQuery((Production)node);
                    break;
                case ((int) OqlConstants.SELECT_CLAUSE):
                    EnterSelectClause((Production)node);
                    break;
                case ((int) OqlConstants.FROM_CLAUSE):
                    EnterFromClause((Production)node);
                    break;
                case ((int) OqlConstants.WHERE_CLAUSE):
                    EnterWhereClause((Production)node);
                    break;
                case ((int) OqlConstants.ORDER_BY):
                    EnterOrderBy((Production)node);
                    break;
                case ((int) OqlConstants.GROUP_BY):
                    EnterGroupBy((Production)node);
                    break;
                case ((int) OqlConstants.ELEMENTS):
                    EnterElements((Production)node);
                    break;
                case ((int) OqlConstants.REST_ELEMENTS):
                    EnterRestElements((Production)node);
                    break;
                case ((int) OqlConstants.IDENTIFIER):
                    EnterIdentifier((Production)node);
                    break;
                case ((int) OqlConstants.REST_IDENTIFIER):
                    EnterRestIdentifier((Production)node);
                    break;
                case ((int) OqlConstants.ELEMENT):
                    EnterElement((Production)node);
                    break;
                case ((int) OqlConstants.ORDER_IDENTIFIERS):
                    EnterOrderIdentifiers((Production)node);
                    break;
                case ((int) OqlConstants.REST_ORDER_IDENTIFIER):
                    EnterRestOrderIdentifier((Production)node);
                    break;
                case ((int) OqlConstants.ORDER_IDENTIFIER):
                    EnterOrderIdentifier((Production)node);
                    break;
                case ((int) OqlConstants.ORDER_TYPE):
                    EnterOrderType((Production)node);
                    break;
                case ((int) OqlConstants.GROUP_IDENTIFIERS):
                    EnterGroupIdentifiers((Production)node);
                    break;
                case ((int) OqlConstants.REST_GROUP_IDENTIFIER):
                    EnterRestGroupIdentifier((Production)node);
                    break;
                case ((int) OqlConstants.EXPRESSION):
                    EnterExpression((Production)node);
                    break;
                case ((int) OqlConstants.OR_CONDITION):
                    EnterOrCondition((Production)node);
                    break;
                case ((int) OqlConstants.REST_OR_CONDITION):
                    EnterRestOrCondition((Production)node);
                    break;
                case ((int) OqlConstants.AND_CONDITION):
                    EnterAndCondition((Production)node);
                    break;
                case ((int) OqlConstants.REST_AND_CONDITION):
                    EnterRestAndCondition((Production)node);
                    break;
                case ((int) OqlConstants.CONDITION):
                    EnterCondition((Production)node);
                    break;
                case ((int) OqlConstants.IN_LIST):
                    EnterInList((Production)node);
                    break;
                case ((int) OqlConstants.LIST):
                    EnterList((Production)node);
                    break;
                case ((int) OqlConstants.REST_LIST):
                    EnterRestList((Production)node);
                    break;
                case ((int) OqlConstants.REST_CONDITION):
                    EnterRestCondition((Production)node);
                    break;
                case ((int) OqlConstants.ATOM):
                    EnterAtom((Production)node);
                    break;
                case ((int) OqlConstants.TIME_PERIOD):
                    EnterTimePeriod((Production)node);
                    break;
                case ((int) OqlConstants.TIME_UNIT):
                    EnterTimeUnit((Production)node);
                    break;
                case ((int) OqlConstants.TIME_PERIOD_TENSE):
                    EnterTimePeriodTense((Production)node);
                    break;
                case ((int) OqlConstants.TIME_PERIOD_DAY):
                    EnterTimePeriodDay((Production)node);
                    break;
                case ((int) OqlConstants.TIME_PERIOD2):
                    EnterTimePeriod2((Production)node);
                    break;
                case ((int) OqlConstants.INSERT_STATEMENT):
                    EnterInsertStatement((Production)node);
                    break;
                case ((int) OqlConstants.IDENTIFIER_VALUE_LIST):
                    EnterIdentifierValueList((Production)node);
                    break;
                case ((int) OqlConstants.VALUE):
                    EnterValue((Production)node);
                    break;
                case ((int) OqlConstants.VALUE_LIST):
                    EnterValueList((Production)node);
                    break;
                case ((int) OqlConstants.REST_VALUE):
                    EnterRestValue((Production)node);
                    break;
                case ((int) OqlConstants.DELETE_STATEMENT):
                    EnterDeleteStatement((Production)node);
                    break;
                case ((int) OqlConstants.UPDATE_STATEMENT):
                    EnterUpdateStatement((Production)node);
                    break;
                case ((int) OqlConstants.UPSERT_STATEMENT):
                    EnterUpsertStatement((Production)node);
                    break;
                case ((int) OqlConstants.SET_NAME_VALUES):
                    EnterSetNameValues((Production)node);
                    break;
                case ((int) OqlConstants.REST_SET_NAME_VALUE):
                    EnterRestSetNameValue((Production)node);
                    break;
                case ((int) OqlConstants.SET_NAME_VALUE):
                    EnterSetNameValue((Production)node);
                    break;
                case ((int) OqlConstants.NAME_LIST):
                    EnterNameList((Production)node);
                    break;
                // This is the last case and no default follows, so an id not listed anywhere in
                // this switch reaches no hook and Enter simply returns.
                case ((int) OqlConstants.REST_NAMES):
                    EnterRestNames((Production)node);
                    break;
            }
        }

        /// <summary>
        /// Called when a node is finished, that is after a production has received all its
        /// children. The value returned goes back to the runtime in place of the node, so an
        /// override can substitute a different node; in the Grammatica runtime a null return keeps
        /// the node out of its parent. The default hooks return their argument, leaving the tree
        /// unchanged.
        /// </summary>
        public override Node Exit(Node node){
            // Every case returns straight away, so no break is needed. The case list follows the
            // Enter switch one for one, with the same token and production casts.
            switch (node.Id) {
                // Example: a Token with Id (int) OqlConstants.AND goes to ExitAnd, whose default
                // returns that same Token, so the parent production receives the original AND
                // token in its Child call.
                case ((int) OqlConstants.AND):
                    return ExitAnd((Token)node);
                case ((int) OqlConstants.OR):
                    return ExitOr((Token)node);
                case ((int) OqlConstants.NOT):
                    return ExitNot((Token)node);
                case ((int) OqlConstants.TRUE):
                    return ExitTrue((Token)node);
                case ((int) OqlConstants.FALSE):
                    return ExitFalse((Token)node);
                case ((int) OqlConstants.CCON):
                    return ExitCcon((Token)node);
                case ((int) OqlConstants.BAD_CCON):
                    return ExitBadCcon((Token)node);
                case ((int) OqlConstants.BAD_IDENTIFIER):
                    return ExitBadIdentifier((Token)node);
                case ((int) OqlConstants.ICON):
                    return ExitIcon((Token)node);
                case ((int) OqlConstants.RCON):
                    return ExitRcon((Token)node);
                case ((int) OqlConstants.LP):
                    return ExitLp((Token)node);
                case ((int) OqlConstants.RP):
                    return ExitRp((Token)node);
                case ((int) OqlConstants.STAR):
                    return ExitStar((Token)node);
                case ((int) OqlConstants.COMPARISON):
                    return ExitComparison((Token)node);
                case ((int) OqlConstants.EQUAL):
                    return ExitEqual((Token)node);
                case ((int) OqlConstants.COMMA):
                    return ExitComma((Token)node);
                case ((int) OqlConstants.SEMICOLON):
                    return ExitSemicolon((Token)node);
                case ((int) OqlConstants.DOT):
                    return ExitDot((Token)node);
                case ((int) OqlConstants.BAD_TOKEN):
                    return ExitBadToken((Token)node);
                case ((int) OqlConstants.LIKE):
                    return ExitLike((Token)node);
                case ((int) OqlConstants.DISTINCT):
                    return ExitDistinct((Token)node);
                case ((int) OqlConstants.FROM):
                    return ExitFrom((Token)node);
                case ((int) OqlConstants.AS):
                    return ExitAs((Token)node);
                case ((int) OqlConstants.ASC):
                    return ExitAsc((Token)node);
                case ((int) OqlConstants.DESC):
                    return ExitDesc((Token)node);
                case ((int) OqlConstants.COUNT):
                    return ExitCount((Token)node);
                case ((int) OqlConstants.ORDER):
                    return ExitOrder((Token)node);
                case ((int) OqlConstants.GROUP):
                    return ExitGroup((Token)node);
                case ((int) OqlConstants.BY):
                    return ExitBy((Token)node);
                case ((int) OqlConstants.SELECT):
                    return ExitSelect((Token)node);
                case ((int) OqlConstants.NULL):
                    return ExitNull((Token)node);
                case ((int) OqlConstants.IS):
                    return ExitIs((Token)node);
                case ((int) OqlConstants.WHERE):
                    return ExitWhere((Token)node);
                case ((int) OqlConstants.IN):
                    return ExitIn((Token)node);
                case ((int) OqlConstants.BETWEEN):
                    return ExitBetween((Token)node);
                case ((int) OqlConstants.DURING):
                    return ExitDuring((Token)node);
                case ((int) OqlConstants.DAYS):
                    return ExitDays((Token)node);
                case ((int) OqlConstants.WEEKS):
                    return ExitWeeks((Token)node);
                case ((int) OqlConstants.MONTHS):
                    return ExitMonths((Token)node);
                case ((int) OqlConstants.QUARTERS):
                    return ExitQuarters((Token)node);
                case ((int) OqlConstants.YEARS):
                    return ExitYears((Token)node);
                case ((int) OqlConstants.CURRENT):
                    return ExitCurrent((Token)node);
                case ((int) OqlConstants.PREVIOUS):
                    return ExitPrevious((Token)node);
                case ((int) OqlConstants.NEXT):
                    return ExitNext((Token)node);
                case ((int) OqlConstants.FISCAL):
                    return ExitFiscal((Token)node);
                case ((int) OqlConstants.TODAY):
                    return ExitToday((Token)node);
                case ((int) OqlConstants.TOMORROW):
                    return ExitTomorrow((Token)node);
                case ((int) OqlConstants.YESTERDAY):
                    return ExitYesterday((Token)node);
                case ((int) OqlConstants.UPDATE):
                    return ExitUpdate((Token)node);
                case ((int) OqlConstants.DELETE):
                    return ExitDelete((Token)node);
                case ((int) OqlConstants.INSERT):
                    return ExitInsert((Token)node);
                case ((int) OqlConstants.UPSERT):
                    return ExitUpsert((Token)node);
                case ((int) OqlConstants.VALUES):
                    return ExitValues((Token)node);
                case ((int) OqlConstants.INTO):
                    return ExitInto((Token)node);
                case ((int) OqlConstants.SET):
                    return ExitSet((Token)node);
                case ((int) OqlConstants.PARAMETER):
                    return ExitParameter((Token)node);
                case ((int) OqlConstants.VARIABLE):
                    return ExitVariable((Token)node);
                case ((int) OqlConstants.TERMINALIDENTIFIER):
                    return ExitTerminalidentifier((Token)node);
                // Production ids start here, the same split point as in Enter, and the node is
                // cast to Production before the hook is called.
                case ((int) OqlConstants.OQLSTATEMENT):
                    return ExitOqlstatement((Production)node);
                case ((int) OqlConstants.STATEMENT):
                    return ExitStatement((Production)node);
                case ((int) OqlConstants.QUERY):
                    return ExitQuery((Production)node);
                case ((int) OqlConstants.SELECT_CLAUSE):
                    return ExitSelectClause((Production)node);
                case ((int) OqlConstants.FROM_CLAUSE):
                    return ExitFromClause((Production)node);
                case ((int) OqlConstants.WHERE_CLAUSE):
                    return ExitWhereClause((Production)node);
                case ((int) OqlConstants.ORDER_BY):
                    return ExitOrderBy((Production)node);
                case ((int) OqlConstants.GROUP_BY):
                    return ExitGroupBy((Production)node);
                case ((int) OqlConstants.ELEMENTS):
                    return ExitElements((Production)node);
                case ((int) OqlConstants.REST_ELEMENTS):
                    return ExitRestElements((Production)node);
                case ((int) OqlConstants.IDENTIFIER):
                    return ExitIdentifier((Production)node);
                case ((int) OqlConstants.REST_IDENTIFIER):
                    return ExitRestIdentifier((Production)node);
                case ((int) OqlConstants.ELEMENT):
                    return ExitElement((Production)node);
                case ((int) OqlConstants.ORDER_IDENTIFIERS):
                    return ExitOrderIdentifiers((Production)node);
                case ((int) OqlConstants.REST_ORDER_IDENTIFIER):
                    return ExitRestOrderIdentifier((Production)node);
                case ((int) OqlConstants.ORDER_IDENTIFIER):
                    return ExitOrderIdentifier((Production)node);
                case ((int) OqlConstants.ORDER_TYPE):
                    return ExitOrderType((Production)node);
                case ((int) OqlConstants.GROUP_IDENTIFIERS):
                    return ExitGroupIdentifiers((Production)node);
                case ((int) OqlConstants.REST_GROUP_IDENTIFIER):
                    return ExitRestGroupIdentifier((Production)node);
                case ((int) OqlConstants.EXPRESSION):
                    return ExitExpression((Production)node);
                case ((int) OqlConstants.OR_CONDITION):
                    return ExitOrCondition((Production)node);
                case ((int) OqlConstants.REST_OR_CONDITION):
                    return ExitRestOrCondition((Production)node);
                case ((int) OqlConstants.AND_CONDITION):
                    return ExitAndCondition((Production)node);
                case ((int) OqlConstants.REST_AND_CONDITION):
                    return ExitRestAndCondition((Production)node);
                case ((int) OqlConstants.CONDITION):
                    return ExitCondition((Production)node);
                case ((int) OqlConstants.IN_LIST):
                    return ExitInList((Production)node);
                case ((int) OqlConstants.LIST):
                    return ExitList((Production)node);
                case ((int) OqlConstants.REST_LIST):
                    return ExitRestList((Production)node);
                case ((int) OqlConstants.REST_CONDITION):
                    return ExitRestCondition((Production)node);
                case ((int) OqlConstants.ATOM):
                    return ExitAtom((Production)node);
                case ((int) OqlConstants.TIME_PERIOD):
                    return ExitTimePeriod((Production)node);
                case ((int) OqlConstants.TIME_UNIT):
                    return ExitTimeUnit((Production)node);
                case ((int) OqlConstants.TIME_PERIOD_TENSE):
                    return ExitTimePeriodTense((Production)node);
                case ((int) OqlConstants.TIME_PERIOD_DAY):
                    return ExitTimePeriodDay((Production)node);
                case ((int) OqlConstants.TIME_PERIOD2):
                    return ExitTimePeriod2((Production)node);
                case ((int) OqlConstants.INSERT_STATEMENT):
                    return ExitInsertStatement((Production)node);
                case ((int) OqlConstants.IDENTIFIER_VALUE_LIST):
                    return ExitIdentifierValueList((Production)node);
                case ((int) OqlConstants.VALUE):
                    return ExitValue((Production)node);
                case ((int) OqlConstants.VALUE_LIST):
                    return ExitValueList((Production)node);
                case ((int) OqlConstants.REST_VALUE):
                    return ExitRestValue((Production)node);
                case ((int) OqlConstants.DELETE_STATEMENT):
                    return ExitDeleteStatement((Production)node);
                case ((int) OqlConstants.UPDATE_STATEMENT):
                    return ExitUpdateStatement((Production)node);
                case ((int) OqlConstants.UPSERT_STATEMENT):
                    return ExitUpsertStatement((Production)node);
                case ((int) OqlConstants.SET_NAME_VALUES):
                    return ExitSetNameValues((Production)node);
                case ((int) OqlConstants.REST_SET_NAME_VALUE):
                    return ExitRestSetNameValue((Production)node);
                case ((int) OqlConstants.SET_NAME_VALUE):
                    return ExitSetNameValue((Production)node);
                case ((int) OqlConstants.NAME_LIST):
                    return ExitNameList((Production)node);
                case ((int) OqlConstants.REST_NAMES):
                    return ExitRestNames((Production)node);
                // Any id without a case comes back unchanged, so a kind that has no hook here is
                // never dropped or replaced by this method.
                default:
                    return node;
            }
        }
        
        /// <summary>
        /// Called with a production and one of its finished children. Only production ids are
        /// listed because tokens never have children. The default Child hooks call
        /// node.AddChild(child), so this dispatch is where the links of the parse tree are made. An
        /// override that returns without calling AddChild leaves that child out of the production.
        /// </summary>
        public override void Child(Production node, Node child) {
            // No default case is written, so for an id this switch does not list nothing calls
            // AddChild and the child is not linked into the production at all.
            switch (node.Id) {
                // Example: while an OQLSTATEMENT production is being built, each finished child is
                // passed to ChildOqlstatement, which appends it; with three children the
                // production ends up holding them in the order they were reported.
                case ((int) OqlConstants.OQLSTATEMENT):
                    ChildOqlstatement(node, child);
                    break;
                case ((int) OqlConstants.STATEMENT):
                    ChildStatement(node, child);
                    break;
                case ((int) OqlConstants.QUERY):
                    ChildQuery(node, child);
                    break;
                case ((int) OqlConstants.SELECT_CLAUSE):
                    ChildSelectClause(node, child);
                    break;
                case ((int) OqlConstants.FROM_CLAUSE):
                    ChildFromClause(node, child);
                    break;
                case ((int) OqlConstants.WHERE_CLAUSE):
                    ChildWhereClause(node, child);
                    break;
                case ((int) OqlConstants.ORDER_BY):
                    ChildOrderBy(node, child);
                    break;
                case ((int) OqlConstants.GROUP_BY):
                    ChildGroupBy(node, child);
                    break;
                case ((int) OqlConstants.ELEMENTS):
                    ChildElements(node, child);
                    break;
                case ((int) OqlConstants.REST_ELEMENTS):
                    ChildRestElements(node, child);
                    break;
                case ((int) OqlConstants.IDENTIFIER):
                    ChildIdentifier(node, child);
                    break;
                case ((int) OqlConstants.REST_IDENTIFIER):
                    ChildRestIdentifier(node, child);
                    break;
                case ((int) OqlConstants.ELEMENT):
                    ChildElement(node, child);
                    break;
                case ((int) OqlConstants.ORDER_IDENTIFIERS):
                    ChildOrderIdentifiers(node, child);
                    break;
                case ((int) OqlConstants.REST_ORDER_IDENTIFIER):
                    ChildRestOrderIdentifier(node, child);
                    break;
                case ((int) OqlConstants.ORDER_IDENTIFIER):
                    ChildOrderIdentifier(node, child);
                    break;
                case ((int) OqlConstants.ORDER_TYPE):
                    ChildOrderType(node, child);
                    break;
                case ((int) OqlConstants.GROUP_IDENTIFIERS):
                    ChildGroupIdentifiers(node, child);
                    break;
                case ((int) OqlConstants.REST_GROUP_IDENTIFIER):
                    ChildRestGroupIdentifier(node, child);
                    break;
                case ((int) OqlConstants.EXPRESSION):
                    ChildExpression(node, child);
                    break;
                case ((int) OqlConstants.OR_CONDITION):
                    ChildOrCondition(node, child);
                    break;
                case ((int) OqlConstants.REST_OR_CONDITION):
                    ChildRestOrCondition(node, child);
                    break;
                case ((int) OqlConstants.AND_CONDITION):
                    ChildAndCondition(node, child);
                    break;
                case ((int) OqlConstants.REST_AND_CONDITION):
                    ChildRestAndCondition(node, child);
                    break;
                case ((int) OqlConstants.CONDITION):
                    ChildCondition(node, child);
                    break;
                case ((int) OqlConstants.IN_LIST):
                    ChildInList(node, child);
                    break;
                case ((int) OqlConstants.LIST):
                    ChildList(node, child);
                    break;
                case ((int) OqlConstants.REST_LIST):
                    ChildRestList(node, child);
                    break;
                case ((int) OqlConstants.REST_CONDITION):
                    ChildRestCondition(node, child);
                    break;
                case ((int) OqlConstants.ATOM):
                    ChildAtom(node, child);
                    break;
                case ((int) OqlConstants.TIME_PERIOD):
                    ChildTimePeriod(node, child);
                    break;
                case ((int) OqlConstants.TIME_UNIT):
                    ChildTimeUnit(node, child);
                    break;
                case ((int) OqlConstants.TIME_PERIOD_TENSE):
                    ChildTimePeriodTense(node, child);
                    break;
                case ((int) OqlConstants.TIME_PERIOD_DAY):
                    ChildTimePeriodDay(node, child);
                    break;
                case ((int) OqlConstants.TIME_PERIOD2):
                    ChildTimePeriod2(node, child);
                    break;
                case ((int) OqlConstants.INSERT_STATEMENT):
                    ChildInsertStatement(node, child);
                    break;
                case ((int) OqlConstants.IDENTIFIER_VALUE_LIST):
                    ChildIdentifierValueList(node, child);
                    break;
                case ((int) OqlConstants.VALUE):
                    ChildValue(node, child);
                    break;
                case ((int) OqlConstants.VALUE_LIST):
                    ChildValueList(node, child);
                    break;
                case ((int) OqlConstants.REST_VALUE):
                    ChildRestValue(node, child);
                    break;
                case ((int) OqlConstants.DELETE_STATEMENT):
                    ChildDeleteStatement(node, child);
                    break;
                case ((int) OqlConstants.UPDATE_STATEMENT):
                    ChildUpdateStatement(node, child);
                    break;
                case ((int) OqlConstants.UPSERT_STATEMENT):
                    ChildUpsertStatement(node, child);
                    break;
                case ((int) OqlConstants.SET_NAME_VALUES):
                    ChildSetNameValues(node, child);
                    break;
                case ((int) OqlConstants.REST_SET_NAME_VALUE):
                    ChildRestSetNameValue(node, child);
                    break;
                case ((int) OqlConstants.SET_NAME_VALUE):
                    ChildSetNameValue(node, child);
                    break;
                case ((int) OqlConstants.NAME_LIST):
                    ChildNameList(node, child);
                    break;
                // Last case. A production kind that is listed in Enter and Exit but not here would
                // get no AddChild call, so its children would be missing from the tree.
                case ((int) OqlConstants.REST_NAMES):
                    ChildRestNames(node, child);
                    break;
            }
        }
        
        
        /// <summary>
        /// Default token hooks: Enter has an empty body and Exit returns the token it receives. An
        /// override of one does not require overriding the other.
        /// </summary>
        public virtual void EnterAnd(Token node){}
        /// <summary>
        /// Returning the argument keeps the AND token in the tree. Returning another Node would put
        /// that node where the token was, and the parent production's Child call would receive the
        /// replacement.
        /// </summary>
        public virtual Node ExitAnd(Token node){return node;}
        
        /// <summary>
        /// Overriding only EnterOr is enough to observe OR tokens, since ExitOr by default keeps
        /// the token where it is.
        /// </summary>
        public virtual void EnterOr(Token node){}
        public virtual Node ExitOr(Token node){return node;}
        
        /// <summary>
        /// EnterNot is called with the token alone; the hook gets no reference to surrounding
        /// nodes, so any context it needs must be kept in fields of the subclass.
        /// </summary>
        public virtual void EnterNot(Token node){}
        public virtual Node ExitNot(Token node){return node;}
        
        /// <summary>
        /// TRUE and FALSE are distinct kinds with their own hooks, so code that turns them into a
        /// boolean value needs one override for each.
        /// </summary>
        public virtual void EnterTrue(Token node){}
        public virtual Node ExitTrue(Token node){return node;}
        
        public virtual void EnterFalse(Token node){}
        public virtual Node ExitFalse(Token node){return node;}
        
        /// <summary>
        /// The default ignores the literal's text. The token's Image property holds the matched
        /// text if an override needs to convert it.
        /// </summary>
        public virtual void EnterCcon(Token node){}
        public virtual Node ExitCcon(Token node){return node;}
        
        /// <summary>
        /// As with the other BAD_ kinds, the default neither reports nor drops the token, so such
        /// tokens stay in the tree unless an override reacts.
        /// </summary>
        public virtual void EnterBadCcon(Token node){}
        /// <summary>
        /// Returning the token keeps the bad input visible to later stages; an override that
        /// returns a different node changes what the parent production sees.
        /// </summary>
        public virtual Node ExitBadCcon(Token node){return node;}
        
        public virtual void EnterBadIdentifier(Token node){}
        public virtual Node ExitBadIdentifier(Token node){return node;}
        
        /// <summary>
        /// ICON hooks receive the raw token; no conversion of its text happens by default.
        /// </summary>
        public virtual void EnterIcon(Token node){}
        public virtual Node ExitIcon(Token node){return node;}
        
        /// <summary>
        /// RCON hooks, like the other literal hooks, leave the token's text untouched by default.
        /// </summary>
        public virtual void EnterRcon(Token node){}
        public virtual Node ExitRcon(Token node){return node;}
        
        /// <summary>
        /// Parenthesis tokens have their own hooks; by default both are kept as children of the
        /// enclosing production.
        /// </summary>
        public virtual void EnterLp(Token node){}
        public virtual Node ExitLp(Token node){return node;}
        
        /// <summary>
        /// Leaving ExitRp at its default keeps the closing token as a child, so code reading a
        /// production's children by index has to allow for it.
        /// </summary>
        public virtual void EnterRp(Token node){}
        public virtual Node ExitRp(Token node){return node;}
        
        public virtual void EnterStar(Token node){}
        public virtual Node ExitStar(Token node){return node;}
        
        /// <summary>
        /// Only tokens whose Id is COMPARISON arrive here; EQUAL tokens go to EnterEqual.
        /// </summary>
        public virtual void EnterComparison(Token node){}
        public virtual Node ExitComparison(Token node){return node;}
        
        public virtual void EnterEqual(Token node){}
        public virtual Node ExitEqual(Token node){return node;}
        
        /// <summary>
        /// Separator tokens such as COMMA stay in the tree by default, so list productions contain
        /// them alongside their items.
        /// </summary>
        public virtual void EnterComma(Token node){}
        public virtual Node ExitComma(Token node){return node;}
        
        /// <summary>
        /// SEMICOLON tokens reach this hook and, through ExitSemicolon, are kept as children by
        /// default.
        /// </summary>
        public virtual void EnterSemicolon(Token node){}
        public virtual Node ExitSemicolon(Token node){return node;}
        
        public virtual void EnterDot(Token node){}
        public virtual Node ExitDot(Token node){return node;}
        
        /// <summary>
        /// BAD_TOKEN gets the same do-nothing defaults as every other token kind.
        /// </summary>
        public virtual void EnterBadToken(Token node){}
        public virtual Node ExitBadToken(Token node){return node;}
        
        public virtual void EnterLike(Token node){}
        public virtual Node ExitLike(Token node){return node;}
        
        /// <summary>
        /// DISTINCT is a separate kind, so its presence can be noted here without inspecting the
        /// text of other tokens.
        /// </summary>
        public virtual void EnterDistinct(Token node){}
        public virtual Node ExitDistinct(Token node){return node;}
        
        public virtual void EnterFrom(Token node){}
        public virtual Node ExitFrom(Token node){return node;}
        
        public virtual void EnterAs(Token node){}
        public virtual Node ExitAs(Token node){return node;}
        
        /// <summary>
        /// ASC and DESC each have their own hook pair; code that records a direction has to
        /// override both.
        /// </summary>
        public virtual void EnterAsc(Token node){}
        public virtual Node ExitAsc(Token node){return node;}
        
        public virtual void EnterDesc(Token node){}
        public virtual Node ExitDesc(Token node){return node;}
        
        /// <summary>
        /// The COUNT token arrives here on its own; the hook receives no reference to its
        /// neighbours.
        /// </summary>
        public virtual void EnterCount(Token node){}
        public virtual Node ExitCount(Token node){return node;}
        
        public virtual void EnterOrder(Token node){}
        public virtual Node ExitOrder(Token node){return node;}
        
        public virtual void EnterGroup(Token node){}
        public virtual Node ExitGroup(Token node){return node;}
        
        public virtual void EnterBy(Token node){}
        public virtual Node ExitBy(Token node){return node;}
        
        /// <summary>
        /// SELECT is dispatched by Id, so whatever text was matched for it does not change which
        /// hook runs.
        /// </summary>
        public virtual void EnterSelect(Token node){}
        public virtual Node ExitSelect(Token node){return node;}
        
        /// <summary>
        /// NULL is an ordinary token kind here; nothing special happens to it unless a subclass
        /// overrides these hooks.
        /// </summary>
        public virtual void EnterNull(Token node){}
        public virtual Node ExitNull(Token node){return node;}
        
        public virtual void EnterIs(Token node){}
        public virtual Node ExitIs(Token node){return node;}
        
        public virtual void EnterWhere(Token node){}
        public virtual Node ExitWhere(Token node){return node;}
        
        public virtual void EnterIn(Token node){}
        public virtual Node ExitIn(Token node){return node;}
        
        public virtual void EnterBetween(Token node){}
        public virtual Node ExitBetween(Token node){return node;}
        
        public virtual void EnterDuring(Token node){}
        public virtual Node ExitDuring(Token node){return node;}
        
        /// <summary>
        /// Each time unit from DAYS to YEARS is its own kind with its own pair of hooks, so a
        /// subclass that treats units alike must override every one of them.
        /// </summary>
        public virtual void EnterDays(Token node){}
        public virtual Node ExitDays(Token node){return node;}
        
        public virtual void EnterWeeks(Token node){}
        public virtual Node ExitWeeks(Token node){return node;}
        
        public virtual void EnterMonths(Token node){}
        public virtual Node ExitMonths(Token node){return node;}
        
        public virtual void EnterQuarters(Token node){}
        public virtual Node ExitQuarters(Token node){return node;}
        
        public virtual void EnterYears(Token node){}
        public virtual Node ExitYears(Token node){return node;}
        
        /// <summary>
        /// CURRENT, PREVIOUS and NEXT are separate kinds; their defaults keep the tokens as
        /// children of whatever production contains them.
        /// </summary>
        public virtual void EnterCurrent(Token node){}
        public virtual Node ExitCurrent(Token node){return node;}
        
        public virtual void EnterPrevious(Token node){}
        public virtual Node ExitPrevious(Token node){return node;}
        
        public virtual void EnterNext(Token node){}
        public virtual Node ExitNext(Token node){return node;}
        
        public virtual void EnterFiscal(Token node){}
        public virtual Node ExitFiscal(Token node){return node;}
        
        /// <summary>
        /// TODAY, TOMORROW and YESTERDAY each get their own hook pair; none of the defaults
        /// computes anything from them.
        /// </summary>
        public virtual void EnterToday(Token node){}
        public virtual Node ExitToday(Token node){return node;}
        
        public virtual void EnterTomorrow(Token node){}
        public virtual Node ExitTomorrow(Token node){return node;}
        
        public virtual void EnterYesterday(Token node){}
        public virtual Node ExitYesterday(Token node){return node;}
        
        /// <summary>
        /// Statement keyword tokens such as UPDATE, DELETE, INSERT and UPSERT are dispatched by Id
        /// like every other token.
        /// </summary>
        public virtual void EnterUpdate(Token node){}
        public virtual Node ExitUpdate(Token node){return node;}
        
        public virtual void EnterDelete(Token node){}
        public virtual Node ExitDelete(Token node){return node;}
        
        public virtual void EnterInsert(Token node){}
        public virtual Node ExitInsert(Token node){return node;}
        
        public virtual void EnterUpsert(Token node){}
        public virtual Node ExitUpsert(Token node){return node;}
        
        public virtual void EnterValues(Token node){}
        public virtual Node ExitValues(Token node){return node;}
        
        public virtual void EnterInto(Token node){}
        public virtual Node ExitInto(Token node){return node;}
        
        public virtual void EnterSet(Token node){}
        public virtual Node ExitSet(Token node){return node;}
        
        /// <summary>
        /// PARAMETER and VARIABLE tokens reach separate hooks; the default keeps each token's text
        /// unchanged in the tree.
        /// </summary>
        public virtual void EnterParameter(Token node){}
        public virtual Node ExitParameter(Token node){return node;}
        
        public virtual void EnterVariable(Token node){}
        public virtual Node ExitVariable(Token node){return node;}
        
        /// <summary>
        /// Hook names follow the constant names as written, so this one is EnterTerminalidentifier
        /// with a lower-case i.
        /// </summary>
        public virtual void EnterTerminalidentifier(Token node){}
        public virtual Node ExitTerminalidentifier(Token node){return node;}
        
        /// <summary>
        /// Production hooks start here. For one production the calls come in the order
        /// EnterOqlstatement, then ChildOqlstatement once for each finished child, then
        /// ExitOqlstatement; a production with two children therefore sees Enter, Child, Child,
        /// Exit.
        /// </summary>
        public virtual void EnterOqlstatement(Production node){}
        /// <summary>
        /// Runs after every ChildOqlstatement call has been made, so an override here sees the
        /// production with all its children attached.
        /// </summary>
        public virtual Node ExitOqlstatement(Production node){return node;}
        /// <summary>
        /// The default is the only place that links the child into the production; an override that
        /// replaces this body must call node.AddChild itself to keep the child.
        /// </summary>
        public virtual void ChildOqlstatement(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterStatement(Production node){}
        public virtual Node ExitStatement(Production node){return node;}
        /// <summary>
        /// Each child arrives already finished, having gone through its own Exit hook, so what is
        /// attached here may be a replacement node rather than the one first created.
        /// </summary>
        public virtual void ChildStatement(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterQuery(Production node){}
        public virtual Node ExitQuery(Production node){return node;}
        /// <summary>
        /// Children are appended in arrival order, so their position in the production follows the
        /// order in which they were completed.
        /// </summary>
        public virtual void ChildQuery(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterSelectClause(Production node){}
        public virtual Node ExitSelectClause(Production node){return node;}
        /// <summary>
        /// An override can filter children, for example keeping only some of them, simply by
        /// calling AddChild only for those it wants.
        /// </summary>
        public virtual void ChildSelectClause(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterFromClause(Production node){}
        public virtual Node ExitFromClause(Production node){return node;}
        /// <summary>
        /// Leaving a child out here removes it from this production only; the child node itself is
        /// not otherwise changed.
        /// </summary>
        public virtual void ChildFromClause(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterWhereClause(Production node){}
        public virtual Node ExitWhereClause(Production node){return node;}
        /// <summary>
        /// By default every child, including keyword and punctuation tokens, is attached.
        /// </summary>
        public virtual void ChildWhereClause(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterOrderBy(Production node){}
        /// <summary>
        /// ExitOrderBy sees the complete production; returning a different node hands that node to
        /// the parent's Child call instead.
        /// </summary>
        public virtual Node ExitOrderBy(Production node){return node;}
        public virtual void ChildOrderBy(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterGroupBy(Production node){}
        /// <summary>
        /// The default keeps the production itself in the tree; returning another node would put
        /// that node in its place.
        /// </summary>
        public virtual Node ExitGroupBy(Production node){return node;}
        public virtual void ChildGroupBy(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterElements(Production node){}
        /// <summary>
        /// Exit hooks of productions behave like those of tokens: the returned node is what the
        /// parent receives.
        /// </summary>
        public virtual Node ExitElements(Production node){return node;}
        public virtual void ChildElements(Production node, Node child) {
            node.AddChild(child);
        }
        
        /// <summary>
        /// EnterRestElements runs before any of its children are attached, so the production it
        /// receives is still empty.
        /// </summary>
        public virtual void EnterRestElements(Production node){}
        public virtual Node ExitRestElements(Production node){return node;}
        /// <summary>
        /// The default attaches children to this production rather than to the enclosing one, so
        /// whatever it collects sits one level below that production.
        /// </summary>
        public virtual void ChildRestElements(Production node, Node child) {
            node.AddChild(child);
        }
        
        /// <summary>
        /// IDENTIFIER is a production kind, separate from the TERMINALIDENTIFIER token kind, and so
        /// uses the Production hooks.
        /// </summary>
        public virtual void EnterIdentifier(Production node){}
        public virtual Node ExitIdentifier(Production node){return node;}
        /// <summary>
        /// Children of an Identifier production are appended here one by one as they finish.
        /// </summary>
        public virtual void ChildIdentifier(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterRestIdentifier(Production node){}
        public virtual Node ExitRestIdentifier(Production node){return node;}
        /// <summary>
        /// Like the other Rest productions, this one keeps its own children; nothing is moved up to
        /// the parent by default.
        /// </summary>
        public virtual void ChildRestIdentifier(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterElement(Production node){}
        public virtual Node ExitElement(Production node){return node;}
        /// <summary>
        /// Element children are attached here in the order they are completed.
        /// </summary>
        public virtual void ChildElement(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterOrderIdentifiers(Production node){}
        public virtual Node ExitOrderIdentifiers(Production node){return node;}
        /// <summary>
        /// The default attaches every completed child to the OrderIdentifiers production.
        /// </summary>
        public virtual void ChildOrderIdentifiers(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterRestOrderIdentifier(Production node){}
        public virtual Node ExitRestOrderIdentifier(Production node){return node;}
        public virtual void ChildRestOrderIdentifier(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterOrderIdentifier(Production node){}
        public virtual Node ExitOrderIdentifier(Production node){return node;}
        /// <summary>
        /// A subclass that records ordering details can read them from the children after
        /// ExitOrderIdentifier is called, since all of them are attached by then.
        /// </summary>
        public virtual void ChildOrderIdentifier(Production node, Node child) {
            node.AddChild(child);
        }
        
        /// <summary>
        /// OrderType is its own production, so its hooks run in addition to the ASC or DESC token
        /// hooks for any token it contains.
        /// </summary>
        public virtual void EnterOrderType(Production node){}
        public virtual Node ExitOrderType(Production node){return node;}
        public virtual void ChildOrderType(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterGroupIdentifiers(Production node){}
        public virtual Node ExitGroupIdentifiers(Production node){return node;}
        /// <summary>
        /// Default behaviour: each completed child is appended to the GroupIdentifiers production.
        /// </summary>
        public virtual void ChildGroupIdentifiers(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterRestGroupIdentifier(Production node){}
        public virtual Node ExitRestGroupIdentifier(Production node){return node;}
        public virtual void ChildRestGroupIdentifier(Production node, Node child) {
            node.AddChild(child);
        }
        
        /// <summary>
        /// EnterExpression gets the production before any of its children exist, so only state kept
        /// by the subclass can be set up here.
        /// </summary>
        public virtual void EnterExpression(Production node){}
        /// <summary>
        /// Because Exit can replace a node, an override here could return a node that stands for
        /// the whole expression; the default keeps the production as built.
        /// </summary>
        public virtual Node ExitExpression(Production node){return node;}
        public virtual void ChildExpression(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterOrCondition(Production node){}
        public virtual Node ExitOrCondition(Production node){return node;}
        /// <summary>
        /// The OrCondition production receives each completed child through this hook; the default
        /// appends it.
        /// </summary>
        public virtual void ChildOrCondition(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterRestOrCondition(Production node){}
        public virtual Node ExitRestOrCondition(Production node){return node;}
        /// <summary>
        /// As with other Rest productions, the default keeps children nested inside this
        /// production.
        /// </summary>
        public virtual void ChildRestOrCondition(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterAndCondition(Production node){}
        public virtual Node ExitAndCondition(Production node){return node;}
        /// <summary>
        /// Children reaching AndCondition have already passed through their own Exit hooks.
        /// </summary>
        public virtual void ChildAndCondition(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterRestAndCondition(Production node){}
        public virtual Node ExitRestAndCondition(Production node){return node;}
        public virtual void ChildRestAndCondition(Production node, Node child) {
            node.AddChild(child);
        }
        
        /// <summary>
        /// EnterCondition runs before any child of the condition has been attached.
        /// </summary>
        public virtual void EnterCondition(Production node){}
        public virtual Node ExitCondition(Production node){return node;}
        /// <summary>
        /// Each child of a Condition, token or production, is appended here by default.
        /// </summary>
        public virtual void ChildCondition(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterInList(Production node){}
        public virtual Node ExitInList(Production node){return node;}
        /// <summary>
        /// Dropping a child here, by not calling AddChild, removes it from the InList production
        /// only.
        /// </summary>
        public virtual void ChildInList(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterList(Production node){}
        public virtual Node ExitList(Production node){return node;}
        /// <summary>
        /// List children arrive in completion order and are appended in that order.
        /// </summary>
        public virtual void ChildList(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterRestList(Production node){}
        public virtual Node ExitRestList(Production node){return node;}
        public virtual void ChildRestList(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterRestCondition(Production node){}
        public virtual Node ExitRestCondition(Production node){return node;}
        /// <summary>
        /// Default attaching applies here too; without it the RestCondition production would stay
        /// empty.
        /// </summary>
        public virtual void ChildRestCondition(Production node, Node child) {
            node.AddChild(child);
        }
        
        /// <summary>
        /// EnterAtom is called on an Atom production with no children yet attached.
        /// </summary>
        public virtual void EnterAtom(Production node){}
        public virtual Node ExitAtom(Production node){return node;}
        /// <summary>
        /// Whatever the Atom's completed child is, token or production, it is appended by this
        /// default.
        /// </summary>
        public virtual void ChildAtom(Production node, Node child) {
            node.AddChild(child);
        }
        
        /// <summary>
        /// TimePeriod, TimePeriodTense, TimePeriodDay and TimePeriod2 are four separate production
        /// kinds, each with its own hook triple.
        /// </summary>
        public virtual void EnterTimePeriod(Production node){}
        public virtual Node ExitTimePeriod(Production node){return node;}
        public virtual void ChildTimePeriod(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterTimeUnit(Production node){}
        public virtual Node ExitTimeUnit(Production node){return node;}
        /// <summary>
        /// Children of a TimeUnit production are appended as they complete; the unit token inside
        /// also passes through its own token hooks first.
        /// </summary>
        public virtual void ChildTimeUnit(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterTimePeriodTense(Production node){}
        public virtual Node ExitTimePeriodTense(Production node){return node;}
        public virtual void ChildTimePeriodTense(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterTimePeriodDay(Production node){}
        public virtual Node ExitTimePeriodDay(Production node){return node;}
        public virtual void ChildTimePeriodDay(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterTimePeriod2(Production node){}
        public virtual Node ExitTimePeriod2(Production node){return node;}
        /// <summary>
        /// The hooks for TimePeriod2 follow the same pattern as the other productions: empty Enter,
        /// pass-through Exit, appending Child.
        /// </summary>
        public virtual void ChildTimePeriod2(Production node, Node child) {
            node.AddChild(child);
        }
        
        /// <summary>
        /// Statement productions such as InsertStatement get the same defaults as every other
        /// production.
        /// </summary>
        public virtual void EnterInsertStatement(Production node){}
        public virtual Node ExitInsertStatement(Production node){return node;}
        public virtual void ChildInsertStatement(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterIdentifierValueList(Production node){}
        public virtual Node ExitIdentifierValueList(Production node){return node;}
        /// <summary>
        /// Each child of IdentifierValueList is appended as soon as it completes.
        /// </summary>
        public virtual void ChildIdentifierValueList(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterValue(Production node){}
        public virtual Node ExitValue(Production node){return node;}
        /// <summary>
        /// A Value production's children are attached here; any conversion of them is left to an
        /// override.
        /// </summary>
        public virtual void ChildValue(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterValueList(Production node){}
        public virtual Node ExitValueList(Production node){return node;}
        /// <summary>
        /// Appending keeps values in the order they were completed.
        /// </summary>
        public virtual void ChildValueList(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterRestValue(Production node){}
        public virtual Node ExitRestValue(Production node){return node;}
        /// <summary>
        /// As with the other Rest productions, children stay nested here unless an override acts.
        /// </summary>
        public virtual void ChildRestValue(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterDeleteStatement(Production node){}
        public virtual Node ExitDeleteStatement(Production node){return node;}
        /// <summary>
        /// DeleteStatement children arrive in completion order and are appended by default.
        /// </summary>
        public virtual void ChildDeleteStatement(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterUpdateStatement(Production node){}
        public virtual Node ExitUpdateStatement(Production node){return node;}
        /// <summary>
        /// The default attaches each completed child to the UpdateStatement production.
        /// </summary>
        public virtual void ChildUpdateStatement(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterUpsertStatement(Production node){}
        public virtual Node ExitUpsertStatement(Production node){return node;}
        /// <summary>
        /// UpsertStatement uses the same appending default as the other statement productions.
        /// </summary>
        public virtual void ChildUpsertStatement(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterSetNameValues(Production node){}
        public virtual Node ExitSetNameValues(Production node){return node;}
        /// <summary>
        /// SetNameValues children are appended here one by one.
        /// </summary>
        public virtual void ChildSetNameValues(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterRestSetNameValue(Production node){}
        public virtual Node ExitRestSetNameValue(Production node){return node;}
        /// <summary>
        /// The default keeps each child inside RestSetNameValue rather than moving it to the
        /// enclosing production.
        /// </summary>
        public virtual void ChildRestSetNameValue(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterSetNameValue(Production node){}
        public virtual Node ExitSetNameValue(Production node){return node;}
        /// <summary>
        /// A SetNameValue production gets each completed child appended in arrival order.
        /// </summary>
        public virtual void ChildSetNameValue(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterNameList(Production node){}
        public virtual Node ExitNameList(Production node){return node;}
        /// <summary>
        /// NameList children, including any separator tokens, are attached by this default.
        /// </summary>
        public virtual void ChildNameList(Production node, Node child) {
            node.AddChild(child);
        }
        
        public virtual void EnterRestNames(Production node){}
        public virtual Node ExitRestNames(Production node){return node;}
        /// <summary>
        /// Last production hook; like the rest, the child is linked only because this body calls
        /// AddChild.
        /// </summary>
        public virtual void ChildRestNames(Production node, Node child) {
            node.AddChild(child);
        }
    }

    #endregion // Analyzer
}
