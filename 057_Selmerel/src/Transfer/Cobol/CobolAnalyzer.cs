/*
 * Routes each parse-tree event from the Grammatica parser to a named, overridable hook for one
 * token or rule id from CobolConstants. Enter, Exit and Child are the three entry points: each
 * switches on node.Id, casts the node to Token for token ids or to Production for rule ids, and
 * calls the matching hook. The defaults leave the tree as parsed: Enter hooks do nothing, Exit
 * hooks return the node they get, and Child hooks attach the child to its production. For a
 * production, the parser calls Enter first, then Child once for each child whose Exit returned a
 * node, then Exit, while a token gets Enter and Exit back to back. The class has no fields, so any
 * state shared between hooks belongs to a subclass.
 */
using PerCederberg.Grammatica.Runtime;
namespace Selmerel.Transfer.Cobol {
/// <summary>
/// The class is abstract but has no abstract members, so it is used only through a subclass. That
/// subclass overrides the hooks it needs and inherits the tree-building defaults for the rest.
/// </summary>
public abstract class CobolAnalyzer : Analyzer {
 /// <summary>
 /// Enter returns nothing, so its hooks can only look at the node and update subclass state.
 /// Replacing or dropping a node is possible only from Exit.
 /// </summary>
 public override void Enter(Node node) {
  // An id with no case here falls through the switch and no hook runs. Exit differs by having a
  // default that hands the node back.
  switch (node.Id) {
  // Tokens come first and grammar rules follow from TOP_NODE on. The same grouping is kept in Exit
  // and in the hook list below, so an id added to the constants should be added in all of these
  // places.
  case (int) CobolConstants.PICTURE: {
      // The cast gives each token hook a typed Token parameter. It assumes every node carrying a
      // token id is a Token, and a node of another type with such an id would make the cast throw
      // InvalidCastException.
      EnterPicture((Token) node);
      break;
    }
  // Each case casts, calls one hook and then breaks. C# rejects a case section that runs on into
  // the next label, so the break can't be dropped.
  case (int) CobolConstants.ALL: {
      EnterAll((Token) node);
      break;
    }
  case (int) CobolConstants.ARE: {
      EnterAre((Token) node);
      break;
    }
  // BAD_IDENTIFIER and BAD_CCON get the same treatment as any other token: an empty Enter hook and
  // an Exit hook that keeps the node. Nothing in this class rejects them or stops the walk.
  case (int) CobolConstants.BAD_IDENTIFIER: {
      EnterBadIdentifier((Token) node);
      break;
    }
  case (int) CobolConstants.BAD_CCON: {
      EnterBadCcon((Token) node);
      break;
    }
  case (int) CobolConstants.BINARY: {
      EnterBinary((Token) node);
      break;
    }
  case (int) CobolConstants.BLANK: {
      EnterBlank((Token) node);
      break;
    }
  case (int) CobolConstants.BLOCK: {
      EnterBlock((Token) node);
      break;
    }
  case (int) CobolConstants.BY: {
      EnterBy((Token) node);
      break;
    }
  // CCON and BAD_CCON are distinct ids with distinct hooks, so an override of EnterCcon never sees
  // a BAD_CCON node, and the other way round.
  case (int) CobolConstants.CCON: {
      EnterCcon((Token) node);
      break;
    }
  case (int) CobolConstants.CHARACTER: {
      EnterCharacter((Token) node);
      break;
    }
  case (int) CobolConstants.CHARACTERS: {
      EnterCharacters((Token) node);
      break;
    }
  case (int) CobolConstants.COMP: {
      EnterComp((Token) node);
      break;
    }
  // The COMP1 to COMP4 constants (COMP-1 to COMP-4, or COMPUTATIONAL-1 to -4) map to the shorter Comp1 to Comp4 hooks. The
  // bare COMP token has its own hook, EnterComp.
  case (int) CobolConstants.COMP1: {
      EnterComp1((Token) node);
      break;
    }
  case (int) CobolConstants.COMP2: {
      EnterComp2((Token) node);
      break;
    }
  case (int) CobolConstants.COMP3: {
      EnterComp3((Token) node);
      break;
    }
  case (int) CobolConstants.COMP4: {
      EnterComp4((Token) node);
      break;
    }
  case (int) CobolConstants.CODE: {
      EnterCode((Token) node);
      break;
    }
  case (int) CobolConstants.CONTAINS: {
      EnterContains((Token) node);
      break;
    }
  case (int) CobolConstants.CONTAINING: {
      EnterContaining((Token) node);
      break;
    }
  case (int) CobolConstants.DATA: {
      EnterData((Token) node);
      break;
    }
  case (int) CobolConstants.DEPENDING: {
      EnterDepending((Token) node);
      break;
    }
  case (int) CobolConstants.EXTERNAL: {
      EnterExternal((Token) node);
      break;
    }
  // F, S, U, V and RP get hooks named after them and are dispatched in the same way as every other
  // token.
  case (int) CobolConstants.F: {
      EnterF((Token) node);
      break;
    }
  case (int) CobolConstants.FD: {
      EnterFd((Token) node);
      break;
    }
  // FILE1 is a token id and goes to EnterFile1 and ExitFile1. The FILE rule at the end of the
  // switch takes a Production and goes to EnterFile, ExitFile and ChildFile, so overriding one set
  // leaves the other at its defaults.
  case (int) CobolConstants.FILE1: {
      EnterFile1((Token) node);
      break;
    }
  case (int) CobolConstants.FILLER: {
      EnterFiller((Token) node);
      break;
    }
  case (int) CobolConstants.FROM: {
      EnterFrom((Token) node);
      break;
    }
  case (int) CobolConstants.GLOBAL: {
      EnterGlobal((Token) node);
      break;
    }
  // A token inside a rule gets its Enter and Exit before the enclosing production's Child hook
  // receives it. State set in EnterHighvalue or ExitHighvalue is therefore already in place when
  // the parent's Child override runs.
  case (int) CobolConstants.HIGHVALUE: {
      EnterHighvalue((Token) node);
      break;
    }
  case (int) CobolConstants.IN: {
      EnterIn((Token) node);
      break;
    }
  case (int) CobolConstants.INDEXED: {
      EnterIndexed((Token) node);
      break;
    }
  case (int) CobolConstants.INDEX: {
      EnterIndex((Token) node);
      break;
    }
  case (int) CobolConstants.IS: {
      EnterIs((Token) node);
      break;
    }
  case (int) CobolConstants.JUSTIFIED: {
      EnterJustified((Token) node);
      break;
    }
  case (int) CobolConstants.KEY: {
      EnterKey((Token) node);
      break;
    }
  case (int) CobolConstants.LABEL: {
      EnterLabel((Token) node);
      break;
    }
  case (int) CobolConstants.LEADING: {
      EnterLeading((Token) node);
      break;
    }
  case (int) CobolConstants.LEFT: {
      EnterLeft((Token) node);
      break;
    }
  case (int) CobolConstants.LINKAGE: {
      EnterLinkage((Token) node);
      break;
    }
  case (int) CobolConstants.LOWVALUE: {
      EnterLowvalue((Token) node);
      break;
    }
  case (int) CobolConstants.MODE: {
      EnterMode((Token) node);
      break;
    }
  // CobolConstants.NULL is just one more id cast to int. It has nothing to do with a C# null
  // reference and reaches EnterNull like any other token.
  case (int) CobolConstants.NULL: {
      EnterNull((Token) node);
      break;
    }
  case (int) CobolConstants.OF: {
      EnterOf((Token) node);
      break;
    }
  case (int) CobolConstants.ON: {
      EnterOn((Token) node);
      break;
    }
  case (int) CobolConstants.OCCURS: {
      EnterOccurs((Token) node);
      break;
    }
  case (int) CobolConstants.OMITTED: {
      EnterOmitted((Token) node);
      break;
    }
  case (int) CobolConstants.PACKEDDECIMAL: {
      EnterPackeddecimal((Token) node);
      break;
    }
  case (int) CobolConstants.POINTER: {
      EnterPointer((Token) node);
      break;
    }
  case (int) CobolConstants.QUOTE: {
      EnterQuote((Token) node);
      break;
    }
  case (int) CobolConstants.RECORD: {
      EnterRecord((Token) node);
      break;
    }
  case (int) CobolConstants.RECORDING: {
      EnterRecording((Token) node);
      break;
    }
  case (int) CobolConstants.RECORDS: {
      EnterRecords((Token) node);
      break;
    }
  case (int) CobolConstants.REDEFINES: {
      EnterRedefines((Token) node);
      break;
    }
  case (int) CobolConstants.RENAME: {
      EnterRename((Token) node);
      break;
    }
  case (int) CobolConstants.RIGHT: {
      EnterRight((Token) node);
      break;
    }
  case (int) CobolConstants.RP: {
      EnterRp((Token) node);
      break;
    }
  case (int) CobolConstants.S: {
      EnterS((Token) node);
      break;
    }
  case (int) CobolConstants.SD: {
      EnterSd((Token) node);
      break;
    }
  case (int) CobolConstants.SECTION: {
      EnterSection((Token) node);
      break;
    }
  case (int) CobolConstants.SEPARATE: {
      EnterSeparate((Token) node);
      break;
    }
  case (int) CobolConstants.SIGN: {
      EnterSign((Token) node);
      break;
    }
  case (int) CobolConstants.SIZE: {
      EnterSize((Token) node);
      break;
    }
  case (int) CobolConstants.SORTORDER: {
      EnterSortorder((Token) node);
      break;
    }
  case (int) CobolConstants.SPACE: {
      EnterSpace((Token) node);
      break;
    }
  case (int) CobolConstants.STANDARD: {
      EnterStandard((Token) node);
      break;
    }
  case (int) CobolConstants.STOP: {
      EnterStop((Token) node);
      break;
    }
  // Case order does not change which hook runs, because each label is a distinct constant. Two
  // CobolConstants members with the same value would make these labels duplicates and stop the
  // class from compiling.
  case (int) CobolConstants.COMMA: {
      EnterComma((Token) node);
      break;
    }
  case (int) CobolConstants.TIMES: {
      EnterTimes((Token) node);
      break;
    }
  case (int) CobolConstants.TO: {
      EnterTo((Token) node);
      break;
    }
  case (int) CobolConstants.TRAILING: {
      EnterTrailing((Token) node);
      break;
    }
  case (int) CobolConstants.U: {
      EnterU((Token) node);
      break;
    }
  case (int) CobolConstants.USAGE: {
      EnterUsage((Token) node);
      break;
    }
  case (int) CobolConstants.V: {
      EnterV((Token) node);
      break;
    }
  case (int) CobolConstants.VALUE: {
      EnterValue((Token) node);
      break;
    }
  case (int) CobolConstants.VARYING: {
      EnterVarying((Token) node);
      break;
    }
  case (int) CobolConstants.WORKINGSTORAGE: {
      EnterWorkingstorage((Token) node);
      break;
    }
  case (int) CobolConstants.WHEN: {
      EnterWhen((Token) node);
      break;
    }
  case (int) CobolConstants.THRU: {
      EnterThru((Token) node);
      break;
    }
  case (int) CobolConstants.ZERO: {
      EnterZero((Token) node);
      break;
    }
  // Token hooks receive the token itself. An override can read the matched text through node.Image
  // and its place in the input through StartLine and StartColumn.
  case (int) CobolConstants.IDENTIFIER: {
      EnterIdentifier((Token) node);
      break;
    }
  case (int) CobolConstants.RCON: {
      EnterRcon((Token) node);
      break;
    }
  // No token's text is converted here. An override that turns an INTEGER image into a number has
  // to decide what to do with values too large for the target type.
  case (int) CobolConstants.INTEGER: {
      EnterInteger((Token) node);
      break;
    }
  case (int) CobolConstants.CURRENCYPIC: {
      EnterCurrencypic((Token) node);
      break;
    }
  case (int) CobolConstants.CHARPIC: {
      EnterCharpic((Token) node);
      break;
    }
  // From here on the cases cast to Production. When Enter runs, a production has no children yet,
  // since they are attached one by one through Child afterwards; an EnterTopNode override that
  // counts children would see zero.
  case (int) CobolConstants.TOP_NODE: {
      EnterTopNode((Production) node);
      break;
    }
  case (int) CobolConstants.DATA_DIVISION: {
      EnterDataDivision((Production) node);
      break;
    }
  // A hook is reached only through override, so an override must match the spelling exactly, as in
  // EnterStorateDefinition for STORATE_DEFINITION. A new method with a slightly different name,
  // declared without override, compiles but is never called from this switch.
  case (int) CobolConstants.STORATE_DEFINITION: {
      EnterStorateDefinition((Production) node);
      break;
    }
  case (int) CobolConstants.FILE_AND_SORT_DESCRIPTION: {
      EnterFileAndSortDescription((Production) node);
      break;
    }
  case (int) CobolConstants.FD_OR_SD: {
      EnterFdOrSd((Production) node);
      break;
    }
  case (int) CobolConstants.FILE_AND_SORT_DESCRIPTION_CLAUSE: {
      EnterFileAndSortDescriptionClause((Production) node);
      break;
    }
  case (int) CobolConstants.BLOCK_CONTAINS_CLAUSE: {
      EnterBlockContainsClause((Production) node);
      break;
    }
  case (int) CobolConstants.INTEGER_OR_ZERO: {
      EnterIntegerOrZero((Production) node);
      break;
    }
  case (int) CobolConstants.CHARACTERS_OR_RECORDS: {
      EnterCharactersOrRecords((Production) node);
      break;
    }
  case (int) CobolConstants.RECORD_CLAUSE: {
      EnterRecordClause((Production) node);
      break;
    }
  case (int) CobolConstants.RECORD_VARYING_PHRASE: {
      EnterRecordVaryingPhrase((Production) node);
      break;
    }
  case (int) CobolConstants.LABEL_RECORDS_CLAUSE: {
      EnterLabelRecordsClause((Production) node);
      break;
    }
  case (int) CobolConstants.VALUE_OF_CLAUSE: {
      EnterValueOfClause((Production) node);
      break;
    }
  case (int) CobolConstants.VALUE_CLAUSE: {
      EnterValueClause((Production) node);
      break;
    }
  case (int) CobolConstants.DATA_RECORDS_CLAUSE: {
      EnterDataRecordsClause((Production) node);
      break;
    }
  case (int) CobolConstants.RECORDING_MODE_CLAUSE: {
      EnterRecordingModeClause((Production) node);
      break;
    }
  case (int) CobolConstants.RECORD_MODE: {
      EnterRecordMode((Production) node);
      break;
    }
  case (int) CobolConstants.CODE_SET_CLAUSE: {
      EnterCodeSetClause((Production) node);
      break;
    }
  case (int) CobolConstants.QUALIFIED_DATA_NAME: {
      EnterQualifiedDataName((Production) node);
      break;
    }
  case (int) CobolConstants.IN_OR_OF_DATA_NAME: {
      EnterInOrOfDataName((Production) node);
      break;
    }
  case (int) CobolConstants.IN_OR_OF: {
      EnterInOrOf((Production) node);
      break;
    }
  case (int) CobolConstants.LITERAL: {
      EnterLiteral((Production) node);
      break;
    }
  case (int) CobolConstants.FIGURATIVE: {
      EnterFigurative((Production) node);
      break;
    }
  // A rule hook gets the Production before any of its tokens or sub-rules are seen.
  // EnterRecordDescription can therefore reset per-record state in a subclass before the hooks for
  // that record's contents run.
  case (int) CobolConstants.RECORD_DESCRIPTION: {
      EnterRecordDescription((Production) node);
      break;
    }
  case (int) CobolConstants.SINGLE_RECORD_DESCRIPTION: {
      EnterSingleRecordDescription((Production) node);
      break;
    }
  case (int) CobolConstants.DATA_NAME: {
      EnterDataName((Production) node);
      break;
    }
  case (int) CobolConstants.DATA_DESCRIPTION_CLAUSES: {
      EnterDataDescriptionClauses((Production) node);
      break;
    }
  case (int) CobolConstants.REDEFINE_CLAUSE: {
      EnterRedefineClause((Production) node);
      break;
    }
  case (int) CobolConstants.BLANK_WHEN_ZERO_CLAUSE: {
      EnterBlankWhenZeroClause((Production) node);
      break;
    }
  case (int) CobolConstants.EXTERNAL_CLAUSE: {
      EnterExternalClause((Production) node);
      break;
    }
  case (int) CobolConstants.GLOBAL_CLAUSE: {
      EnterGlobalClause((Production) node);
      break;
    }
  case (int) CobolConstants.JUSTIFIED_CLAUSE: {
      EnterJustifiedClause((Production) node);
      break;
    }
  // The OCCURS token and the OCCURS_CLAUSE rule are different ids. EnterOccurs gets the token and
  // EnterOccursClause gets the production, and neither call triggers the other.
  case (int) CobolConstants.OCCURS_CLAUSE: {
      EnterOccursClause((Production) node);
      break;
    }
  case (int) CobolConstants.OCCURS_RANGE: {
      EnterOccursRange((Production) node);
      break;
    }
  case (int) CobolConstants.OCCURS_DEPENDING_ON: {
      EnterOccursDependingOn((Production) node);
      break;
    }
  case (int) CobolConstants.SORT_INDEX_SPEC: {
      EnterSortIndexSpec((Production) node);
      break;
    }
  case (int) CobolConstants.SORT_SPEC: {
      EnterSortSpec((Production) node);
      break;
    }
  case (int) CobolConstants.INDEX_SPEC: {
      EnterIndexSpec((Production) node);
      break;
    }
  // PICTURE_CLAUSE and PICTURE_STRING are rule ids with Production hooks, separate from the
  // PICTURE token handled first in this switch.
  case (int) CobolConstants.PICTURE_CLAUSE: {
      EnterPictureClause((Production) node);
      break;
    }
  case (int) CobolConstants.PICTURE_STRING: {
      EnterPictureString((Production) node);
      break;
    }
  case (int) CobolConstants.SIGN_CLAUSE: {
      EnterSignClause((Production) node);
      break;
    }
  case (int) CobolConstants.SIGN_SPEC: {
      EnterSignSpec((Production) node);
      break;
    }
  case (int) CobolConstants.LEADING_SEPARATE: {
      EnterLeadingSeparate((Production) node);
      break;
    }
  case (int) CobolConstants.TRAILING_SEPARATE: {
      EnterTrailingSeparate((Production) node);
      break;
    }
  case (int) CobolConstants.USAGE_CLAUSE: {
      EnterUsageClause((Production) node);
      break;
    }
  case (int) CobolConstants.USAGE_CHOICE: {
      EnterUsageChoice((Production) node);
      break;
    }
  case (int) CobolConstants.DATA_VALUE_CLAUSE: {
      EnterDataValueClause((Production) node);
      break;
    }
  case (int) CobolConstants.LITERAL_OR_RANGE: {
      EnterLiteralOrRange((Production) node);
      break;
    }
  case (int) CobolConstants.MULTIPLE_LITERALS: {
      EnterMultipleLiterals((Production) node);
      break;
    }
  case (int) CobolConstants.VALUE_RANGE: {
      EnterValueRange((Production) node);
      break;
    }
  case (int) CobolConstants.CONDITION_VALUE: {
      EnterConditionValue((Production) node);
      break;
    }
  case (int) CobolConstants.FILE: {
      EnterFile((Production) node);
      break;
    }
  }
 }

