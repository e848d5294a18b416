/*
 * Turns query text into a QbeExpr object tree: it parses the text with QbeParser, then walks the
 * resulting nodes from the top down. BuildQbeDom normalises the text and wraps any parse failure
 * in a QbeException. Each Build method handles one grammar rule and calls the method for the rule
 * beneath it, from Expression through List, Term and Atom down to AtomBase. The child positions
 * each method reads follow the productions declared in QbeParser.
 */
using System;
using System.IO;
using Selmerel.Localization;
using PerCederberg.Grammatica.Runtime;

namespace Selmerel.Qbe
{
    public class QbeTreeBuilder
    {
        public QbeExpr BuildQbeDom(string queryText)
        {
            Node node = null;
            // Any failure inside this try is rethrown as a QbeException that keeps the original as
            // its inner exception. That includes a null queryText, or one that is empty after
            // trimming, where indexing position -1 throws.
            try
            {
                //strip off trailing blanks
                queryText = queryText.TrimEnd();
                
                //add a semicolon if the user doesn't provide one
                if (queryText[queryText.Length - 1] != ';')
                {
                    queryText += ";";
                }
                
                using (StringReader reader = new StringReader(queryText))
                {
                    node = new QbeParser(reader).Parse();
                }
            }
            catch (Exception ex)
            {
                throw new QbeException(ex.Message, ex);
            }

            // The root is the QbeExpression node. Its child 0 is the Expression; child 1 is the
            // semicolon, which is not used further.
            return BuildExpression(node.GetChildAt(0));
        }

        private QbeExpr BuildExpression(Node node) 
        {
            // A leading COMPARISON token marks the operator-plus-Term form, e.g. ">=10;";
            // otherwise child 0 is a List node.
            if (node.GetChildAt(0).GetId() == (int) QbeConstants.COMPARISON) 
            {
                 return BuildSingle(node);
            }
        
            return BuildList(node.GetChildAt(0));
        }

        private QbeExpr BuildList(Node node) 
        {
            QbeExpr expr = BuildTerm(node.GetChildAt(0));
        
            // A single term is returned as is rather than wrapped. So "5;" yields the term itself,
            // while "5,6;" yields a QbeList with two items.
            if (node.GetChildCount() == 1) 
            {
                return expr;
            }

            var list = new QbeList();
            
            list.AddItem(expr);
        
            for (int i = 1; i < node.GetChildCount(); i++) 
            {            
                // Children after the first are RestList nodes of the form COMMA Term, so the Term
                // sits at index 1.
                Node child = node.GetChildAt(i);
                list.AddItem(BuildTerm(child.GetChildAt(1)));
            }
        
            return list;
        }

        private QbeExpr BuildSingle(Node node) 
        {
            // The id is COMPARISON here because BuildExpression only calls this method after
            // checking child 0. The image records which operator was written, e.g. "<>".
            int id = node.GetChildAt(0).GetId();
            string op = ((Token)node.GetChildAt(0)).GetImage();
            QbeExpr expr = BuildTerm(node.GetChildAt(1));
        
            return new QbeSingle((QbeConstants)id, op, expr);
        }

        private QbeExpr BuildTerm(Node node ) 
        {
            QbeExpr expr = BuildAtom(node.GetChildAt(0));
        
            if (node.GetChildCount() == 1) 
            {
                return expr;
            }
        
            QbeConstants op = (QbeConstants) node.GetChildAt(1).GetId();
            QbeExpr expr2 = BuildAtom(node.GetChildAt(2));

            // BETWEEN, the colon, builds a QbeRange from both bounds, e.g. "1:10". PLUS and MINUS
            // keep their operator id in a QbeBinary.
            if (op == QbeConstants.BETWEEN) 
            {
                return new QbeRange(expr, expr2);
            } 
            else 
            {
                return new QbeBinary(op, expr, expr2);
            }
        }

        private QbeExpr BuildAtom(Node node) 
        {
            QbeConstants id = (QbeConstants) node.GetChildAt(0).GetId();

        
            // Child 0 is either the AtomBase node or a sign token. With a sign, the AtomBase is at
            // index 1, and the result is a QbeUnary carrying the sign's id and image.
            if (id == QbeConstants.ATOM_BASE) 
            {
                return BuildAtomBase(node.GetChildAt(0));
            } 
            else {
                string op = ((Token) node.GetChildAt(0)).GetImage();
                QbeExpr arg = BuildAtomBase(node.GetChildAt(1));
                return new QbeUnary(id, op, arg);
            }
        }

        private QbeExpr BuildAtomBase(Node node) 
        {
            QbeConstants id = (QbeConstants) node.GetChildAt(0).GetId();

            if (id == QbeConstants.LITERAL || 
                id == QbeConstants.NULL || 
                id == QbeConstants.TEE) 
            {
                // The trimmed image is used only to recognise T and null without regard to case,
                // the latter by comparing with the enum name NULL. A literal keeps its untrimmed
                // token image.
                string image = ((Token) node.GetChildAt(0)).GetImage();
                image = image.Trim();

                if (image.ToUpper() == "T") 
                {
                    return new QbeTee();
                }
                else if (image.ToUpper() == QbeConstants.NULL.ToString()) 
                {
                    return new QbeNull();
                }
                return new QbeLiteral(((Token) node.GetChildAt(0)).GetImage());
            }
            else 
            {
                // Reached only when an AtomBase child is none of the three token kinds the grammar
                // allows.
                throw new QbeException(string.Format(Localizable.Messages.InternalError_UnexpectedNodeInAtomBaseP0.Text, id.ToString()));
            }
        }
    }
}
