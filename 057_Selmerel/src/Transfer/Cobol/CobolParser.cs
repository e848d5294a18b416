using System.IO;
using PerCederberg.Grammatica.Runtime;

namespace Selmerel.Transfer.Cobol
{
    /// <summary>
    /// Parser of COBOL copybooks: record descriptions (level, data name, clauses), optionally inside
    /// FD/SD entries or FILE, WORKING-STORAGE and LINKAGE sections. The tree it builds is read by
    /// CobolObjectBuilder, which takes children by position, so the order of elements in the
    /// patterns below is part of that contract. Node ids are those of CobolConstants.
    /// </summary>
    public class CobolParser : RecursiveDescentParser
    {
        /// <summary>
        /// Ids of the inline alternatives. These productions are synthetic: they do not show in the
        /// tree, their children go to the production that holds them.
        /// </summary>
        private enum SynteticPatterns
        {
            SUBPRODUCTION_1 = 3001,
            SUBPRODUCTION_2 = 3002,
            SUBPRODUCTION_3 = 3003,
            SUBPRODUCTION_4 = 3004,
        }

        public CobolParser(TextReader input) : base(input)
        {
            CreatePatterns();
        }

        public CobolParser(TextReader input, CobolAnalyzer analyzer) : base(input, analyzer)
        {
            CreatePatterns();
        }

        protected override Tokenizer NewTokenizer(TextReader input)
        {
            return new CobolTokenizer(input);
        }

        private ProductionPattern _Pattern;
        private ProductionPatternAlternative _Alt;

        private void Pattern(CobolConstants id, string name)
        {
            _Pattern = new ProductionPattern((int)id, name);
            AddPattern(_Pattern);
        }

        private void Synthetic(SynteticPatterns id)
        {
            _Pattern = new ProductionPattern((int)id, id.ToString()) { Synthetic = true };
            AddPattern(_Pattern);
        }

        private ProductionPatternAlternative Alt()
        {
            _Alt = new ProductionPatternAlternative();
            _Pattern.AddAlternative(_Alt);
            return _Alt;
        }

        private void Token(CobolConstants id, int min = 1, int max = 1)
        {
            _Alt.AddToken((int)id, min, max);
        }

        private void Production(CobolConstants id, int min = 1, int max = 1)
        {
            _Alt.AddProduction((int)id, min, max);
        }

        private void Production(SynteticPatterns id, int min = 1, int max = 1)
        {
            _Alt.AddProduction((int)id, min, max);
        }

        /// <summary>
        /// One alternative of a single token for each id.
        /// </summary>
        private void TokenChoice(params CobolConstants[] ids)
        {
            foreach (var id in ids)
            {
                Alt();
                Token(id);
            }
        }

        /// <summary>
        /// One alternative of a single production for each id.
        /// </summary>
        private void ProductionChoice(params CobolConstants[] ids)
        {
            foreach (var id in ids)
            {
                Alt();
                Production(id);
            }
        }