 /// <summary>
 /// Runs once a node is complete: right after Enter for a token, and after the last Child call for
 /// a production. Whatever it returns is what the parser hands to the parent's Child. By
 /// Grammatica's Analyzer contract, a null return keeps the node out of the tree and a different
 /// node takes its place. For example, if an ExitValueClause override returns null, the enclosing
 /// production gets no Child call for it, although the hooks for the tokens inside it have already
 /// run.
 /// </summary>
 public override Node Exit(Node node) {
  // Every case returns at once, so no break is needed. The default hands back a node whose id has
  // no case unchanged, which keeps it in the tree.
  switch (node.Id) {
  case (int) CobolConstants.PICTURE: {
      // Token hooks in Exit are typed to return Node, not Token, so an override may swap a token
      // for a Production or any other Node.
      return ExitPicture((Token) node);
    }
  case (int) CobolConstants.ALL: {
      return ExitAll((Token) node);
    }
  case (int) CobolConstants.ARE: {
      return ExitAre((Token) node);
    }
  // With the defaults, ExitBadIdentifier and ExitBadCcon return the token, so it reaches the
  // parent's Child hook like any other token. An override returning null would leave it out of the
  // parent.
  case (int) CobolConstants.BAD_IDENTIFIER: {
      return ExitBadIdentifier((Token) node);
    }
  case (int) CobolConstants.BAD_CCON: {
      return ExitBadCcon((Token) node);
    }
  case (int) CobolConstants.BINARY: {
      return ExitBinary((Token) node);
    }
  case (int) CobolConstants.BLANK: {
      return ExitBlank((Token) node);
    }
  case (int) CobolConstants.BLOCK: {
      return ExitBlock((Token) node);
    }
  case (int) CobolConstants.BY: {
      return ExitBy((Token) node);
    }
  case (int) CobolConstants.CCON: {
      return ExitCcon((Token) node);
    }
  case (int) CobolConstants.CHARACTER: {
      return ExitCharacter((Token) node);
    }
  case (int) CobolConstants.CHARACTERS: {
      return ExitCharacters((Token) node);
    }
  case (int) CobolConstants.COMP: {
      return ExitComp((Token) node);
    }
  case (int) CobolConstants.COMP1: {
      return ExitComp1((Token) node);
    }
  case (int) CobolConstants.COMP2: {
      return ExitComp2((Token) node);
    }
  case (int) CobolConstants.COMP3: {
      return ExitComp3((Token) node);
    }
  case (int) CobolConstants.COMP4: {
      return ExitComp4((Token) node);
    }
  case (int) CobolConstants.CODE: {
      return ExitCode((Token) node);
    }
  case (int) CobolConstants.CONTAINS: {
      return ExitContains((Token) node);
    }
  case (int) CobolConstants.CONTAINING: {
      return ExitContaining((Token) node);
    }
  case (int) CobolConstants.DATA: {
      return ExitData((Token) node);
    }
  case (int) CobolConstants.DEPENDING: {
      return ExitDepending((Token) node);
    }
  case (int) CobolConstants.EXTERNAL: {
      return ExitExternal((Token) node);
    }
  case (int) CobolConstants.F: {
      return ExitF((Token) node);
    }
  case (int) CobolConstants.FD: {
      return ExitFd((Token) node);
    }
  case (int) CobolConstants.FILE1: {
      return ExitFile1((Token) node);
    }
  case (int) CobolConstants.FILLER: {
      return ExitFiller((Token) node);
    }
  case (int) CobolConstants.FROM: {
      return ExitFrom((Token) node);
    }
  case (int) CobolConstants.GLOBAL: {
      return ExitGlobal((Token) node);
    }
  case (int) CobolConstants.HIGHVALUE: {
      return ExitHighvalue((Token) node);
    }
  case (int) CobolConstants.IN: {
      return ExitIn((Token) node);
    }
  case (int) CobolConstants.INDEXED: {
      return ExitIndexed((Token) node);
    }
  case (int) CobolConstants.INDEX: {
      return ExitIndex((Token) node);
    }
  case (int) CobolConstants.IS: {
      return ExitIs((Token) node);
    }
  case (int) CobolConstants.JUSTIFIED: {
      return ExitJustified((Token) node);
    }
  case (int) CobolConstants.KEY: {
      return ExitKey((Token) node);
    }
  case (int) CobolConstants.LABEL: {
      return ExitLabel((Token) node);
    }
  case (int) CobolConstants.LEADING: {
      return ExitLeading((Token) node);
    }
  case (int) CobolConstants.LEFT: {
      return ExitLeft((Token) node);
    }
  case (int) CobolConstants.LINKAGE: {
      return ExitLinkage((Token) node);
    }
  case (int) CobolConstants.LOWVALUE: {
      return ExitLowvalue((Token) node);
    }
  case (int) CobolConstants.MODE: {
      return ExitMode((Token) node);
    }
  case (int) CobolConstants.NULL: {
      return ExitNull((Token) node);
    }
  case (int) CobolConstants.OF: {
      return ExitOf((Token) node);
    }
  case (int) CobolConstants.ON: {
      return ExitOn((Token) node);
    }
  // Tokens have no children, so nothing runs between a token's Enter and Exit hooks; ExitOccurs
  // follows EnterOccurs directly for the same node.
  case (int) CobolConstants.OCCURS: {
      return ExitOccurs((Token) node);
    }
  case (int) CobolConstants.OMITTED: {
      return ExitOmitted((Token) node);
    }
  case (int) CobolConstants.PACKEDDECIMAL: {
      return ExitPackeddecimal((Token) node);
    }
  case (int) CobolConstants.POINTER: {
      return ExitPointer((Token) node);
    }
  case (int) CobolConstants.QUOTE: {
      return ExitQuote((Token) node);
    }
  case (int) CobolConstants.RECORD: {
      return ExitRecord((Token) node);
    }
  case (int) CobolConstants.RECORDING: {
      return ExitRecording((Token) node);
    }
  case (int) CobolConstants.RECORDS: {
      return ExitRecords((Token) node);
    }
  case (int) CobolConstants.REDEFINES: {
      return ExitRedefines((Token) node);
    }
  case (int) CobolConstants.RENAME: {
      return ExitRename((Token) node);
    }
  case (int) CobolConstants.RIGHT: {
      return ExitRight((Token) node);
    }
  case (int) CobolConstants.RP: {
      return ExitRp((Token) node);
    }
  case (int) CobolConstants.S: {
      return ExitS((Token) node);
    }
  case (int) CobolConstants.SD: {
      return ExitSd((Token) node);
    }
  case (int) CobolConstants.SECTION: {
      return ExitSection((Token) node);
    }
  case (int) CobolConstants.SEPARATE: {
      return ExitSeparate((Token) node);
    }
  case (int) CobolConstants.SIGN: {
      return ExitSign((Token) node);
    }
  case (int) CobolConstants.SIZE: {
      return ExitSize((Token) node);
    }
  case (int) CobolConstants.SORTORDER: {
      return ExitSortorder((Token) node);
    }
  case (int) CobolConstants.SPACE: {
      return ExitSpace((Token) node);
    }
  case (int) CobolConstants.STANDARD: {
      return ExitStandard((Token) node);
    }
  case (int) CobolConstants.STOP: {
      return ExitStop((Token) node);
    }
  // An ExitComma override that returns null leaves COMMA tokens out of every parent. That also
  // shifts the child positions a parent's Child or Exit override sees: with children A, COMMA, B,
  // the parent ends with A and B only, and B moves from index 2 to index 1.
  case (int) CobolConstants.COMMA: {
      return ExitComma((Token) node);
    }
  case (int) CobolConstants.TIMES: {
      return ExitTimes((Token) node);
    }
  case (int) CobolConstants.TO: {
      return ExitTo((Token) node);
    }
  case (int) CobolConstants.TRAILING: {
      return ExitTrailing((Token) node);
    }
  case (int) CobolConstants.U: {
      return ExitU((Token) node);
    }
  case (int) CobolConstants.USAGE: {
      return ExitUsage((Token) node);
    }
  case (int) CobolConstants.V: {
      return ExitV((Token) node);
    }
  case (int) CobolConstants.VALUE: {
      return ExitValue((Token) node);
    }
  case (int) CobolConstants.VARYING: {
      return ExitVarying((Token) node);
    }
  case (int) CobolConstants.WORKINGSTORAGE: {
      return ExitWorkingstorage((Token) node);
    }
  case (int) CobolConstants.WHEN: {
      return ExitWhen((Token) node);
    }
  case (int) CobolConstants.THRU: {
      return ExitThru((Token) node);
    }
  case (int) CobolConstants.ZERO: {
      return ExitZero((Token) node);
    }
  // The node returned from ExitIdentifier, not the original token, is what the parent's Child hook
  // and the stored tree get. A replacement made here is visible to every hook that runs later.
  case (int) CobolConstants.IDENTIFIER: {
      return ExitIdentifier((Token) node);
    }
  case (int) CobolConstants.RCON: {
      return ExitRcon((Token) node);
    }
  case (int) CobolConstants.INTEGER: {
      return ExitInteger((Token) node);
    }
  case (int) CobolConstants.CURRENCYPIC: {
      return ExitCurrencypic((Token) node);
    }
  case (int) CobolConstants.CHARPIC: {
      return ExitCharpic((Token) node);
    }
  // For a production, Exit sees the node after all its Child calls. With the default Child hooks,
  // it then holds every child whose own Exit returned a node, in parse order.
  case (int) CobolConstants.TOP_NODE: {
      return ExitTopNode((Production) node);
    }
  case (int) CobolConstants.DATA_DIVISION: {
      return ExitDataDivision((Production) node);
    }
  case (int) CobolConstants.STORATE_DEFINITION: {
      return ExitStorateDefinition((Production) node);
    }
  case (int) CobolConstants.FILE_AND_SORT_DESCRIPTION: {
      return ExitFileAndSortDescription((Production) node);
    }
  case (int) CobolConstants.FD_OR_SD: {
      return ExitFdOrSd((Production) node);
    }
  case (int) CobolConstants.FILE_AND_SORT_DESCRIPTION_CLAUSE: {
      return ExitFileAndSortDescriptionClause((Production) node);
    }
  case (int) CobolConstants.BLOCK_CONTAINS_CLAUSE: {
      return ExitBlockContainsClause((Production) node);
    }
  case (int) CobolConstants.INTEGER_OR_ZERO: {
      return ExitIntegerOrZero((Production) node);
    }
  case (int) CobolConstants.CHARACTERS_OR_RECORDS: {
      return ExitCharactersOrRecords((Production) node);
    }
  case (int) CobolConstants.RECORD_CLAUSE: {
      return ExitRecordClause((Production) node);
    }
  case (int) CobolConstants.RECORD_VARYING_PHRASE: {
      return ExitRecordVaryingPhrase((Production) node);
    }
  case (int) CobolConstants.LABEL_RECORDS_CLAUSE: {
      return ExitLabelRecordsClause((Production) node);
    }
  case (int) CobolConstants.VALUE_OF_CLAUSE: {
      return ExitValueOfClause((Production) node);
    }
  case (int) CobolConstants.VALUE_CLAUSE: {
      return ExitValueClause((Production) node);
    }
  case (int) CobolConstants.DATA_RECORDS_CLAUSE: {
      return ExitDataRecordsClause((Production) node);
    }
  case (int) CobolConstants.RECORDING_MODE_CLAUSE: {
      return ExitRecordingModeClause((Production) node);
    }
  case (int) CobolConstants.RECORD_MODE: {
      return ExitRecordMode((Production) node);
    }
  case (int) CobolConstants.CODE_SET_CLAUSE: {
      return ExitCodeSetClause((Production) node);
    }
  case (int) CobolConstants.QUALIFIED_DATA_NAME: {
      return ExitQualifiedDataName((Production) node);
    }
  case (int) CobolConstants.IN_OR_OF_DATA_NAME: {
      return ExitInOrOfDataName((Production) node);
    }
  case (int) CobolConstants.IN_OR_OF: {
      return ExitInOrOf((Production) node);
    }
  case (int) CobolConstants.LITERAL: {
      return ExitLiteral((Production) node);
    }
  case (int) CobolConstants.FIGURATIVE: {
      return ExitFigurative((Production) node);
    }
  case (int) CobolConstants.RECORD_DESCRIPTION: {
      return ExitRecordDescription((Production) node);
    }
  case (int) CobolConstants.SINGLE_RECORD_DESCRIPTION: {
      return ExitSingleRecordDescription((Production) node);
    }
  case (int) CobolConstants.DATA_NAME: {
      return ExitDataName((Production) node);
    }
  case (int) CobolConstants.DATA_DESCRIPTION_CLAUSES: {
      return ExitDataDescriptionClauses((Production) node);
    }
  case (int) CobolConstants.REDEFINE_CLAUSE: {
      return ExitRedefineClause((Production) node);
    }
  case (int) CobolConstants.BLANK_WHEN_ZERO_CLAUSE: {
      return ExitBlankWhenZeroClause((Production) node);
    }
  case (int) CobolConstants.EXTERNAL_CLAUSE: {
      return ExitExternalClause((Production) node);
    }
  case (int) CobolConstants.GLOBAL_CLAUSE: {
      return ExitGlobalClause((Production) node);
    }
  case (int) CobolConstants.JUSTIFIED_CLAUSE: {
      return ExitJustifiedClause((Production) node);
    }
  // Returning null from a production's Exit, such as ExitOccursClause, drops the whole subtree
  // built under it from the parent. Enter, Child and Exit have already run for everything inside
  // it by then.
  case (int) CobolConstants.OCCURS_CLAUSE: {
      return ExitOccursClause((Production) node);
    }
  case (int) CobolConstants.OCCURS_RANGE: {
      return ExitOccursRange((Production) node);
    }
  case (int) CobolConstants.OCCURS_DEPENDING_ON: {
      return ExitOccursDependingOn((Production) node);
    }
  case (int) CobolConstants.SORT_INDEX_SPEC: {
      return ExitSortIndexSpec((Production) node);
    }
  case (int) CobolConstants.SORT_SPEC: {
      return ExitSortSpec((Production) node);
    }
  case (int) CobolConstants.INDEX_SPEC: {
      return ExitIndexSpec((Production) node);
    }
  case (int) CobolConstants.PICTURE_CLAUSE: {
      return ExitPictureClause((Production) node);
    }
  case (int) CobolConstants.PICTURE_STRING: {
      return ExitPictureString((Production) node);
    }
  case (int) CobolConstants.SIGN_CLAUSE: {
      return ExitSignClause((Production) node);
    }
  case (int) CobolConstants.SIGN_SPEC: {
      return ExitSignSpec((Production) node);
    }
  case (int) CobolConstants.LEADING_SEPARATE: {
      return ExitLeadingSeparate((Production) node);
    }
  case (int) CobolConstants.TRAILING_SEPARATE: {
      return ExitTrailingSeparate((Production) node);
    }
  case (int) CobolConstants.USAGE_CLAUSE: {
      return ExitUsageClause((Production) node);
    }
  case (int) CobolConstants.USAGE_CHOICE: {
      return ExitUsageChoice((Production) node);
    }
  // DATA_VALUE_CLAUSE, VALUE_CLAUSE and VALUE_OF_CLAUSE are three separate rule ids, each with its
  // own hooks, so an override of ExitValueClause does not run for the other two.
  case (int) CobolConstants.DATA_VALUE_CLAUSE: {
      return ExitDataValueClause((Production) node);
    }
  case (int) CobolConstants.LITERAL_OR_RANGE: {
      return ExitLiteralOrRange((Production) node);
    }
  case (int) CobolConstants.MULTIPLE_LITERALS: {
      return ExitMultipleLiterals((Production) node);
    }
  case (int) CobolConstants.VALUE_RANGE: {
      return ExitValueRange((Production) node);
    }
  case (int) CobolConstants.CONDITION_VALUE: {
      return ExitConditionValue((Production) node);
    }
  case (int) CobolConstants.FILE: {
      return ExitFile((Production) node);
    }
  // Nodes whose ids are not matched above come back unchanged and stay in the tree.
  default: {
      return node;
    }
  }
 }

