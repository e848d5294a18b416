/*
 * Holds a condition expression and a statement as one syntax tree node. Child enumeration yields
 * the base children first, then the condition, then the statement, and skips any part that is
 * null.
 */
namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
    using System.Collections.Generic;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Parsing;
    using QuaneniaSoftware.Text.Parsing.Implementation;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "14.2.610.0")]
    public class IfStatementCondition : AstNodeBase
    {
        private Expression conditionExpression;
        private Statement statement;
        
        /// <summary>
        /// Fixed node-kind constant. Each node class here returns a different value.
        /// </summary>
        public override int Id
        {
            get { return 14031; }
        }
        
        public Expression ConditionExpression
        {
            get
            {
                return conditionExpression;
            }
            set
            {
                conditionExpression = value;
            }
        }
        
        public Statement Statement
        {
            get
            {
                return statement;
            }
            set
            {
                statement = value;
            }
        }
        
        /// <summary>
        /// This is an iterator, so nothing runs until the first MoveNext. A node with neither part
        /// set yields only the base children. Because each field is read as it is reached, a part
        /// assigned before that point is still included.
        /// </summary>
        protected override global::System.Collections.Generic.IEnumerator<IAstNode> GetChildrenEnumerator()
        {
            global::System.Collections.Generic.IEnumerator<IAstNode> baseChildren = base.GetChildrenEnumerator();
            if ((baseChildren != null))
            {
                while (baseChildren.MoveNext())
                {
                    yield return baseChildren.Current;
                }
            }
            if ((this.conditionExpression != null))
            {
                yield return this.conditionExpression;
            }
            if ((this.statement != null))
            {
                yield return this.statement;
            }
        }
    }
}
