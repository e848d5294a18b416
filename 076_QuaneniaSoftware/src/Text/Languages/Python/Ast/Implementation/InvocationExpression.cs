/*
 * Models a call as a node that holds the expression being called and its argument list. Arguments
 * creates the list on first read. HasArguments and child enumeration read the field instead, so
 * they never create it. Enumeration yields the base children, then the target, then each non-null
 * argument in list order.
 */
namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
    using System.Collections.Generic;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Parsing;
    using QuaneniaSoftware.Text.Parsing.Implementation;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("LanguageDesigner", "14.2.610.0")]
    public class InvocationExpression : Expression
    {
        private System.Collections.Generic.IList<Argument> arguments;
        private Expression targetExpression;
        
        public override int Id
        {
            get { return 14033; }
        }
        
        /// <summary>
        /// Callers add arguments through the returned list. After the first read, HasArguments
        /// depends only on the list's Count.
        /// </summary>
        public System.Collections.Generic.IList<Argument> Arguments
        {
            get
            {
                if ((this.arguments == null))
                {
                    this.arguments = new System.Collections.Generic.List<Argument>();
                }
                return this.arguments;
            }
        }
        
        /// <summary>
        /// This check does not trigger the lazy list creation. A list that holds only null entries
        /// still reports true.
        /// </summary>
        public bool HasArguments
        {
            get
            {
                if (((arguments != null) 
                            && (arguments.Count > 0)))
                {
                    return true;
                }
                return false;
            }
        }
        
        public Expression TargetExpression
        {
            get
            {
                return targetExpression;
            }
            set
            {
                targetExpression = value;
            }
        }
        
        /// <summary>
        /// The target comes before the arguments, so for f(x, y) a walker sees f, then x, then y. A
        /// null target is skipped, but the arguments are still yielded.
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
            if ((this.targetExpression != null))
            {
                yield return this.targetExpression;
            }
            if ((this.arguments != null))
            {
                foreach (Argument argument in this.arguments)
                {
                    if ((argument != null))
                    {
                        yield return argument;
                    }
                }
            }
        }
    }
}