 /// <summary>
 /// Called on a production after each of its children has finished Exit, with the node that Exit
 /// returned. Only rule ids have cases, since tokens never have children. The hook decides whether
 /// the child is attached: the defaults call AddChild, while a production id with no case here
 /// falls through with no AddChild call and so keeps none of its children.
 /// </summary>
 public override void Child(Production node, Node child) {
  // Children arrive in the order they were parsed, and AddChild appends, so the production's
  // children end up in that order. An override that filters must still call node.AddChild for each
  // child it keeps.
  switch (node.Id) {
  case (int) CobolConstants.TOP_NODE: {
      // For example, a TOP_NODE production with three children gets ChildTopNode three times, each
      // just after one child's Exit. The defaults leave it with those three children before
      // ExitTopNode runs.
      ChildTopNode(node, child);
      break;
    }
  case (int) CobolConstants.DATA_DIVISION: {
      ChildDataDivision(node, child);
      break;
    }
  case (int) CobolConstants.STORATE_DEFINITION: {
      ChildStorateDefinition(node, child);
      break;
    }
  case (int) CobolConstants.FILE_AND_SORT_DESCRIPTION: {
      ChildFileAndSortDescription(node, child);
      break;
    }
  case (int) CobolConstants.FD_OR_SD: {
      ChildFdOrSd(node, child);
      break;
    }
  case (int) CobolConstants.FILE_AND_SORT_DESCRIPTION_CLAUSE: {
      ChildFileAndSortDescriptionClause(node, child);
      break;
    }
  case (int) CobolConstants.BLOCK_CONTAINS_CLAUSE: {
      ChildBlockContainsClause(node, child);
      break;
    }
  // The child here is what the child's own Exit returned. If an Exit override replaced a token,
  // ChildIntegerOrZero gets the replacement and never the original.
  case (int) CobolConstants.INTEGER_OR_ZERO: {
      ChildIntegerOrZero(node, child);
      break;
    }
  case (int) CobolConstants.CHARACTERS_OR_RECORDS: {
      ChildCharactersOrRecords(node, child);
      break;
    }
  case (int) CobolConstants.RECORD_CLAUSE: {
      ChildRecordClause(node, child);
      break;
    }
  case (int) CobolConstants.RECORD_VARYING_PHRASE: {
      ChildRecordVaryingPhrase(node, child);
      break;
    }
  case (int) CobolConstants.LABEL_RECORDS_CLAUSE: {
      ChildLabelRecordsClause(node, child);
      break;
    }
  case (int) CobolConstants.VALUE_OF_CLAUSE: {
      ChildValueOfClause(node, child);
      break;
    }
  case (int) CobolConstants.VALUE_CLAUSE: {
      ChildValueClause(node, child);
      break;
    }
  case (int) CobolConstants.DATA_RECORDS_CLAUSE: {
      ChildDataRecordsClause(node, child);
      break;
    }
  case (int) CobolConstants.RECORDING_MODE_CLAUSE: {
      ChildRecordingModeClause(node, child);
      break;
    }
  case (int) CobolConstants.RECORD_MODE: {
      ChildRecordMode(node, child);
      break;
    }
  case (int) CobolConstants.CODE_SET_CLAUSE: {
      ChildCodeSetClause(node, child);
      break;
    }
  case (int) CobolConstants.QUALIFIED_DATA_NAME: {
      ChildQualifiedDataName(node, child);
      break;
    }
  case (int) CobolConstants.IN_OR_OF_DATA_NAME: {
      ChildInOrOfDataName(node, child);
      break;
    }
  case (int) CobolConstants.IN_OR_OF: {
      ChildInOrOf(node, child);
      break;
    }
  // The child may be a Token or a Production, so an override that casts it should test the type
  // first, for example with child is Token.
  case (int) CobolConstants.LITERAL: {
      ChildLiteral(node, child);
      break;
    }
  case (int) CobolConstants.FIGURATIVE: {
      ChildFigurative(node, child);
      break;
    }
  case (int) CobolConstants.RECORD_DESCRIPTION: {
      ChildRecordDescription(node, child);
      break;
    }
  case (int) CobolConstants.SINGLE_RECORD_DESCRIPTION: {
      ChildSingleRecordDescription(node, child);
      break;
    }
  case (int) CobolConstants.DATA_NAME: {
      ChildDataName(node, child);
      break;
    }
  case (int) CobolConstants.DATA_DESCRIPTION_CLAUSES: {
      ChildDataDescriptionClauses(node, child);
      break;
    }
  case (int) CobolConstants.REDEFINE_CLAUSE: {
      ChildRedefineClause(node, child);
      break;
    }
  case (int) CobolConstants.BLANK_WHEN_ZERO_CLAUSE: {
      ChildBlankWhenZeroClause(node, child);
      break;
    }
  case (int) CobolConstants.EXTERNAL_CLAUSE: {
      ChildExternalClause(node, child);
      break;
    }
  case (int) CobolConstants.GLOBAL_CLAUSE: {
      ChildGlobalClause(node, child);
      break;
    }
  case (int) CobolConstants.JUSTIFIED_CLAUSE: {
      ChildJustifiedClause(node, child);
      break;
    }
  // State a subclass collects in ChildOccursClause is complete by the time ExitOccursClause runs,
  // since Exit follows the last Child call for the same production.
  case (int) CobolConstants.OCCURS_CLAUSE: {
      ChildOccursClause(node, child);
      break;
    }
  case (int) CobolConstants.OCCURS_RANGE: {
      ChildOccursRange(node, child);
      break;
    }
  case (int) CobolConstants.OCCURS_DEPENDING_ON: {
      ChildOccursDependingOn(node, child);
      break;
    }
  case (int) CobolConstants.SORT_INDEX_SPEC: {
      ChildSortIndexSpec(node, child);
      break;
    }
  case (int) CobolConstants.SORT_SPEC: {
      ChildSortSpec(node, child);
      break;
    }
  case (int) CobolConstants.INDEX_SPEC: {
      ChildIndexSpec(node, child);
      break;
    }
  case (int) CobolConstants.PICTURE_CLAUSE: {
      ChildPictureClause(node, child);
      break;
    }
  case (int) CobolConstants.PICTURE_STRING: {
      ChildPictureString(node, child);
      break;
    }
  case (int) CobolConstants.SIGN_CLAUSE: {
      ChildSignClause(node, child);
      break;
    }
  case (int) CobolConstants.SIGN_SPEC: {
      ChildSignSpec(node, child);
      break;
    }
  case (int) CobolConstants.LEADING_SEPARATE: {
      ChildLeadingSeparate(node, child);
      break;
    }
  case (int) CobolConstants.TRAILING_SEPARATE: {
      ChildTrailingSeparate(node, child);
      break;
    }
  case (int) CobolConstants.USAGE_CLAUSE: {
      ChildUsageClause(node, child);
      break;
    }
  case (int) CobolConstants.USAGE_CHOICE: {
      ChildUsageChoice(node, child);
      break;
    }
  case (int) CobolConstants.DATA_VALUE_CLAUSE: {
      ChildDataValueClause(node, child);
      break;
    }
  case (int) CobolConstants.LITERAL_OR_RANGE: {
      ChildLiteralOrRange(node, child);
      break;
    }
  case (int) CobolConstants.MULTIPLE_LITERALS: {
      ChildMultipleLiterals(node, child);
      break;
    }
  case (int) CobolConstants.VALUE_RANGE: {
      ChildValueRange(node, child);
      break;
    }
  case (int) CobolConstants.CONDITION_VALUE: {
      ChildConditionValue(node, child);
      break;
    }
  // FILE has a Child hook because it is a rule id. The FILE1 token has only Enter and Exit hooks,
  // as no token gets a Child hook.
  case (int) CobolConstants.FILE: {
      ChildFile(node, child);
      break;
    }
  }
 }

