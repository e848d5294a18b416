/*
 * Routes each node of a Grammatica parse tree to a typed hook named after its grammar symbol, so
 * that a subclass can act only on the tokens and productions it cares about. The three overrides
 * Enter, Exit and Child switch on the node's numeric id. Ids from 1001 to 1036 are cast to Token
 * and ids from 2001 to 2021 are cast to Production before the matching virtual method is called.
 * Every hook has a default that keeps the tree as it is: Enter hooks do nothing, Exit hooks hand
 * the node back unchanged, and Child hooks attach the child to its parent production. A subclass
 * overrides only the hooks it needs and inherits the rest.
 */
using PerCederberg.Grammatica.Runtime;

namespace Selmerel.RulesEngine {
    /// <summary>
    /// Abstract, with a protected constructor, so it is only ever used through a subclass. It
    /// declares no fields, so any state gathered while walking a tree belongs to the subclass that
    /// overrides the hooks.
    /// </summary>
    public abstract class RulesAnalyzer : Analyzer {
        /// <summary>
        /// The id alone picks both the cast and the hook. A node whose id falls in a token case
        /// must really be a Token, and one in a production case a Production, or the cast throws
        /// InvalidCastException. An id with no case, such as 1033 or anything outside the two
        /// ranges, is ignored without error, because the switch has no default branch.
        /// </summary>
        public override void Enter(Node node) {
            switch (node.Id) {
                // Token ids start at 1001. Each token case casts to Token and forwards to the
                // Enter hook of the same symbol; for example, id 1003 reaches EnterAnd.
                case 1001: {
                        EnterIn((Token) node);
                        break;
                    }
                case 1002: {
                        EnterNotin((Token) node);
                        break;
                    }
                case 1003: {
                        EnterAnd((Token) node);
                        break;
                    }
                case 1004: {
                        EnterOr((Token) node);
                        break;
                    }
                case 1005: {
                        EnterNot((Token) node);
                        break;
                    }
                case 1006: {
                        EnterTrue((Token) node);
                        break;
                    }
                case 1007: {
                        EnterFalse((Token) node);
                        break;
                    }
                case 1008: {
                        EnterNull((Token) node);
                        break;
                    }
                // Ids 1009 to 1013 each get their own hook rather than sharing EnterNull, so a
                // subclass can tell these null tokens apart from each other and from 1008.
                case 1009: {
                        EnterNullinteger((Token) node);
                        break;
                    }
                case 1010: {
                        EnterNullreal((Token) node);
                        break;
                    }
                case 1011: {
                        EnterNullstring((Token) node);
                        break;
                    }
                case 1012: {
                        EnterNullboolean((Token) node);
                        break;
                    }
                case 1013: {
                        EnterNulldate((Token) node);
                        break;
                    }
                case 1014: {
                        EnterCcon((Token) node);
                        break;
                    }
                case 1015: {
                        EnterCconwithat((Token) node);
                        break;
                    }
                // Id 1016, and ids 1018 and 1032 below, are routed like any other token. Whatever
                // handling they get is left to the subclass hook.
                case 1016: {
                        EnterBadCcon((Token) node);
                        break;
                    }
                case 1017: {
                        EnterDcon((Token) node);
                        break;
                    }
                case 1018: {
                        EnterBadIdentifier((Token) node);
                        break;
                    }
                case 1019: {
                        EnterIcon((Token) node);
                        break;
                    }
                case 1020: {
                        EnterRcon((Token) node);
                        break;
                    }
                case 1021: {
                        EnterLp((Token) node);
                        break;
                    }
                case 1022: {
                        EnterRp((Token) node);
                        break;
                    }
                case 1023: {
                        EnterMultiply((Token) node);
                        break;
                    }
                case 1024: {
                        EnterDivide((Token) node);
                        break;
                    }
                case 1025: {
                        EnterModulo((Token) node);
                        break;
                    }
                case 1026: {
                        EnterPlus((Token) node);
                        break;
                    }
                case 1027: {
                        EnterMinus((Token) node);
                        break;
                    }
                case 1028: {
                        EnterComparison((Token) node);
                        break;
                    }
                case 1029: {
                        EnterComma((Token) node);
                        break;
                    }
                case 1030: {
                        EnterSemicolon((Token) node);
                        break;
                    }
                case 1031: {
                        EnterDot((Token) node);
                        break;
                    }
                // The token cases jump from 1032 to 1034, so a node with id 1033 calls no Enter
                // hook here.
                case 1032: {
                        EnterBadToken((Token) node);
                        break;
                    }
                case 1034: {
                        EnterLsb((Token) node);
                        break;
                    }
                case 1035: {
                        EnterRsb((Token) node);
                        break;
                    }
                case 1036: {
                        EnterTerminalidentifier((Token) node);
                        break;
                    }
                // Production ids start at 2001. From here on, each case casts to Production
                // instead of Token.
                case 2001: {
                        EnterFinalExpr((Production) node);
                        break;
                    }
                case 2002: {
                        EnterExpression((Production) node);
                        break;
                    }
                case 2003: {
                        EnterOrCondition((Production) node);
                        break;
                    }
                case 2004: {
                        EnterRestOrCondition((Production) node);
                        break;
                    }
                case 2005: {
                        EnterAndCondition((Production) node);
                        break;
                    }
                case 2006: {
                        EnterRestAndCondition((Production) node);
                        break;
                    }
                case 2007: {
                        EnterCondition((Production) node);
                        break;
                    }
                case 2008: {
                        EnterRestCondition((Production) node);
                        break;
                    }
                case 2009: {
                        EnterTerm((Production) node);
                        break;
                    }
                case 2010: {
                        EnterRestTerm((Production) node);
                        break;
                    }
                case 2011: {
                        EnterFactor((Production) node);
                        break;
                    }
                case 2012: {
                        EnterRestFactor((Production) node);
                        break;
                    }
                case 2013: {
                        EnterUnaryAtom((Production) node);
                        break;
                    }
                case 2014: {
                        EnterAtom2((Production) node);
                        break;
                    }
                case 2015: {
                        EnterAtom((Production) node);
                        break;
                    }
                case 2016: {
                        EnterIdentifierOrFunction((Production) node);
                        break;
                    }
                case 2017: {
                        EnterIdentifier((Production) node);
                        break;
                    }
                case 2018: {
                        EnterRestIdentifier((Production) node);
                        break;
                    }
                case 2019: {
                        EnterArgumentList((Production) node);
                        break;
                    }
                case 2020: {
                        EnterRestArguments((Production) node);
                        break;
                    }
                case 2021: {
                        EnterIndexerArgument((Production) node);
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns whatever node the chosen hook returns, so an override can give back a different
        /// node than the one passed in. Unlike Enter and Child, this switch has a default branch,
        /// so ids with no case still produce a result: the node itself.
        /// </summary>
        public override Node Exit(Node node) {
            switch (node.Id) {
                // Each case returns directly, so no break is needed. The value handed back is the
                // hook's return value, not necessarily the input node.
                case 1001: {
                        return ExitIn((Token) node);
                    }
                case 1002: {
                        return ExitNotin((Token) node);
                    }
                case 1003: {
                        return ExitAnd((Token) node);
                    }
                case 1004: {
                        return ExitOr((Token) node);
                    }
                case 1005: {
                        return ExitNot((Token) node);
                    }
                case 1006: {
                        return ExitTrue((Token) node);
                    }
                case 1007: {
                        return ExitFalse((Token) node);
                    }
                case 1008: {
                        return ExitNull((Token) node);
                    }
                case 1009: {
                        return ExitNullinteger((Token) node);
                    }
                case 1010: {
                        return ExitNullreal((Token) node);
                    }
                case 1011: {
                        return ExitNullstring((Token) node);
                    }
                case 1012: {
                        return ExitNullboolean((Token) node);
                    }
                case 1013: {
                        return ExitNulldate((Token) node);
                    }
                case 1014: {
                        return ExitCcon((Token) node);
                    }
                case 1015: {
                        return ExitCconwithat((Token) node);
                    }
                case 1016: {
                        return ExitBadCcon((Token) node);
                    }
                case 1017: {
                        return ExitDcon((Token) node);
                    }
                case 1018: {
                        return ExitBadIdentifier((Token) node);
                    }
                case 1019: {
                        return ExitIcon((Token) node);
                    }
                case 1020: {
                        return ExitRcon((Token) node);
                    }
                case 1021: {
                        return ExitLp((Token) node);
                    }
                case 1022: {
                        return ExitRp((Token) node);
                    }
                case 1023: {
                        return ExitMultiply((Token) node);
                    }
                case 1024: {
                        return ExitDivide((Token) node);
                    }
                case 1025: {
                        return ExitModulo((Token) node);
                    }
                case 1026: {
                        return ExitPlus((Token) node);
                    }
                case 1027: {
                        return ExitMinus((Token) node);
                    }
                case 1028: {
                        return ExitComparison((Token) node);
                    }
                case 1029: {
                        return ExitComma((Token) node);
                    }
                case 1030: {
                        return ExitSemicolon((Token) node);
                    }
                case 1031: {
                        return ExitDot((Token) node);
                    }
                case 1032: {
                        return ExitBadToken((Token) node);
                    }
                // As in Enter, there is no case for 1033, so that id falls to the default branch
                // below and comes back unchanged.
                case 1034: {
                        return ExitLsb((Token) node);
                    }
                case 1035: {
                        return ExitRsb((Token) node);
                    }
                case 1036: {
                        return ExitTerminalidentifier((Token) node);
                    }
                // Production ids from 2001 to 2021 cast to Production, mirroring the cases in
                // Enter one for one.
                case 2001: {
                        return ExitFinalExpr((Production) node);
                    }
                case 2002: {
                        return ExitExpression((Production) node);
                    }
                case 2003: {
                        return ExitOrCondition((Production) node);
                    }
                case 2004: {
                        return ExitRestOrCondition((Production) node);
                    }
                case 2005: {
                        return ExitAndCondition((Production) node);
                    }
                case 2006: {
                        return ExitRestAndCondition((Production) node);
                    }
                case 2007: {
                        return ExitCondition((Production) node);
                    }
                case 2008: {
                        return ExitRestCondition((Production) node);
                    }
                case 2009: {
                        return ExitTerm((Production) node);
                    }
                case 2010: {
                        return ExitRestTerm((Production) node);
                    }
                case 2011: {
                        return ExitFactor((Production) node);
                    }
                case 2012: {
                        return ExitRestFactor((Production) node);
                    }
                case 2013: {
                        return ExitUnaryAtom((Production) node);
                    }
                case 2014: {
                        return ExitAtom2((Production) node);
                    }
                case 2015: {
                        return ExitAtom((Production) node);
                    }
                case 2016: {
                        return ExitIdentifierOrFunction((Production) node);
                    }
                case 2017: {
                        return ExitIdentifier((Production) node);
                    }
                case 2018: {
                        return ExitRestIdentifier((Production) node);
                    }
                case 2019: {
                        return ExitArgumentList((Production) node);
                    }
                case 2020: {
                        return ExitRestArguments((Production) node);
                    }
                case 2021: {
                        return ExitIndexerArgument((Production) node);
                    }
                // Covers 1033 and any id outside both ranges. Returning the node unchanged matches
                // what the default Exit hooks do, so unknown ids behave like known ones that have
                // no override.
                default: {
                        return node;
                    }
            }
        }

        /// <summary>
        /// Only production ids have cases here, because a Production is the parent that receives
        /// children. The parent arrives already typed as Production, so no cast is needed. The
        /// child stays a plain Node because it may be either a token or a production. An id with no
        /// case calls no hook, so the child is not added to that parent.
        /// </summary>
        public override void Child(Production node, Node child) {
            switch (node.Id) {
                // Each case forwards to the Child hook of the same production. Its default is to
                // append the child, so overriding it without calling AddChild changes what the
                // parent ends up holding.
                case 2001: {
                        ChildFinalExpr(node, child);
                        break;
                    }
                case 2002: {
                        ChildExpression(node, child);
                        break;
                    }
                case 2003: {
                        ChildOrCondition(node, child);
                        break;
                    }
                case 2004: {
                        ChildRestOrCondition(node, child);
                        break;
                    }
                case 2005: {
                        ChildAndCondition(node, child);
                        break;
                    }
                case 2006: {
                        ChildRestAndCondition(node, child);
                        break;
                    }
                case 2007: {
                        ChildCondition(node, child);
                        break;
                    }
                case 2008: {
                        ChildRestCondition(node, child);
                        break;
                    }
                case 2009: {
                        ChildTerm(node, child);
                        break;
                    }
                case 2010: {
                        ChildRestTerm(node, child);
                        break;
                    }
                case 2011: {
                        ChildFactor(node, child);
                        break;
                    }
                case 2012: {
                        ChildRestFactor(node, child);
                        break;
                    }
                case 2013: {
                        ChildUnaryAtom(node, child);
                        break;
                    }
                case 2014: {
                        ChildAtom2(node, child);
                        break;
                    }
                case 2015: {
                        ChildAtom(node, child);
                        break;
                    }
                case 2016: {
                        ChildIdentifierOrFunction(node, child);
                        break;
                    }
                case 2017: {
                        ChildIdentifier(node, child);
                        break;
                    }
                case 2018: {
                        ChildRestIdentifier(node, child);
                        break;
                    }
                case 2019: {
                        ChildArgumentList(node, child);
                        break;
                    }
                case 2020: {
                        ChildRestArguments(node, child);
                        break;
                    }
                case 2021: {
                        ChildIndexerArgument(node, child);
                        break;
                    }
            }
        }

        /// <summary>
        /// Token hooks come in Enter/Exit pairs with no Child hook, since a token takes no
        /// children. Every Enter hook defaults to an empty body, so overriding one never requires
        /// calling base.
        /// </summary>
        public virtual void EnterIn(Token node) {}
        /// <summary>
        /// Every Exit hook defaults to returning the token it was given. An override that returns
        /// something else changes what Exit passes back to its caller.
        /// </summary>
        public virtual Node ExitIn(Token node) {
            return node;
        }

        /// <summary>
        /// Dispatched from id 1002, paired with EnterIn and ExitIn from id 1001.
        /// </summary>
        public virtual void EnterNotin(Token node) {}
        public virtual Node ExitNotin(Token node) {
            return node;
        }

        /// <summary>
        /// Ids 1003 and 1004 reach this hook and EnterOr. Id 1005 reaches EnterNot further down.
        /// </summary>
        public virtual void EnterAnd(Token node) {}
        public virtual Node ExitAnd(Token node) {
            return node;
        }

        public virtual void EnterOr(Token node) {}
        public virtual Node ExitOr(Token node) {
            return node;
        }

        public virtual void EnterNot(Token node) {}
        public virtual Node ExitNot(Token node) {
            return node;
        }

        /// <summary>
        /// Ids 1006 and 1007 reach the True and False hooks. Id 1008 reaches the Null hooks after
        /// them.
        /// </summary>
        public virtual void EnterTrue(Token node) {}
        public virtual Node ExitTrue(Token node) {
            return node;
        }

        public virtual void EnterFalse(Token node) {}
        public virtual Node ExitFalse(Token node) {
            return node;
        }

        public virtual void EnterNull(Token node) {}
        public virtual Node ExitNull(Token node) {
            return node;
        }

        /// <summary>
        /// Ids 1009 through 1013 reach the five typed Null hooks in this order: integer, real,
        /// string, boolean, date.
        /// </summary>
        public virtual void EnterNullinteger(Token node) {}
        public virtual Node ExitNullinteger(Token node) {
            return node;
        }

        public virtual void EnterNullreal(Token node) {}
        public virtual Node ExitNullreal(Token node) {
            return node;
        }

        public virtual void EnterNullstring(Token node) {}
        public virtual Node ExitNullstring(Token node) {
            return node;
        }

        public virtual void EnterNullboolean(Token node) {}
        public virtual Node ExitNullboolean(Token node) {
            return node;
        }

        public virtual void EnterNulldate(Token node) {}
        public virtual Node ExitNulldate(Token node) {
            return node;
        }

        /// <summary>
        /// Ids 1014, 1015 and 1016 reach the Ccon, Cconwithat and BadCcon hooks respectively.
        /// </summary>
        public virtual void EnterCcon(Token node) {}
        public virtual Node ExitCcon(Token node) {
            return node;
        }

        public virtual void EnterCconwithat(Token node) {}
        public virtual Node ExitCconwithat(Token node) {
            return node;
        }

        public virtual void EnterBadCcon(Token node) {}
        public virtual Node ExitBadCcon(Token node) {
            return node;
        }

        /// <summary>
        /// Reached from id 1017.
        /// </summary>
        public virtual void EnterDcon(Token node) {}
        public virtual Node ExitDcon(Token node) {
            return node;
        }

        /// <summary>
        /// Reached from id 1018, the only identifier-like token before id 1036.
        /// </summary>
        public virtual void EnterBadIdentifier(Token node) {}
        public virtual Node ExitBadIdentifier(Token node) {
            return node;
        }

        /// <summary>
        /// Ids 1019 and 1020 reach the Icon and Rcon hooks.
        /// </summary>
        public virtual void EnterIcon(Token node) {}
        public virtual Node ExitIcon(Token node) {
            return node;
        }

        public virtual void EnterRcon(Token node) {}
        public virtual Node ExitRcon(Token node) {
            return node;
        }

        /// <summary>
        /// Ids 1021 and 1022 reach the Lp and Rp hooks.
        /// </summary>
        public virtual void EnterLp(Token node) {}
        public virtual Node ExitLp(Token node) {
            return node;
        }

        public virtual void EnterRp(Token node) {}
        public virtual Node ExitRp(Token node) {
            return node;
        }

        /// <summary>
        /// Ids 1023 to 1027 reach the Multiply, Divide, Modulo, Plus and Minus hooks in that order.
        /// </summary>
        public virtual void EnterMultiply(Token node) {}
        public virtual Node ExitMultiply(Token node) {
            return node;
        }

        public virtual void EnterDivide(Token node) {}
        public virtual Node ExitDivide(Token node) {
            return node;
        }

        public virtual void EnterModulo(Token node) {}
        public virtual Node ExitModulo(Token node) {
            return node;
        }

        public virtual void EnterPlus(Token node) {}
        public virtual Node ExitPlus(Token node) {
            return node;
        }

        public virtual void EnterMinus(Token node) {}
        public virtual Node ExitMinus(Token node) {
            return node;
        }

        /// <summary>
        /// Id 1028 reaches this hook. All comparison operators share this one token id, so an
        /// override that needs the particular operator must read it from the token itself.
        /// </summary>
        public virtual void EnterComparison(Token node) {}
        public virtual Node ExitComparison(Token node) {
            return node;
        }

        /// <summary>
        /// Ids 1029, 1030 and 1031 reach the Comma, Semicolon and Dot hooks.
        /// </summary>
        public virtual void EnterComma(Token node) {}
        public virtual Node ExitComma(Token node) {
            return node;
        }

        public virtual void EnterSemicolon(Token node) {}
        public virtual Node ExitSemicolon(Token node) {
            return node;
        }

        public virtual void EnterDot(Token node) {}
        public virtual Node ExitDot(Token node) {
            return node;
        }

        /// <summary>
        /// Reached from id 1032, the last token id before the gap at 1033.
        /// </summary>
        public virtual void EnterBadToken(Token node) {}
        public virtual Node ExitBadToken(Token node) {
            return node;
        }

        /// <summary>
        /// Ids 1034 and 1035 reach the Lsb and Rsb hooks.
        /// </summary>
        public virtual void EnterLsb(Token node) {}
        public virtual Node ExitLsb(Token node) {
            return node;
        }

        public virtual void EnterRsb(Token node) {}
        public virtual Node ExitRsb(Token node) {
            return node;
        }

        /// <summary>
        /// Reached from id 1036, the highest token id with a case.
        /// </summary>
        public virtual void EnterTerminalidentifier(Token node) {}
        public virtual Node ExitTerminalidentifier(Token node) {
            return node;
        }

        /// <summary>
        /// Production hooks come in threes: Enter, Exit and Child. Id 2001 reaches these FinalExpr
        /// hooks.
        /// </summary>
        public virtual void EnterFinalExpr(Production node) {}
        public virtual Node ExitFinalExpr(Production node) {
            return node;
        }

        /// <summary>
        /// By default, every child is appended in the order it arrives. If an override skips
        /// AddChild, the child is left out of this production's children.
        /// </summary>
        public virtual void ChildFinalExpr(Production node, Node child) {
            node.AddChild(child);
        }

        /// <summary>
        /// Reached from id 2002, with the same three-hook defaults as FinalExpr.
        /// </summary>
        public virtual void EnterExpression(Production node) {}
        public virtual Node ExitExpression(Production node) {
            return node;
        }

        public virtual void ChildExpression(Production node, Node child) {
            node.AddChild(child);
        }

        /// <summary>
        /// Ids 2003 and 2004 reach the OrCondition and RestOrCondition hooks. Each pair of a
        /// production and its Rest form keeps the same default shape.
        /// </summary>
        public virtual void EnterOrCondition(Production node) {}
        public virtual Node ExitOrCondition(Production node) {
            return node;
        }

        public virtual void ChildOrCondition(Production node, Node child) {
            node.AddChild(child);
        }

        public virtual void EnterRestOrCondition(Production node) {}
        public virtual Node ExitRestOrCondition(Production node) {
            return node;
        }

        public virtual void ChildRestOrCondition(Production node, Node child) {
            node.AddChild(child);
        }

        /// <summary>
        /// Ids 2005 and 2006 reach the AndCondition and RestAndCondition hooks.
        /// </summary>
        public virtual void EnterAndCondition(Production node) {}
        public virtual Node ExitAndCondition(Production node) {
            return node;
        }

        public virtual void ChildAndCondition(Production node, Node child) {
            node.AddChild(child);
        }

        public virtual void EnterRestAndCondition(Production node) {}
        public virtual Node ExitRestAndCondition(Production node) {
            return node;
        }

        public virtual void ChildRestAndCondition(Production node, Node child) {
            node.AddChild(child);
        }

        /// <summary>
        /// Ids 2007 and 2008 reach the Condition and RestCondition hooks.
        /// </summary>
        public virtual void EnterCondition(Production node) {}
        public virtual Node ExitCondition(Production node) {
            return node;
        }

        public virtual void ChildCondition(Production node, Node child) {
            node.AddChild(child);
        }

        public virtual void EnterRestCondition(Production node) {}
        public virtual Node ExitRestCondition(Production node) {
            return node;
        }

        public virtual void ChildRestCondition(Production node, Node child) {
            node.AddChild(child);
        }

        /// <summary>
        /// Ids 2009 and 2010 reach the Term and RestTerm hooks.
        /// </summary>
        public virtual void EnterTerm(Production node) {}
        public virtual Node ExitTerm(Production node) {
            return node;
        }

        public virtual void ChildTerm(Production node, Node child) {
            node.AddChild(child);
        }

        public virtual void EnterRestTerm(Production node) {}
        public virtual Node ExitRestTerm(Production node) {
            return node;
        }

        public virtual void ChildRestTerm(Production node, Node child) {
            node.AddChild(child);
        }

        /// <summary>
        /// Ids 2011 and 2012 reach the Factor and RestFactor hooks.
        /// </summary>
        public virtual void EnterFactor(Production node) {}
        public virtual Node ExitFactor(Production node) {
            return node;
        }

        public virtual void ChildFactor(Production node, Node child) {
            node.AddChild(child);
        }

        public virtual void EnterRestFactor(Production node) {}
        public virtual Node ExitRestFactor(Production node) {
            return node;
        }

        public virtual void ChildRestFactor(Production node, Node child) {
            node.AddChild(child);
        }

        /// <summary>
        /// Reached from id 2013.
        /// </summary>
        public virtual void EnterUnaryAtom(Production node) {}
        public virtual Node ExitUnaryAtom(Production node) {
            return node;
        }

        public virtual void ChildUnaryAtom(Production node, Node child) {
            node.AddChild(child);
        }

        /// <summary>
        /// Ids 2014 and 2015 reach Atom2 and Atom in that order, so Atom2 has the lower id even
        /// though it is the higher-numbered name.
        /// </summary>
        public virtual void EnterAtom2(Production node) {}
        public virtual Node ExitAtom2(Production node) {
            return node;
        }

        public virtual void ChildAtom2(Production node, Node child) {
            node.AddChild(child);
        }

        public virtual void EnterAtom(Production node) {}
        public virtual Node ExitAtom(Production node) {
            return node;
        }

        public virtual void ChildAtom(Production node, Node child) {
            node.AddChild(child);
        }

        /// <summary>
        /// Reached from id 2016.
        /// </summary>
        public virtual void EnterIdentifierOrFunction(Production node) {}
        public virtual Node ExitIdentifierOrFunction(Production node) {
            return node;
        }

        public virtual void ChildIdentifierOrFunction(Production node, Node child) {
            node.AddChild(child);
        }

        /// <summary>
        /// Ids 2017 and 2018 reach the Identifier and RestIdentifier hooks.
        /// </summary>
        public virtual void EnterIdentifier(Production node) {}
        public virtual Node ExitIdentifier(Production node) {
            return node;
        }

        public virtual void ChildIdentifier(Production node, Node child) {
            node.AddChild(child);
        }

        public virtual void EnterRestIdentifier(Production node) {}
        public virtual Node ExitRestIdentifier(Production node) {
            return node;
        }

        public virtual void ChildRestIdentifier(Production node, Node child) {
            node.AddChild(child);
        }

        /// <summary>
        /// Ids 2019 and 2020 reach the ArgumentList and RestArguments hooks.
        /// </summary>
        public virtual void EnterArgumentList(Production node) {}
        public virtual Node ExitArgumentList(Production node) {
            return node;
        }

        public virtual void ChildArgumentList(Production node, Node child) {
            node.AddChild(child);
        }

        public virtual void EnterRestArguments(Production node) {}
        public virtual Node ExitRestArguments(Production node) {
            return node;
        }

        public virtual void ChildRestArguments(Production node, Node child) {
            node.AddChild(child);
        }

        /// <summary>
        /// Id 2021 is the highest production id with a case. A production with a higher id would
        /// get no Enter or Child hook and would leave Exit unchanged.
        /// </summary>
        public virtual void EnterIndexerArgument(Production node) {}
        public virtual Node ExitIndexerArgument(Production node) {
            return node;
        }

        /// <summary>
        /// Like every other Child hook, the default appends the child. An override that drops or
        /// reorders children changes only this production's list of children.
        /// </summary>
        public virtual void ChildIndexerArgument(Production node, Node child) {
            node.AddChild(child);
        }

        /// <summary>
        /// Protected, so only a subclass can construct one. It does no setup of its own, so the
        /// implicit call to the base Analyzer constructor is the only initialization.
        /// </summary>
        protected RulesAnalyzer() {
        }
    }
}
