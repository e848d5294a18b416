// AQL: the query language over a data model (select ... from ... where ... order by ... group by ... skip n)
// and its insert statement. AqlTreeBuilder turns the tree into the AqlQuery/AqlInsert nodes.
// Keywords are case-insensitive; '&' and '|' stand for "and" and "or", "<>" for "!=".
grammar Aql;

prog
    : (query | dml) Semicolon? EOF
    ;

query
    : ( select=select_clause from=from_clause
      | from=from_clause select=select_clause
      )
      where=where_clause? order=order_clause? group=group_clause? skipn=skip_clause?
    ;

select_clause
    : SELECT top=top_clause? select_items
    ;

top_clause
    : TOP count=INTEGER_LITERAL
    ;

skip_clause
    : SKIP_ count=INTEGER_LITERAL
    ;

select_items
    : select_item (Comma select_item)*
    ;

select_item
    : wildcard=Mult
    | wildcard_prefix=identifier_expression Dot wildcard=Mult
    | additive_expression (AS? alias=IDENTIFIER)?
    ;

from_clause
    : FROM obj=IDENTIFIER
    ;

where_clause
    : WHERE expression
    ;

order_clause
    : ORDER BY order_by_items
    ;

order_by_items
    : order_by_item (Comma order_by_item)*
    ;

order_by_item
    : additive_expression order=(ASC | ASCENDING | DESC | DESCENDING)?
    ;

group_clause
    : GROUP BY group_by_items
    ;

group_by_items
    : additive_expression (Comma additive_expression)*
    ;

file_clause
    : FILE file_path=primary_expression (DELIMITED delimiter=primary_expression)?
    ;

dml
    : insert
    ;

insert
    : INSERT INTO (insert_table=identifier_expression | file=file_clause) source=insert_source
    ;

insert_source
    : insert_query=query
    | insert_values=values_clause
    ;

values_clause
    : VALUES values_list=method_args
    ;

// Expressions

expression
    : conditional_or_expression
    ;

conditional_or_expression
    : left=conditional_and_expression (op=Or right=conditional_and_expression)*
    ;

conditional_and_expression
    : left=equality_expression (op=And right=equality_expression)*
    ;

equality_expression
    : left=relational_expression (op=(Eq | NEq) right=relational_expression)*
    | is_expression
    | in_clause
    | like_expression
    | between_expression
    ;

is_expression
    : left=relational_expression op=IS op_not=NOT? right=NULL
    ;

relational_expression
    : left=additive_expression (op=(Lt | Gt | LtEq | GtEq) right=additive_expression)*
    ;

in_clause
    : left=additive_expression op_not=NOT? op=IN right=method_args
    ;

like_expression
    : left=additive_expression op_not=NOT? op=LIKE right=additive_expression
    ;

between_expression
    : left=additive_expression op_not=NOT? op=BETWEEN from=additive_expression And to=additive_expression
    ;

additive_expression
    : left=multiplicative_expression (op=(Plus | Minus) right=multiplicative_expression)*
    ;

multiplicative_expression
    : left=unary_expression (op=(Mult | Div | Mod) right=unary_expression)*
    ;

unary_expression
    : pri=primary_expression
    | op=Plus operand=unary_expression
    | op=Minus operand=unary_expression
    | op=BANG operand=unary_expression
    ;

primary_expression
    : literal1=literal
    | idex=identifier_expression
    | parentheses=parenthesized_expression
    ;

method_args
    : OpenParen args=argument_list? CloseParen
    ;

argument_list
    : arg=argument_value (Comma nextarg=argument_value)*
    ;

identifier_list
    : OpenParen identifier_expression (Comma nextarg=identifier_expression)* CloseParen
    ;

argument_value
    : expression1=expression
    ;

identifier_expression
    : id=identifier2 (ma=member_access)*
    | id=identifier2 args=method_args
    ;

identifier2
    : IDENTIFIER
    ;

member_access
    : Dot id=identifier2
    ;

parenthesized_expression
    : OpenParen expression1=expression CloseParen
    ;

literal
    : boolean=boolean_literal
    | integer=INTEGER_LITERAL
    | real=REAL_LITERAL
    | string1=STRING_LITERAL
    | null1=null_literal
    ;

null_literal
    : literal1=NULL
    | literal1=NULLINTEGER
    | literal1=NULLREAL
    | literal1=NULLBOOLEAN
    | literal1=NULLDATE
    | literal1=NULLSTRING
    ;

boolean_literal
    : true1=TRUE
    | false1=FALSE
    ;

// Lexer

SELECT      : S E L E C T ;
FROM        : F R O M ;
WHERE       : W H E R E ;
ORDER       : O R D E R ;
GROUP       : G R O U P ;
BY          : B Y ;
ASCENDING   : A S C E N D I N G ;
ASC         : A S C ;
DESCENDING  : D E S C E N D I N G ;
DESC        : D E S C ;
TOP         : T O P ;
SKIP_       : S K I P ;
AS          : A S ;
INSERT      : I N S E R T ;
INTO        : I N T O ;
VALUES      : V A L U E S ;
FILE        : F I L E ;
DELIMITED   : D E L I M I T E D ;
IS          : I S ;
IN          : I N ;
NOT         : N O T ;
LIKE        : L I K E ;
BETWEEN     : B E T W E E N ;
TRUE        : T R U E ;
FALSE       : F A L S E ;
NULL        : N U L L ;
NULLINTEGER : N U L L '_' I N T E G E R ;
NULLREAL    : N U L L '_' R E A L ;
NULLBOOLEAN : N U L L '_' B O O L E A N ;
NULLDATE    : N U L L '_' D A T E ;
NULLSTRING  : N U L L '_' S T R I N G ;
And         : A N D | '&' ;
Or          : O R | '|' ;

Plus        : '+' ;
Minus       : '-' ;
Mult        : '*' ;
Div         : '/' ;
Mod         : '%' ;
Eq          : '=' ;
NEq         : '!=' | '<>' ;
LtEq        : '<=' ;
GtEq        : '>=' ;
Lt          : '<' ;
Gt          : '>' ;
BANG        : '!' ;
OpenParen   : '(' ;
CloseParen  : ')' ;
Comma       : ',' ;
Dot         : '.' ;
Semicolon   : ';' ;

IDENTIFIER
    : [a-zA-Z_] [a-zA-Z_0-9]*
    | '[' ~[\]\r\n]+ ']'
    ;

STRING_LITERAL
    : '"' (~["\\\r\n] | '\\' .)* '"'
    | '\'' (~['\\\r\n] | '\\' .)* '\''
    ;

INTEGER_LITERAL
    : [0-9]+
    ;

REAL_LITERAL
    : [0-9]* '.' [0-9]+
    ;

WHITESPACE
    : [ \t\r\n]+ -> skip
    ;

fragment A : [aA] ;
fragment B : [bB] ;
fragment C : [cC] ;
fragment D : [dD] ;
fragment E : [eE] ;
fragment F : [fF] ;
fragment G : [gG] ;
fragment H : [hH] ;
fragment I : [iI] ;
fragment K : [kK] ;
fragment L : [lL] ;
fragment M : [mM] ;
fragment N : [nN] ;
fragment O : [oO] ;
fragment P : [pP] ;
fragment R : [rR] ;
fragment S : [sS] ;
fragment T : [tT] ;
fragment U : [uU] ;
fragment V : [vV] ;
fragment W : [wW] ;
fragment Y : [yY] ;