 /// <summary>
 /// Token Enter hooks are empty, so overriding one adds behaviour without changing the tree; there
 /// is no return value that could affect it.
 /// </summary>
 public virtual void EnterPicture(Token node) { }

 /// <summary>
 /// Returning node keeps the token in the tree as it is. An override can return null to drop it, or
 /// another Node to put in its place.
 /// </summary>
 public virtual Node ExitPicture(Token node) {
  return node;
 }

 public virtual void EnterAll(Token node) { }

 public virtual Node ExitAll(Token node) {
  return node;
 }

 public virtual void EnterAre(Token node) { }

 public virtual Node ExitAre(Token node) {
  return node;
 }

 /// <summary>
 /// Like every token default, this neither reports nor rejects the token; any handling of
 /// BAD_IDENTIFIER has to come from an override.
 /// </summary>
 public virtual void EnterBadIdentifier(Token node) { }

 public virtual Node ExitBadIdentifier(Token node) {
  return node;
 }

 public virtual void EnterBadCcon(Token node) { }

 public virtual Node ExitBadCcon(Token node) {
  return node;
 }

 public virtual void EnterBinary(Token node) { }

 public virtual Node ExitBinary(Token node) {
  return node;
 }

 public virtual void EnterBlank(Token node) { }

 public virtual Node ExitBlank(Token node) {
  return node;
 }