        private void CreatePatterns()
        {
            // The first pattern is the start: a data division, a list of records, or an FD/SD entry.
            Pattern(CobolConstants.TOP_NODE, "TopNode");
            ProductionChoice(CobolConstants.DATA_DIVISION, CobolConstants.RECORD_DESCRIPTION,
                CobolConstants.FILE_AND_SORT_DESCRIPTION);

            Pattern(CobolConstants.DATA_DIVISION, "DataDivision");
            Alt();
            Production(SynteticPatterns.SUBPRODUCTION_1, 1, -1);

            Synthetic(SynteticPatterns.SUBPRODUCTION_1);
            ProductionChoice(CobolConstants.FILE, CobolConstants.STORATE_DEFINITION);

            // FILE SECTION . FD/SD entries; the entries start at child 3.
            Pattern(CobolConstants.FILE, "File");
            Alt();
            Token(CobolConstants.FILE1);
            Token(CobolConstants.SECTION);
            Token(CobolConstants.STOP);
            Production(CobolConstants.FILE_AND_SORT_DESCRIPTION, 0, -1);

            // WORKING-STORAGE SECTION . or LINKAGE SECTION . and their records.
            Pattern(CobolConstants.STORATE_DEFINITION, "StorateDefinition");
            Alt();
            Production(SynteticPatterns.SUBPRODUCTION_2);
            Token(CobolConstants.SECTION);
            Token(CobolConstants.STOP);
            Production(CobolConstants.RECORD_DESCRIPTION, 0, 1);

            Synthetic(SynteticPatterns.SUBPRODUCTION_2);
            TokenChoice(CobolConstants.WORKINGSTORAGE, CobolConstants.LINKAGE);

            // FD name clauses . records; FD or SD is the first child of the entry.
            Pattern(CobolConstants.FILE_AND_SORT_DESCRIPTION, "FileAndSortDescription");
            Alt();
            Production(CobolConstants.FD_OR_SD);
            Token(CobolConstants.IDENTIFIER);
            Production(CobolConstants.FILE_AND_SORT_DESCRIPTION_CLAUSE, 0, -1);
            Token(CobolConstants.STOP);
            Production(CobolConstants.RECORD_DESCRIPTION, 0, 1);

            Pattern(CobolConstants.FD_OR_SD, "FdOrSd");
            _Pattern.Synthetic = true;
            TokenChoice(CobolConstants.FD, CobolConstants.SD);

            Pattern(CobolConstants.FILE_AND_SORT_DESCRIPTION_CLAUSE, "FileAndSortDescriptionClause");
            ProductionChoice(CobolConstants.BLOCK_CONTAINS_CLAUSE, CobolConstants.RECORD_CLAUSE,
                CobolConstants.LABEL_RECORDS_CLAUSE, CobolConstants.VALUE_OF_CLAUSE,
                CobolConstants.DATA_RECORDS_CLAUSE, CobolConstants.RECORDING_MODE_CLAUSE,
                CobolConstants.CODE_SET_CLAUSE, CobolConstants.EXTERNAL_CLAUSE, CobolConstants.GLOBAL_CLAUSE);

            // BLOCK CONTAINS [n TO] m CHARACTERS/RECORDS
            Pattern(CobolConstants.BLOCK_CONTAINS_CLAUSE, "BlockContainsClause");
            Alt();
            Token(CobolConstants.BLOCK);
            Token(CobolConstants.CONTAINS, 0, 1);
            Production(CobolConstants.INTEGER_OR_ZERO);
            Token(CobolConstants.TO, 0, 1);
            Token(CobolConstants.INTEGER, 0, 1);
            Production(CobolConstants.CHARACTERS_OR_RECORDS, 0, 1);

            Pattern(CobolConstants.INTEGER_OR_ZERO, "IntegerOrZero");
            TokenChoice(CobolConstants.INTEGER, CobolConstants.ZERO);

            Pattern(CobolConstants.CHARACTERS_OR_RECORDS, "CharactersOrRecords");
            TokenChoice(CobolConstants.CHARACTERS, CobolConstants.RECORDS);

            // RECORD CONTAINS [n TO] m CHARACTERS, or RECORD IS VARYING ...
            Pattern(CobolConstants.RECORD_CLAUSE, "RecordClause");
            Alt();
            Token(CobolConstants.RECORD);
            Token(CobolConstants.CONTAINS, 0, 1);
            Token(CobolConstants.INTEGER);
            Token(CobolConstants.TO, 0, 1);
            Token(CobolConstants.INTEGER, 0, 1);
            Token(CobolConstants.CHARACTERS, 0, 1);
            Alt();
            Token(CobolConstants.RECORD);
            Token(CobolConstants.IS, 0, 1);
            Production(CobolConstants.RECORD_VARYING_PHRASE);

            // VARYING IN SIZE [FROM n] [TO m] CHARACTERS [DEPENDING ON name]
            Pattern(CobolConstants.RECORD_VARYING_PHRASE, "RecordVaryingPhrase");
            Alt();
            Token(CobolConstants.VARYING);
            Token(CobolConstants.IN, 0, 1);
            Token(CobolConstants.SIZE, 0, 1);
            Token(CobolConstants.FROM, 0, 1);
            Token(CobolConstants.INTEGER, 0, 1);
            Token(CobolConstants.TO, 0, 1);
            Token(CobolConstants.INTEGER, 0, 1);
            Token(CobolConstants.CHARACTERS, 0, 1);
            Token(CobolConstants.DEPENDING, 0, 1);
            Token(CobolConstants.ON, 0, 1);
            Production(CobolConstants.QUALIFIED_DATA_NAME, 0, 1);

            // LABEL RECORD(S) IS/ARE STANDARD/OMITTED/names
            Pattern(CobolConstants.LABEL_RECORDS_CLAUSE, "LabelRecordsClause");
            Alt();
            Token(CobolConstants.LABEL);
            Production(SynteticPatterns.SUBPRODUCTION_3);
            Token(CobolConstants.STANDARD);
            Alt();
            Token(CobolConstants.LABEL);
            Production(SynteticPatterns.SUBPRODUCTION_3);
            Token(CobolConstants.OMITTED);
            Alt();
            Token(CobolConstants.LABEL);
            Production(SynteticPatterns.SUBPRODUCTION_3);
            Token(CobolConstants.IDENTIFIER, 1, -1);

            // RECORD IS or RECORDS ARE
            Synthetic(SynteticPatterns.SUBPRODUCTION_3);
            Alt();
            Token(CobolConstants.RECORD);
            Token(CobolConstants.IS, 0, 1);
            Alt();
            Token(CobolConstants.RECORDS);
            Token(CobolConstants.ARE, 0, 1);

            // VALUE OF name IS value ...
            Pattern(CobolConstants.VALUE_OF_CLAUSE, "ValueOfClause");
            Alt();
            Token(CobolConstants.VALUE);
            Token(CobolConstants.OF);
            Production(CobolConstants.VALUE_CLAUSE, 1, -1);

            Pattern(CobolConstants.VALUE_CLAUSE, "ValueClause");
            Alt();
            Token(CobolConstants.IDENTIFIER);
            Token(CobolConstants.IS, 0, 1);
            Production(CobolConstants.QUALIFIED_DATA_NAME);
            Alt();
            Token(CobolConstants.IDENTIFIER);
            Token(CobolConstants.IS, 0, 1);
            Production(CobolConstants.LITERAL);

            // DATA RECORD(S) IS/ARE names
            Pattern(CobolConstants.DATA_RECORDS_CLAUSE, "DataRecordsClause");
            Alt();
            Token(CobolConstants.DATA);
            Production(SynteticPatterns.SUBPRODUCTION_3);
            Production(CobolConstants.QUALIFIED_DATA_NAME, 1, -1);

            // RECORDING MODE IS F/V/U/S
            Pattern(CobolConstants.RECORDING_MODE_CLAUSE, "RecordingModeClause");
            Alt();
            Token(CobolConstants.RECORDING);
            Token(CobolConstants.MODE, 0, 1);
            Token(CobolConstants.IS, 0, 1);
            Production(CobolConstants.RECORD_MODE);

            Pattern(CobolConstants.RECORD_MODE, "RecordMode");
            TokenChoice(CobolConstants.F, CobolConstants.V, CobolConstants.U, CobolConstants.S);

            // CODE-SET IS alphabet
            Pattern(CobolConstants.CODE_SET_CLAUSE, "CodeSetClause");
            Alt();
            Token(CobolConstants.CODE);
            Token(CobolConstants.IS, 0, 1);
            Token(CobolConstants.IDENTIFIER);

            // name IN/OF name ...
            Pattern(CobolConstants.QUALIFIED_DATA_NAME, "QualifiedDataName");
            Alt();
            Token(CobolConstants.IDENTIFIER);
            Production(CobolConstants.IN_OR_OF_DATA_NAME, 0, -1);

            Pattern(CobolConstants.IN_OR_OF_DATA_NAME, "InOrOfDataName");
            Alt();
            Production(CobolConstants.IN_OR_OF);
            Token(CobolConstants.IDENTIFIER);

            Pattern(CobolConstants.IN_OR_OF, "InOrOf");
            TokenChoice(CobolConstants.IN, CobolConstants.OF);

            Pattern(CobolConstants.LITERAL, "Literal");
            TokenChoice(CobolConstants.CCON, CobolConstants.INTEGER, CobolConstants.RCON);
            Alt();
            Production(CobolConstants.FIGURATIVE);
            Alt();
            Token(CobolConstants.ALL);
            Token(CobolConstants.CCON);
            Alt();
            Token(CobolConstants.ALL);
            Production(CobolConstants.FIGURATIVE);

            Pattern(CobolConstants.FIGURATIVE, "Figurative");
            TokenChoice(CobolConstants.SPACE, CobolConstants.ZERO, CobolConstants.HIGHVALUE,
                CobolConstants.LOWVALUE, CobolConstants.QUOTE, CobolConstants.NULL);

            Pattern(CobolConstants.RECORD_DESCRIPTION, "RecordDescription");
            Alt();
            Production(CobolConstants.SINGLE_RECORD_DESCRIPTION, 1, -1);

            // level name clauses . : the level is child 0, the name child 1, the clauses follow.
            Pattern(CobolConstants.SINGLE_RECORD_DESCRIPTION, "SingleRecordDescription");
            Alt();
            Token(CobolConstants.INTEGER);
            Production(CobolConstants.DATA_NAME);
            Production(CobolConstants.DATA_DESCRIPTION_CLAUSES, 0, 1);
            Token(CobolConstants.STOP);

            Pattern(CobolConstants.DATA_NAME, "DataName");
            TokenChoice(CobolConstants.IDENTIFIER, CobolConstants.FILLER);

            Pattern(CobolConstants.DATA_DESCRIPTION_CLAUSES, "DataDescriptionClauses");
            Alt();
            Production(SynteticPatterns.SUBPRODUCTION_4, 1, -1);

            Synthetic(SynteticPatterns.SUBPRODUCTION_4);
            ProductionChoice(CobolConstants.REDEFINE_CLAUSE, CobolConstants.BLANK_WHEN_ZERO_CLAUSE,
                CobolConstants.EXTERNAL_CLAUSE, CobolConstants.GLOBAL_CLAUSE, CobolConstants.JUSTIFIED_CLAUSE,
                CobolConstants.OCCURS_CLAUSE, CobolConstants.PICTURE_CLAUSE, CobolConstants.SIGN_CLAUSE,
                CobolConstants.USAGE_CLAUSE, CobolConstants.DATA_VALUE_CLAUSE);

            // REDEFINES name: the name is child 1.
            Pattern(CobolConstants.REDEFINE_CLAUSE, "RedefineClause");
            Alt();
            Token(CobolConstants.REDEFINES);
            Token(CobolConstants.IDENTIFIER);

            Pattern(CobolConstants.BLANK_WHEN_ZERO_CLAUSE, "BlankWhenZeroClause");
            Alt();
            Token(CobolConstants.BLANK);
            Token(CobolConstants.WHEN, 0, 1);
            Token(CobolConstants.ZERO);

            Pattern(CobolConstants.EXTERNAL_CLAUSE, "ExternalClause");
            Alt();
            Token(CobolConstants.IS, 0, 1);
            Token(CobolConstants.EXTERNAL);

            Pattern(CobolConstants.GLOBAL_CLAUSE, "GlobalClause");
            Alt();
            Token(CobolConstants.IS, 0, 1);
            Token(CobolConstants.GLOBAL);

            Pattern(CobolConstants.JUSTIFIED_CLAUSE, "JustifiedClause");
            Alt();
            Token(CobolConstants.JUSTIFIED);
            Token(CobolConstants.RIGHT, 0, 1);
            Alt();
            Token(CobolConstants.JUSTIFIED);
            Token(CobolConstants.LEFT);

            // OCCURS range [DEPENDING ON name] [keys and indexes]: the range is child 1, the
            // depending part child 2.
            Pattern(CobolConstants.OCCURS_CLAUSE, "OccursClause");
            Alt();
            Token(CobolConstants.OCCURS);
            Production(CobolConstants.OCCURS_RANGE);
            Production(CobolConstants.OCCURS_DEPENDING_ON, 0, 1);
            Production(CobolConstants.SORT_INDEX_SPEC, 0, -1);

            // n [TIMES] or n TO m [TIMES]
            Pattern(CobolConstants.OCCURS_RANGE, "OccursRange");
            Alt();
            Token(CobolConstants.INTEGER);
            Token(CobolConstants.TIMES, 0, 1);
            Alt();
            Token(CobolConstants.INTEGER);
            Token(CobolConstants.TO);
            Token(CobolConstants.INTEGER);
            Token(CobolConstants.TIMES, 0, 1);

            // DEPENDING ON name: the name is child 2.
            Pattern(CobolConstants.OCCURS_DEPENDING_ON, "OccursDependingOn");
            Alt();
            Token(CobolConstants.DEPENDING);
            Token(CobolConstants.ON);
            Token(CobolConstants.IDENTIFIER);

            Pattern(CobolConstants.SORT_INDEX_SPEC, "SortIndexSpec");
            ProductionChoice(CobolConstants.SORT_SPEC, CobolConstants.INDEX_SPEC);

            // ASCENDING/DESCENDING KEY IS names
            Pattern(CobolConstants.SORT_SPEC, "SortSpec");
            Alt();
            Token(CobolConstants.SORTORDER);
            Token(CobolConstants.KEY, 0, 1);
            Token(CobolConstants.IS, 0, 1);
            Production(CobolConstants.QUALIFIED_DATA_NAME, 1, -1);

            // INDEXED BY names
            Pattern(CobolConstants.INDEX_SPEC, "IndexSpec");
            Alt();
            Token(CobolConstants.INDEXED);
            Token(CobolConstants.BY, 0, 1);
            Token(CobolConstants.IDENTIFIER, 1, -1);

            // PIC [IS] picture (IS is part of the PICTURE token).
            Pattern(CobolConstants.PICTURE_CLAUSE, "PictureClause");
            Alt();
            Token(CobolConstants.PICTURE);
            Production(CobolConstants.PICTURE_STRING);

            // The picture is the only child. Pictures that read as a name or a number ("X",
            // "S9", "99", "9.99") come as those tokens.
            Pattern(CobolConstants.PICTURE_STRING, "PictureString");
            TokenChoice(CobolConstants.CHARPIC, CobolConstants.CURRENCYPIC, CobolConstants.IDENTIFIER,
                CobolConstants.INTEGER, CobolConstants.RCON);

            // [SIGN [IS]] LEADING/TRAILING [SEPARATE [CHARACTER]]: the specification is the last
            // child.
            Pattern(CobolConstants.SIGN_CLAUSE, "SignClause");
            Alt();
            Token(CobolConstants.SIGN, 0, 1);
            Production(CobolConstants.SIGN_SPEC);

            Pattern(CobolConstants.SIGN_SPEC, "SignSpec");
            ProductionChoice(CobolConstants.LEADING_SEPARATE, CobolConstants.TRAILING_SEPARATE);
            Alt();
            Token(CobolConstants.SEPARATE);
            Token(CobolConstants.CHARACTER, 0, 1);

            Pattern(CobolConstants.LEADING_SEPARATE, "LeadingSeparate");
            Alt();
            Token(CobolConstants.LEADING);
            Token(CobolConstants.SEPARATE, 0, 1);
            Token(CobolConstants.CHARACTER, 0, 1);

            Pattern(CobolConstants.TRAILING_SEPARATE, "TrailingSeparate");
            Alt();
            Token(CobolConstants.TRAILING);
            Token(CobolConstants.SEPARATE, 0, 1);
            Token(CobolConstants.CHARACTER, 0, 1);

            // [USAGE [IS]] choice
            Pattern(CobolConstants.USAGE_CLAUSE, "UsageClause");
            Alt();
            Token(CobolConstants.USAGE);
            Token(CobolConstants.IS, 0, 1);
            Production(CobolConstants.USAGE_CHOICE);
            Alt();
            Production(CobolConstants.USAGE_CHOICE);

            Pattern(CobolConstants.USAGE_CHOICE, "UsageChoice");
            TokenChoice(CobolConstants.BINARY, CobolConstants.COMP, CobolConstants.COMP1, CobolConstants.COMP2,
                CobolConstants.COMP3, CobolConstants.COMP4, CobolConstants.PACKEDDECIMAL,
                CobolConstants.POINTER, CobolConstants.INDEX);

            // VALUE(S) [IS/ARE] literals and ranges
            Pattern(CobolConstants.DATA_VALUE_CLAUSE, "DataValueClause");
            Alt();
            Token(CobolConstants.VALUE);
            Token(CobolConstants.IS, 0, 1);
            Production(CobolConstants.CONDITION_VALUE);
            Alt();
            Token(CobolConstants.VALUE);
            Token(CobolConstants.ARE);
            Production(CobolConstants.CONDITION_VALUE);

            Pattern(CobolConstants.CONDITION_VALUE, "ConditionValue");
            Alt();
            Production(CobolConstants.LITERAL_OR_RANGE);
            Production(CobolConstants.MULTIPLE_LITERALS, 0, 1);

            Pattern(CobolConstants.MULTIPLE_LITERALS, "MultipleLiterals");
            Alt();
            Token(CobolConstants.COMMA, 0, 1);
            Production(CobolConstants.LITERAL_OR_RANGE);
            Production(CobolConstants.MULTIPLE_LITERALS, 0, 1);

            Pattern(CobolConstants.LITERAL_OR_RANGE, "LiteralOrRange");
            Alt();
            Production(CobolConstants.LITERAL);
            Production(CobolConstants.VALUE_RANGE, 0, 1);

            // THRU/THROUGH literal
            Pattern(CobolConstants.VALUE_RANGE, "ValueRange");
            Alt();
            Token(CobolConstants.THRU);
            Production(CobolConstants.LITERAL);
        }
    }
}
