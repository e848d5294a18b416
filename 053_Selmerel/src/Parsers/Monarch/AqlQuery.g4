// The AQL query grammar under the name AqlQuery (AqlQueryParser, AqlQueryLexer): the same rules and tokens as Aql.g4.
grammar AqlQuery;

import Aql;