 /// <summary>
 /// EnterBlock is the hook for the BLOCK token. The BLOCK_CONTAINS_CLAUSE rule has its own Enter,
 /// Exit and Child hooks further down, and overriding one leaves the other untouched.
 /// </summary>
 public virtual void EnterBlock(Token node) { }

 public virtual Node ExitBlock(Token node) {
  return node;
 }

 public virtual void EnterBy(Token node) { }

 public virtual Node ExitBy(Token node) {
  return node;
 }

 public virtual void EnterCcon(Token node) { }

 public virtual Node ExitCcon(Token node) {
  return node;
 }

 public virtual void EnterCharacter(Token node) { }

 public virtual Node ExitCharacter(Token node) {
  return node;
 }

 public virtual void EnterCharacters(Token node) { }

 public virtual Node ExitCharacters(Token node) {
  return node;
 }

 public virtual void EnterComp(Token node) { }

 public virtual Node ExitComp(Token node) {
  return node;
 }

 /// <summary>
 /// EnterComp and EnterComp1 to EnterComp4 are five separate hooks with the same empty default. A
 /// subclass that treats them alike must override each one, for example by having all five call one
 /// shared method.
 /// </summary>
 public virtual void EnterComp1(Token node) { }

 public virtual Node ExitComp1(Token node) {
  return node;
 }

 public virtual void EnterComp2(Token node) { }

 public virtual Node ExitComp2(Token node) {
  return node;
 }

 public virtual void EnterComp3(Token node) { }

 public virtual Node ExitComp3(Token node) {
  return node;
 }

 public virtual void EnterComp4(Token node) { }

 public virtual Node ExitComp4(Token node) {
  return node;
 }

 public virtual void EnterCode(Token node) { }

 public virtual Node ExitCode(Token node) {
  return node;
 }

 public virtual void EnterContains(Token node) { }

 public virtual Node ExitContains(Token node) {
  return node;
 }

 public virtual void EnterContaining(Token node) { }

 public virtual Node ExitContaining(Token node) {
  return node;
 }

 public virtual void EnterData(Token node) { }

 public virtual Node ExitData(Token node) {
  return node;
 }

 public virtual void EnterDepending(Token node) { }

 public virtual Node ExitDepending(Token node) {
  return node;
 }

 public virtual void EnterExternal(Token node) { }

 public virtual Node ExitExternal(Token node) {
  return node;
 }

 public virtual void EnterF(Token node) { }

 public virtual Node ExitF(Token node) {
  return node;
 }

 public virtual void EnterFd(Token node) { }

 public virtual Node ExitFd(Token node) {
  return node;
 }

 public virtual void EnterFile1(Token node) { }

 public virtual Node ExitFile1(Token node) {
  return node;
 }

 public virtual void EnterFiller(Token node) { }

 public virtual Node ExitFiller(Token node) {
  return node;
 }

 public virtual void EnterFrom(Token node) { }

 public virtual Node ExitFrom(Token node) {
  return node;
 }

 public virtual void EnterGlobal(Token node) { }

 public virtual Node ExitGlobal(Token node) {
  return node;
 }

 public virtual void EnterHighvalue(Token node) { }

 public virtual Node ExitHighvalue(Token node) {
  return node;
 }

 public virtual void EnterIn(Token node) { }

 public virtual Node ExitIn(Token node) {
  return node;
 }

 public virtual void EnterIndexed(Token node) { }

 public virtual Node ExitIndexed(Token node) {
  return node;
 }

 public virtual void EnterIndex(Token node) { }

 public virtual Node ExitIndex(Token node) {
  return node;
 }

 public virtual void EnterIs(Token node) { }

 public virtual Node ExitIs(Token node) {
  return node;
 }

 public virtual void EnterJustified(Token node) { }

 public virtual Node ExitJustified(Token node) {
  return node;
 }

 public virtual void EnterKey(Token node) { }

 public virtual Node ExitKey(Token node) {
  return node;
 }

 public virtual void EnterLabel(Token node) { }

 public virtual Node ExitLabel(Token node) {
  return node;
 }

 public virtual void EnterLeading(Token node) { }

 public virtual Node ExitLeading(Token node) {
  return node;
 }

 public virtual void EnterLeft(Token node) { }

 public virtual Node ExitLeft(Token node) {
  return node;
 }

 public virtual void EnterLinkage(Token node) { }

 public virtual Node ExitLinkage(Token node) {
  return node;
 }

 public virtual void EnterLowvalue(Token node) { }

 public virtual Node ExitLowvalue(Token node) {
  return node;
 }

 public virtual void EnterMode(Token node) { }

 public virtual Node ExitMode(Token node) {
  return node;
 }

 public virtual void EnterNull(Token node) { }

 public virtual Node ExitNull(Token node) {
  return node;
 }

 public virtual void EnterOf(Token node) { }

 public virtual Node ExitOf(Token node) {
  return node;
 }

 public virtual void EnterOn(Token node) { }

 public virtual Node ExitOn(Token node) {
  return node;
 }

 public virtual void EnterOccurs(Token node) { }

 public virtual Node ExitOccurs(Token node) {
  return node;
 }

 public virtual void EnterOmitted(Token node) { }

 public virtual Node ExitOmitted(Token node) {
  return node;
 }

 public virtual void EnterPackeddecimal(Token node) { }

 public virtual Node ExitPackeddecimal(Token node) {
  return node;
 }

 public virtual void EnterPointer(Token node) { }

 public virtual Node ExitPointer(Token node) {
  return node;
 }

 public virtual void EnterQuote(Token node) { }

 public virtual Node ExitQuote(Token node) {
  return node;
 }

 public virtual void EnterRecord(Token node) { }

 public virtual Node ExitRecord(Token node) {
  return node;
 }

 public virtual void EnterRecording(Token node) { }

 public virtual Node ExitRecording(Token node) {
  return node;
 }

 public virtual void EnterRecords(Token node) { }

 public virtual Node ExitRecords(Token node) {
  return node;
 }

 public virtual void EnterRedefines(Token node) { }

 public virtual Node ExitRedefines(Token node) {
  return node;
 }

 public virtual void EnterRename(Token node) { }

 public virtual Node ExitRename(Token node) {
  return node;
 }

 public virtual void EnterRight(Token node) { }

 public virtual Node ExitRight(Token node) {
  return node;
 }

 public virtual void EnterRp(Token node) { }

 public virtual Node ExitRp(Token node) {
  return node;
 }

 public virtual void EnterS(Token node) { }

 public virtual Node ExitS(Token node) {
  return node;
 }

 public virtual void EnterSd(Token node) { }

 public virtual Node ExitSd(Token node) {
  return node;
 }

 public virtual void EnterSection(Token node) { }

 public virtual Node ExitSection(Token node) {
  return node;
 }

 public virtual void EnterSeparate(Token node) { }

 public virtual Node ExitSeparate(Token node) {
  return node;
 }

 public virtual void EnterSign(Token node) { }

 public virtual Node ExitSign(Token node) {
  return node;
 }

 public virtual void EnterSize(Token node) { }

 public virtual Node ExitSize(Token node) {
  return node;
 }

 public virtual void EnterSortorder(Token node) { }

 public virtual Node ExitSortorder(Token node) {
  return node;
 }

 public virtual void EnterSpace(Token node) { }

 public virtual Node ExitSpace(Token node) {
  return node;
 }

 public virtual void EnterStandard(Token node) { }

 public virtual Node ExitStandard(Token node) {
  return node;
 }

 public virtual void EnterStop(Token node) { }

 public virtual Node ExitStop(Token node) {
  return node;
 }

 public virtual void EnterComma(Token node) { }

 public virtual Node ExitComma(Token node) {
  return node;
 }

 public virtual void EnterTimes(Token node) { }

 public virtual Node ExitTimes(Token node) {
  return node;
 }

 public virtual void EnterTo(Token node) { }

 public virtual Node ExitTo(Token node) {
  return node;
 }

 public virtual void EnterTrailing(Token node) { }

 public virtual Node ExitTrailing(Token node) {
  return node;
 }

 public virtual void EnterU(Token node) { }

 public virtual Node ExitU(Token node) {
  return node;
 }

 public virtual void EnterUsage(Token node) { }

 public virtual Node ExitUsage(Token node) {
  return node;
 }

 public virtual void EnterV(Token node) { }

 public virtual Node ExitV(Token node) {
  return node;
 }

 public virtual void EnterValue(Token node) { }

 public virtual Node ExitValue(Token node) {
  return node;
 }

 public virtual void EnterVarying(Token node) { }

 public virtual Node ExitVarying(Token node) {
  return node;
 }

 public virtual void EnterWorkingstorage(Token node) { }

 public virtual Node ExitWorkingstorage(Token node) {
  return node;
 }

 public virtual void EnterWhen(Token node) { }

 public virtual Node ExitWhen(Token node) {
  return node;
 }

 public virtual void EnterThru(Token node) { }

 public virtual Node ExitThru(Token node) {
  return node;
 }

 public virtual void EnterZero(Token node) { }

 public virtual Node ExitZero(Token node) {
  return node;
 }

 /// <summary>
 /// A token is complete when EnterIdentifier runs, so EnterIdentifier and ExitIdentifier see the
 /// same text. The split matters only when ExitIdentifier replaces the node.
 /// </summary>
 public virtual void EnterIdentifier(Token node) { }

 public virtual Node ExitIdentifier(Token node) {
  return node;
 }

 public virtual void EnterRcon(Token node) { }

 public virtual Node ExitRcon(Token node) {
  return node;
 }

 public virtual void EnterInteger(Token node) { }

 public virtual Node ExitInteger(Token node) {
  return node;
 }

 public virtual void EnterCurrencypic(Token node) { }

 public virtual Node ExitCurrencypic(Token node) {
  return node;
 }

 public virtual void EnterCharpic(Token node) { }

 public virtual Node ExitCharpic(Token node) {
  return node;
 }

 /// <summary>
 /// Production hooks come in threes: EnterTopNode runs before any child, ChildTopNode runs once per
 /// child whose Exit returned a node, and ExitTopNode runs after the last one. The same order holds
 /// for every rule below.
 /// </summary>
 public virtual void EnterTopNode(Production node) { }

 /// <summary>
 /// Production Exit defaults also return node unchanged. A different return value affects only what
 /// the parent receives, not the children already attached to node.
 /// </summary>
 public virtual Node ExitTopNode(Production node) {
  return node;
 }

 /// <summary>
 /// This AddChild call is the only thing that attaches the child. An override that does not call
 /// it, directly or through base.ChildTopNode, leaves the child out of the production.
 /// </summary>
 public virtual void ChildTopNode(Production node, Node child) {
  node.AddChild(child);
 }

 /// <summary>
 /// State a subclass sets in EnterDataDivision is in place before any hook for the production's
 /// children runs, since Enter is called before the first child is parsed.
 /// </summary>
 public virtual void EnterDataDivision(Production node) { }

 public virtual Node ExitDataDivision(Production node) {
  return node;
 }

 public virtual void ChildDataDivision(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterStorateDefinition(Production node) { }

 public virtual Node ExitStorateDefinition(Production node) {
  return node;
 }

 /// <summary>
 /// Calling base.ChildStorateDefinition from an override keeps this attach step. Calling
 /// node.AddChild directly has the same effect, as that is all the default does.
 /// </summary>
 public virtual void ChildStorateDefinition(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterFileAndSortDescription(Production node) { }

 public virtual Node ExitFileAndSortDescription(Production node) {
  return node;
 }

 public virtual void ChildFileAndSortDescription(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterFdOrSd(Production node) { }

 public virtual Node ExitFdOrSd(Production node) {
  return node;
 }

 public virtual void ChildFdOrSd(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterFileAndSortDescriptionClause(Production node) { }

 public virtual Node ExitFileAndSortDescriptionClause(Production node) {
  return node;
 }

 public virtual void ChildFileAndSortDescriptionClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterBlockContainsClause(Production node) { }

 public virtual Node ExitBlockContainsClause(Production node) {
  return node;
 }

 public virtual void ChildBlockContainsClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterIntegerOrZero(Production node) { }

 public virtual Node ExitIntegerOrZero(Production node) {
  return node;
 }

 public virtual void ChildIntegerOrZero(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterCharactersOrRecords(Production node) { }

 public virtual Node ExitCharactersOrRecords(Production node) {
  return node;
 }

 public virtual void ChildCharactersOrRecords(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterRecordClause(Production node) { }

 public virtual Node ExitRecordClause(Production node) {
  return node;
 }

 /// <summary>
 /// An override may attach a different node than child, for example a wrapper, since AddChild takes
 /// any Node. The production then holds that node and not the one the child's Exit returned.
 /// </summary>
 public virtual void ChildRecordClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterRecordVaryingPhrase(Production node) { }

 public virtual Node ExitRecordVaryingPhrase(Production node) {
  return node;
 }

 public virtual void ChildRecordVaryingPhrase(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterLabelRecordsClause(Production node) { }

 public virtual Node ExitLabelRecordsClause(Production node) {
  return node;
 }

 public virtual void ChildLabelRecordsClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterValueOfClause(Production node) { }

 public virtual Node ExitValueOfClause(Production node) {
  return node;
 }

 public virtual void ChildValueOfClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterValueClause(Production node) { }

 public virtual Node ExitValueClause(Production node) {
  return node;
 }

 public virtual void ChildValueClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterDataRecordsClause(Production node) { }

 public virtual Node ExitDataRecordsClause(Production node) {
  return node;
 }

 public virtual void ChildDataRecordsClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterRecordingModeClause(Production node) { }

 public virtual Node ExitRecordingModeClause(Production node) {
  return node;
 }

 public virtual void ChildRecordingModeClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterRecordMode(Production node) { }

 public virtual Node ExitRecordMode(Production node) {
  return node;
 }

 public virtual void ChildRecordMode(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterCodeSetClause(Production node) { }

 public virtual Node ExitCodeSetClause(Production node) {
  return node;
 }

 public virtual void ChildCodeSetClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterQualifiedDataName(Production node) { }

 public virtual Node ExitQualifiedDataName(Production node) {
  return node;
 }

 /// <summary>
 /// Nothing here checks the child's id or type; whatever node the parser passes is appended.
 /// </summary>
 public virtual void ChildQualifiedDataName(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterInOrOfDataName(Production node) { }

 public virtual Node ExitInOrOfDataName(Production node) {
  return node;
 }

 public virtual void ChildInOrOfDataName(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterInOrOf(Production node) { }

 public virtual Node ExitInOrOf(Production node) {
  return node;
 }

 public virtual void ChildInOrOf(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterLiteral(Production node) { }

 public virtual Node ExitLiteral(Production node) {
  return node;
 }

 public virtual void ChildLiteral(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterFigurative(Production node) { }

 public virtual Node ExitFigurative(Production node) {
  return node;
 }

 public virtual void ChildFigurative(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterRecordDescription(Production node) { }

 public virtual Node ExitRecordDescription(Production node) {
  return node;
 }

 public virtual void ChildRecordDescription(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterSingleRecordDescription(Production node) { }

 public virtual Node ExitSingleRecordDescription(Production node) {
  return node;
 }

 public virtual void ChildSingleRecordDescription(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterDataName(Production node) { }

 public virtual Node ExitDataName(Production node) {
  return node;
 }

 public virtual void ChildDataName(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterDataDescriptionClauses(Production node) { }

 public virtual Node ExitDataDescriptionClauses(Production node) {
  return node;
 }

 public virtual void ChildDataDescriptionClauses(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterRedefineClause(Production node) { }

 public virtual Node ExitRedefineClause(Production node) {
  return node;
 }

 public virtual void ChildRedefineClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterBlankWhenZeroClause(Production node) { }

 public virtual Node ExitBlankWhenZeroClause(Production node) {
  return node;
 }

 public virtual void ChildBlankWhenZeroClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterExternalClause(Production node) { }

 public virtual Node ExitExternalClause(Production node) {
  return node;
 }

 public virtual void ChildExternalClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterGlobalClause(Production node) { }

 public virtual Node ExitGlobalClause(Production node) {
  return node;
 }

 public virtual void ChildGlobalClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterJustifiedClause(Production node) { }

 public virtual Node ExitJustifiedClause(Production node) {
  return node;
 }

 public virtual void ChildJustifiedClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterOccursClause(Production node) { }

 public virtual Node ExitOccursClause(Production node) {
  return node;
 }

 public virtual void ChildOccursClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterOccursRange(Production node) { }

 public virtual Node ExitOccursRange(Production node) {
  return node;
 }

 public virtual void ChildOccursRange(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterOccursDependingOn(Production node) { }

 public virtual Node ExitOccursDependingOn(Production node) {
  return node;
 }

 public virtual void ChildOccursDependingOn(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterSortIndexSpec(Production node) { }

 public virtual Node ExitSortIndexSpec(Production node) {
  return node;
 }

 public virtual void ChildSortIndexSpec(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterSortSpec(Production node) { }

 public virtual Node ExitSortSpec(Production node) {
  return node;
 }

 public virtual void ChildSortSpec(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterIndexSpec(Production node) { }

 public virtual Node ExitIndexSpec(Production node) {
  return node;
 }

 public virtual void ChildIndexSpec(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterPictureClause(Production node) { }

 public virtual Node ExitPictureClause(Production node) {
  return node;
 }

 public virtual void ChildPictureClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterPictureString(Production node) { }

 /// <summary>
 /// A production's Exit can return one of its own children, which lifts that child into the parent
 /// in place of the whole production. If ExitPictureString returns node.GetChildAt(0), the parent's
 /// Child hook receives that first child rather than the PICTURE_STRING node.
 /// </summary>
 public virtual Node ExitPictureString(Production node) {
  return node;
 }

 public virtual void ChildPictureString(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterSignClause(Production node) { }

 public virtual Node ExitSignClause(Production node) {
  return node;
 }

 public virtual void ChildSignClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterSignSpec(Production node) { }

 public virtual Node ExitSignSpec(Production node) {
  return node;
 }

 public virtual void ChildSignSpec(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterLeadingSeparate(Production node) { }

 public virtual Node ExitLeadingSeparate(Production node) {
  return node;
 }

 public virtual void ChildLeadingSeparate(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterTrailingSeparate(Production node) { }

 public virtual Node ExitTrailingSeparate(Production node) {
  return node;
 }

 public virtual void ChildTrailingSeparate(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterUsageClause(Production node) { }

 public virtual Node ExitUsageClause(Production node) {
  return node;
 }

 public virtual void ChildUsageClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterUsageChoice(Production node) { }

 public virtual Node ExitUsageChoice(Production node) {
  return node;
 }

 public virtual void ChildUsageChoice(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterDataValueClause(Production node) { }

 public virtual Node ExitDataValueClause(Production node) {
  return node;
 }

 public virtual void ChildDataValueClause(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterLiteralOrRange(Production node) { }

 public virtual Node ExitLiteralOrRange(Production node) {
  return node;
 }

 public virtual void ChildLiteralOrRange(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterMultipleLiterals(Production node) { }

 public virtual Node ExitMultipleLiterals(Production node) {
  return node;
 }

 public virtual void ChildMultipleLiterals(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterValueRange(Production node) { }

 public virtual Node ExitValueRange(Production node) {
  return node;
 }

 public virtual void ChildValueRange(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterConditionValue(Production node) { }

 public virtual Node ExitConditionValue(Production node) {
  return node;
 }

 public virtual void ChildConditionValue(Production node, Node child) {
  node.AddChild(child);
 }

 public virtual void EnterFile(Production node) { }

 /// <summary>
 /// ExitFile has the same default as every production Exit above. Its return value goes to the
 /// parent's Child hook, or nowhere if it is null.
 /// </summary>
 public virtual Node ExitFile(Production node) {
  return node;
 }

 /// <summary>
 /// Like the other Child defaults, this appends child to node and does nothing more.
 /// </summary>
 public virtual void ChildFile(Production node, Node child) {
  node.AddChild(child);
 }
}
}
