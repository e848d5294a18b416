/*
 * Resolves names and expression types in Python source: each request gets a PythonScopeBuilder,
 * and the scope is filled with type, function, variable, parameter, field, module and package
 * results. Expressions go through ContextualResolveType, which dispatches on node Id to one
 * handler per expression kind. Simple names climb the syntax tree through
 * IsStatementLocallyVisible: earlier statements are scanned backwards, later class and function
 * declarations forwards, and builtins last. Member access goes through
 * ResolveNamedTextFromReflectionDefinition, which replaces the scope's last result with the
 * members of what it denotes. Imports go through ModuleFinder, with package lookups cached in the
 * scope and nested re-exports bounded by MaximumImportRecursionLevel. LoadAndResolveModule reuses
 * the same machinery to fill in the base types and annotated types of a freshly loaded module.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python;
using QuaneniaSoftware.Text.Languages.Python.Ast;
using QuaneniaSoftware.Text.Languages.Python.Ast.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Reflection.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Resolution;
using QuaneniaSoftware.Text.Languages.Python.Resolution.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal {
  
  /// <summary>
  /// Provides a default implementation <see cref="IResolver"/> for Python scripts.
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
  internal class PythonResolver : IResolver {

    /// <summary>
    /// Token Ids that ResolveFirstRequest passes to GoToPreviousTokenWithId when scanning backwards
    /// for the text between a from keyword and an import keyword. Each search pairs one keyword Id
    /// with BoundaryTokenId.
    /// </summary>
    private const int BoundaryTokenId = 14001;
    private const int FromTokenId = 14080;
    private const int ImportTokenId = 14083;

    /// <summary>
    /// Lock taken by Resolve, so one request at a time runs on this instance.
    /// RefineFunctionInvocationType calls Resolve again while the lock is held. A C# lock is
    /// re-entrant on the same thread, so that nested call does not block.
    /// </summary>
    private readonly object syncRoot = new object();
    /// <summary>
    /// Backing field for Project. It is assigned once in the constructor, because the setter is
    /// private.
    /// </summary>
    private IProject project;

    /// <summary>
    /// The project supplies ActiveModules to GetDefinition and GetModuleDefinition, and it is
    /// passed to every ModuleFinder call, so a null project is rejected at once.
    /// </summary>
    public PythonResolver(IProject project) {
      if (project == null) throw new ArgumentNullException(CryptoHelper.DecodeResourceString(340));

      Project = project;
    }
    
    /// <summary>
    /// Adds the type of a class declaration to the scope when its name matches targetName, or for
    /// any name when targetName is null. The class is skipped when targetNode is its own name node,
    /// that is, when the climb came up from the name being declared. The definition comes first
    /// from the already loaded module through GetDefinition and otherwise from
    /// context.Options.LoadType. The method returns true only if a definition was found and added,
    /// as a class rather than an instance.
    /// </summary>
    private bool IsNewClassLocallyVisible(PythonScopeBuilder context, ClassDeclaration node, IAstNode targetNode, string targetName) {

      bool result = false;
      if ((node == null) || (node.Name == null) || (node.Name == targetNode)) return result;
      if (String.IsNullOrEmpty(node.Name.Text)) return result;
      if ((targetName != null) && (node.Name.Text != targetName)) return result;

      // Get the existing definition
      ITypeDefinition definition = GetDefinition(context, node) as ITypeDefinition ?? context.Options.LoadType(context.SourceModulePath, node);
      if (definition != null) {
        
        result = true;

        // Add the class 
        context.AddType(definition, null, false);
        
      }

      return result;
    }
    
    /// <summary>
    /// Collects the names visible at the request point by climbing from the request expression's
    /// parent, or from the context's containing node, up to the root. At each ancestor it scans
    /// statement sequences, for, with and except targets, enclosing function parameters and
    /// enclosing classes. With a non-null targetName it runs in lookup mode and returns at the
    /// first hit. With a null targetName it runs in collection mode and gathers everything.
    /// Builtins are scanned last in both modes, so local bindings come first.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private bool IsStatementLocallyVisible(PythonScopeBuilder context, string targetName) {
      
      if (context == null) throw new ArgumentNullException(CryptoHelper.DecodeResourceString(240));

      bool result = false;
      IResolverRequest contextualRequest = context.Request;
      if (contextualRequest != null) {
        // Starts false, so at first the innermost statement sequence is scanned only backwards
        // from the request. Once the climb passes a function or class declaration, each outer
        // sequence is also scanned forwards for class and function declarations that appear after
        // the request.
        bool lastNewScopeIsMethodDef = false;

        // Cascade up searching for all relationships
        IAstNode containingScope = (contextualRequest as ResolverRequest)?.Expression?.Parent ?? contextualRequest.Context?.ContainingAstNode;
        if (containingScope != null) {

          // This is the request expression's start offset, or else the context's target snapshot
          // offset. ResolveStatementSequence uses it to find the first statement that ends after
          // the request when the climb child is not one of the statements.
          int? contextOffset = (contextualRequest as ResolverRequest)?.Expression?.StartOffset ?? contextualRequest.Context?.TargetSnapshotOffset?.Offset;

          // Track container
          IAstNode lastScope = null;

          // Recursively start at node
          while (containingScope != null) {

            // lastScope holds the child node the climb came from. Each case compares against it to
            // tell which part of the ancestor contains the request.
            switch (containingScope.Id) {

              // Compilation Unit (Root)
              case (int)NodeId.CompilationUnit:
                if (containingScope is CompilationUnit compilationUnitNode) {
                  if (compilationUnitNode.HasStatements) {
                    // lastScope is passed as targetNode, so the backward scan starts just before
                    // the statement that contains the request instead of searching by offset.
                    result |= ResolveStatementSequence(context, compilationUnitNode.Statements.OfType<Statement>().ToList(), lastScope, contextOffset, targetName, lastNewScopeIsMethodDef);
                    if ((result) && (targetName != null)) return result;
                  }
                }
                break;

              // Basic block statement
              case (int)NodeId.BlockStatement:
                if (containingScope is BlockStatement statementBlockNode) {
                  if (statementBlockNode.HasChildStatements) {
                    result |= ResolveStatementSequence(context, statementBlockNode.ChildStatements, lastScope, contextOffset, targetName, lastNewScopeIsMethodDef);
                    if ((result) && (targetName != null)) return result;
                  }
                }
                break;

              // For statement
              case (int)NodeId.ForStatement:
                // The loop variable is skipped when the climb came up from it, so completing the
                // name being declared does not list itself. Only a simple-name target is handled
                // here. The enumerable is passed on so the element type can be asked of the host
                // callback.
                if ((containingScope is ForStatement forStatementNode) && 
                    (forStatementNode.ElementExpression != null) && (forStatementNode.ElementExpression != lastScope) && 
                    (forStatementNode.ElementExpression.Id == (int)NodeId.SimpleName)) {
                  result |= ResolveIteratorVariables(context, forStatementNode.ElementExpression as SimpleName, targetName, null, forStatementNode.EnumerableExpression);
                  if ((result) && (targetName != null)) return result;
                }
                break;

              // Try statement
              case (int)NodeId.TryStatementExceptClause:
                // For an except target the type comes from the clause's condition expression,
                // resolved with isInstance false, so it must resolve to a class. That class is
                // then given to the variable as its type. No iterator expression is passed, so the
                // type is used as is.
                if ((containingScope is TryStatementExceptClause tryStatementExceptNode) && 
                    (tryStatementExceptNode.TargetExpression != null) && 
                    (tryStatementExceptNode.TargetExpression.Id == (int)NodeId.SimpleName)) {
                  ITypeDefinition definition = (tryStatementExceptNode.ConditionExpression != null) ? GetExpressionType(context, tryStatementExceptNode.ConditionExpression, false) : null;
                  result |= ResolveIteratorVariables(context, tryStatementExceptNode.TargetExpression as SimpleName, targetName, definition, null);
                  if ((result) && (targetName != null)) return result;
                }
                break;

              // With statement
              case (int)NodeId.WithStatement:
                // A with target is added without a type, because neither a definition nor an
                // iterator expression is passed.
                if ((containingScope is WithStatement withStatementNode) && 
                    (withStatementNode.TargetExpression != null) && (withStatementNode.TargetExpression != lastScope) && 
                    (withStatementNode.TargetExpression.Id == (int)NodeId.SimpleName)) {
                  result |= ResolveIteratorVariables(context, withStatementNode.TargetExpression as SimpleName, targetName, null, null);
                  if ((result) && (targetName != null)) return result;
                }
                break;

              // Function decl statement
              case (int)NodeId.FunctionDeclaration:
                // isMethodDef is true here, so the enclosing function contributes its parameters.
                // A standalone function also contributes its own name when that name matches.
                result |= IsFunctionLocallyVisible(context, containingScope as FunctionDeclaration, lastScope, targetName, true);
                if ((result) && (targetName != null)) return result;
                lastNewScopeIsMethodDef = true;
                break;

              // Class decl statement
              case (int)NodeId.ClassDeclaration:
                // An enclosing class is itself visible inside its body, so the class type is added
                // here. Like a function, it then enables forward searching of outer sequences.
                result |= IsNewClassLocallyVisible(context, containingScope as ClassDeclaration, lastScope, targetName);
                if ((result) && (targetName != null)) return result;
                lastNewScopeIsMethodDef = true;
                break;
            }
            
            // Track last scope node
            lastScope = containingScope;

            // Move parent
            containingScope = lastScope.Parent;

          }

        }

        // Always scan globals
        result |= FindTopLevelModuleReferences(context, targetName);
        // In collection mode the builtin results are added on top of the local ones. Both branches
        // return the same value here.
        if (result) return result;

      }

      return result;
    }

    /// <summary>
    /// Adds the parameters of an enclosing function when isMethodDef is true, and adds the function
    /// name itself when the function is not a method. A method's own name is never added here,
    /// because a method is reached through its type. In lookup mode only the parameter or function
    /// whose name equals targetName is added. The definition comes from the loaded module through
    /// GetDefinition, or else from context.Options.LoadFunction.
    /// </summary>
    private bool IsFunctionLocallyVisible(PythonScopeBuilder context, FunctionDeclaration node, IAstNode targetNode, string targetName, bool isMethodDef) {
      
      bool result = false;
      if ((node != null) && (node.Name != null) && (node.Name != targetNode) && (!String.IsNullOrEmpty(node.Name.Text))) {
        
        // Only look for functions if dealing with a top-level function declaration
        bool areStandaloneFunctionsLocallyVisible = false;
        if (!node.IsMethod) {
          // Example: with targetName "f", a top-level def f qualifies and def g does not. With a
          // null targetName every non-method function qualifies.
          areStandaloneFunctionsLocallyVisible = (targetName == null) || ((node.Name != null) && (node.Name.Text == targetName));
        }
        
        if (isMethodDef || areStandaloneFunctionsLocallyVisible) {

          // Get the existing definition
          IFunctionDefinition function = GetDefinition(context, node) as IFunctionDefinition ?? context.Options.LoadFunction(context.SourceModulePath, node);
          if (function != null) {

            // Add the parameters of this method
            if (isMethodDef) {
              if (function.Parameters != null) {
                IList<IParameterDefinition> parameters = function.Parameters;
                for (int i = 0; i < parameters.Count; i++) {
                  IParameterDefinition parameter = parameters[i];
                  if (parameter != null) {
                    if ((targetName == null) || (parameter.Name == targetName)) {
                      
                      result = true;
                      
                      // Pre-resolve the type of self/cls
                      ITypeDefinition containingType = null;
                      bool isVariableInstance = true;
                      // The first parameter of a non-static method is typed as the declaring type.
                      // For a def m(self, x) method, self becomes an instance of the class. For a
                      // classmethod the first parameter gets isVariableInstance false, so it
                      // resolves as the class itself, which ContextualResolveInvocationExpression
                      // then treats as a constructor call. Parameters of a static method get no
                      // type.
                      if ((i == 0) && !function.IsStaticMethod) {

                        // Self/cls
                        containingType = function.DeclaringType;
                        isVariableInstance = !function.IsClassMethod;

                      }
                      context.AddParameter(parameter, null, containingType, isVariableInstance);  
                      
                      // In lookup mode the method returns at the first matching parameter, so a
                      // parameter shadows a function of the same name.
                      if (targetName != null) return result;
                    }
                  }
                }
              }
            }

            // Add the function
            if (areStandaloneFunctionsLocallyVisible) {
              // The function is added as a plain function reference with no alias, type or
              // arguments. ContextualResolveInvocationExpression turns such a reference into an
              // invocation when it is called.
              result = true;
              context.AddFunction(function, null, FunctionReferenceKind.FunctionReference, null, null);
              return result;
            }

          }
        }
      }

      return result;
    }

    /// <summary>
    /// Adds a variable for a simple-name binding target, whether it comes from a for, with or
    /// except clause or from an assignment. The name is trimmed before the targetName comparison.
    /// If context.Options.LoadVariable returns no variable, nothing is added and the method returns
    /// false. When iteratorExpression is given, the passed definition is replaced by
    /// ResolveIteratorElementType, which may be null.
    /// </summary>
    private bool ResolveIteratorVariables(PythonScopeBuilder context, SimpleName node, string targetName, ITypeDefinition definition, Expression iteratorExpression) {
      bool result = false;
      if (node == null) return result;

      // Get the node text
      string nodeText = node.Text.Trim();
      // An empty or whitespace-only name cannot bind anything, so it is ignored.
      if (String.IsNullOrEmpty(nodeText)) return result;

      // Filter name match
      if ((targetName != null) && (nodeText != targetName)) return result;

      // Get the variable
      IVariableDefinition variable = context.Options.LoadVariable(context.SourceModulePath, node);
      if (variable == null) return result;

      // Resolve the type
      result = true;
      // The variable counts as found even when the element type cannot be worked out. It is then
      // added with a null type.
      if (iteratorExpression != null) definition = ResolveIteratorElementType(context, iteratorExpression);

      // Add the variable
      context.AddVariable(variable, null, definition);

      return result;
    }

    /// <summary>
    /// Scans the statements before the request, nearest first, so in lookup mode the closest
    /// binding wins. It can then scan forwards for class and function declarations. The starting
    /// index is the position of targetNode when targetNode is one of the statements. Otherwise it
    /// is the first statement whose EndOffset is greater than contextOffset. Example: with
    /// statements ending at 10, 20 and 30 and a request at 25, the search stops at index 2, and the
    /// backward scan visits index 1 and then index 0.
    /// </summary>
    private bool ResolveStatementSequence(PythonScopeBuilder context, IList<Statement> statements, IAstNode targetNode, int? contextOffset, string targetName, bool isForwardSearchOK) {

      bool result = false;
      if (statements == null) return result;

      // Calculate where previous statements would start from
      int initialReverseStatementIndex = (targetNode != null) ? statements.IndexOf(targetNode as Statement) : -1;

      // Walk into specific statements backwards, looking for variable declarations
      if (initialReverseStatementIndex == -1) {
        // The target node is not in this list, so it is dropped. The forward scan then starts at
        // the found index itself instead of one past it.
        targetNode = null;
        initialReverseStatementIndex = 0;
        for (;initialReverseStatementIndex < statements.Count; initialReverseStatementIndex++) {
          Statement statement = statements[initialReverseStatementIndex];
          // A statement without an EndOffset, or a null contextOffset, never stops this search. If
          // nothing stops it, the index runs to Count and every statement is scanned backwards.
          if (statement?.EndOffset != null && contextOffset != null) {
            if (statement.EndOffset.Value > contextOffset) {
              break;
            }
          }
        }
      }

      for (int reverseStatementIndex = initialReverseStatementIndex - 1; reverseStatementIndex >= 0; reverseStatementIndex--) {
        Statement statement = statements[reverseStatementIndex];
        if (statement == null) continue;
        
        // Handle statement
        result |= HandleStatement(context, statement, targetName);
        if ((result) && (targetName != null)) return result;

      }

      // The forward scan starts one past targetNode when targetNode is known, so the containing
      // statement is not visited again. Otherwise it starts at the first statement that ends after
      // the request. Only class and function declarations are taken from later statements.
      if (isForwardSearchOK) {
        
        // Walk into specific statements starting at the declaration, looking forward for class and function declarations
        for (int forwardStatementIndex = initialReverseStatementIndex + ((targetNode != null) ? 1 : 0); forwardStatementIndex < statements.Count; forwardStatementIndex++) {
          Statement statement = statements[forwardStatementIndex];
          if (statement == null) continue;

          switch (statement.Id) {
            case (int)NodeId.ClassDeclaration:
              result |= IsNewClassLocallyVisible(context, statement as ClassDeclaration, null, targetName);
              if ((result) && (targetName != null)) return result;
              break;
            case (int)NodeId.FunctionDeclaration:
              result |= IsFunctionLocallyVisible(context, statement as FunctionDeclaration, null, targetName, false);
              if ((result) && (targetName != null)) return result;
              break;
          }

        }

      }

      return result;
    }

    /// <summary>
    /// Adds the bindings a single statement introduces, recursing into the bodies of compound
    /// statements. Every branch is visited: all if conditions and the else branch, the try body
    /// with its except, else and finally clauses, and loop bodies with their else branches. Where a
    /// case returns on a true result without checking targetName, the return comes at the end of
    /// that case. In collection mode the caller keeps scanning later statements.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private bool HandleStatement(PythonScopeBuilder context, Statement statement, string targetName) {

      bool result = false;
      if (statement == null) return result;

      switch (statement.Id) {
        case (int)NodeId.AssertStatement:
          if (statement is AssertStatement assertStatement) {
            if (assertStatement.ConditionExpression != null) {
              // ResolveAssertCondition acts only in lookup mode. It caches the type inferred for
              // the name in context.TypeResults.
              result |= ResolveAssertCondition(context, assertStatement.ConditionExpression, targetName);
              if (result) return result;
            }
          }
          break;
        // Only simple names and tuples of simple names on the left are bound. In lookup mode the
        // found variable is then typed from the right-hand side through
        // ResolveAssignmentExpression, which reads context.LastResult. In collection mode
        // variables are added untyped.
        case (int)NodeId.AssignmentStatement:
          if ((statement is AssignmentStatement assignmentStatement) && (assignmentStatement.LeftExpression != null) && (assignmentStatement.RightExpression != null)) {
            result |= ResolveAssignmentTarget(context, assignmentStatement.LeftExpression, targetName);
            if ((result) && (targetName != null)) {
              ResolveAssignmentExpression(context, assignmentStatement.LeftExpression, assignmentStatement.RightExpression);
              return result;
            }
          }
          break;
        case (int)NodeId.BlockStatement:
          if (statement is BlockStatement blockStatement) {
            if (blockStatement.HasChildStatements) {
              foreach (Statement childStatement in blockStatement.ChildStatements) {
                result |= HandleStatement(context, childStatement, targetName);
                if ((result) && (targetName != null)) return result;
              }
            }
          }
          break;
        case (int)NodeId.ClassDeclaration:
          result |= IsNewClassLocallyVisible(context, statement as ClassDeclaration, null, targetName);
          if (result) return result;
          break;
        case (int)NodeId.ForStatement:
          if (statement is ForStatement forStatement) {
            if ((forStatement.ElementExpression != null) && (forStatement.ElementExpression.Id == (int)NodeId.SimpleName)) {
              result |= ResolveIteratorVariables(context, forStatement.ElementExpression as SimpleName, targetName, null, forStatement.EnumerableExpression);
              if ((result) && (targetName != null)) return result;
            }
            result |= HandleStatement(context, forStatement.LoopStatement, targetName);
            if ((result) && (targetName != null)) return result;
            result |= HandleStatement(context, forStatement.ElseStatement, targetName);
            if (result) return result;
          }
          break;
        case (int)NodeId.FromImportStatement:
          // Import resolution is skipped entirely when the scope is disabled, so a from-import
          // then contributes no bindings.
          if (!context.IsEnabled) return false;
          if (statement is FromImportStatement fromImportStatement) {
            if (fromImportStatement.ModuleName != null) {
              // The module path is resolved in a nested scope, so the lookup result does not enter
              // this scope. Only its LastResult, a package or a module, is used afterwards.
              PythonScopeBuilder newContext = context.CreateNestedScope();
              if (ModuleFinder.TryImportDottedName(newContext, Project, fromImportStatement.ModuleName.Original, fromImportStatement.ModuleName.Binding, false, !fromImportStatement.HasIdentifiers)) {
                IResolverResult result2 = newContext.LastResult;
                if (result2 != null) {
                  IPackageResolverResult package = ((result2.Kind == ResolverResultKind.Package) ? result2 as IPackageResolverResult : null);
                  IModuleResolverResult module = ((result2.Kind == ResolverResultKind.Module) ? result2 as IModuleResolverResult : null);
                  // When identifiers are listed, each one is matched against targetName by its
                  // ResolvedBinding. For a package, a name is looked up both among the package's
                  // own members and as a submodule. For a module, it is looked up among the module
                  // definition's members.
                  if (fromImportStatement.HasIdentifiers) {
                    foreach (BoundName importedName in fromImportStatement.Identifiers) {
                      if (importedName == null) continue;
                      if ((targetName != null) && (importedName.ResolvedBinding != targetName)) continue;
                      if (package != null) {
                        IPackageDefinition packageDefinition = GetPackageDefinition(context, package.Package);
                        result |= BindAndResolveTextFromPackage(context, packageDefinition, importedName.Original, importedName.Binding, false, 0);
                        if ((result) && (targetName != null)) return result;
                        // Without a package definition there is nothing to import submodules from,
                        // so only the member lookup above applies to this name.
                        if (packageDefinition == null) continue;
                        result |= ModuleFinder.ImportFromPackage(context, packageDefinition, importedName.Original, importedName.Binding, null, false, false);
                        if ((result) && (targetName != null)) return result;
                      }
                      else {
                        if ((module != null) && (module.Module != null)) {
                          IModuleDefinition moduleDefinition = GetModuleDefinition(context, module.Module);
                          if (moduleDefinition != null) {
                            result |= ContextualResolveTextFromModuleDefinition(context, null, moduleDefinition, importedName.Original, importedName.Binding, false, 0);
                            if ((result) && (targetName != null)) return result;
                          }
                        }
                      }
                    }
                  }
                  else {
                    // When the statement lists no identifiers, the module's or package's public
                    // names are brought in. targetName is passed as the filter and
                    // filterByPublicNames is true.
                    if (package != null) {
                      IPackageDefinition packageDefinition = GetPackageDefinition(context, package.Package);
                      result |= BindAndResolveTextFromPackage(context, packageDefinition, targetName, null, true, 0);
                      if (result) return result;
                    }
                    else {
                      if ((module != null) && (module.Module != null)) {
                        IModuleDefinition moduleDefinition = GetModuleDefinition(context, module.Module);
                        if (moduleDefinition != null) {
                          result |= ContextualResolveTextFromModuleDefinition(context, null, moduleDefinition, targetName, null, true, 0);
                          if (result) return result;
                        }
                      }
                    }
                  }
                }
              }
            }
          }
          break;
        case (int)NodeId.FunctionDeclaration:
          result |= IsFunctionLocallyVisible(context, statement as FunctionDeclaration, null, targetName, false);
          if (result) return result;
          break;
        // In collection mode each dotted name is imported by its ResolvedFirstName. In lookup mode
        // only the name whose ResolvedBinding equals targetName is imported. That import uses the
        // full Original path when the name has a Binding and ResolvedFirstName otherwise. Results
        // go straight into this scope, not a nested one.
        case (int)NodeId.ImportStatement:
          if (statement is ImportStatement importStatement) {
            if (importStatement.HasModuleNames) {
              foreach (BoundName moduleName in importStatement.ModuleNames) {
                if (moduleName != null) {
                  if (targetName == null) {

                    if (ModuleFinder.TryImportDottedName(context, Project, moduleName.ResolvedFirstName, moduleName.Binding, false, false)) {
                      result = true;
                    }

                  }
                  else {

                    if (moduleName.ResolvedBinding == targetName) {
                      string importPath = ((moduleName.Binding != null) ? moduleName.Original : moduleName.ResolvedFirstName);
                      if (ModuleFinder.TryImportDottedName(context, Project, importPath, moduleName.Binding, false, false)) {
                        result = true;
                        return result;
                      }
                    }

                  }

                }
              }
            }
          }
          break;
        // When HasConditions is false the else branch is also skipped, because it is handled
        // inside the same check.
        case (int)NodeId.IfStatement:
          if (statement is IfStatement ifStatement) {
            if (ifStatement.HasConditions) {
              foreach (IfStatementCondition ifCondition in ifStatement.Conditions) {
                if (ifCondition == null) continue;
                result |= HandleStatement(context, ifCondition.Statement, targetName);
                if ((result) && (targetName != null)) return result;
              }
              result |= HandleStatement(context, ifStatement.ElseStatement, targetName);
              if (result) return result;
            }
          }
          break;
        // The try body, each except clause body, the else branch and the finally branch are all
        // scanned. The bindings of an except clause's own target are added only while climbing, by
        // IsStatementLocallyVisible.
        case (int)NodeId.TryStatement:
          if (statement is TryStatement tryStatement) {
            result |= HandleStatement(context, tryStatement.ExecutedStatement, targetName);
            if (tryStatement.HasExceptClauses) {
              foreach (TryStatementExceptClause tryStatementExceptClause in tryStatement.ExceptClauses) {
                if (tryStatementExceptClause == null) continue;
                result |= HandleStatement(context, tryStatementExceptClause.Statement, targetName);
                if ((result) && (targetName != null)) return result;
              }
            }
            result |= HandleStatement(context, tryStatement.ElseStatement, targetName);
            if (result) {
              if (targetName != null) return result;
            }
            result |= HandleStatement(context, tryStatement.FinallyStatement, targetName);
            if (result) return result;
          }
          break;
        case (int)NodeId.WhileStatement:
          if (statement is WhileStatement whileStatement) {
            result |= HandleStatement(context, whileStatement.LoopStatement, targetName);
            if ((result) && (targetName != null)) return result;
            result |= HandleStatement(context, whileStatement.ElseStatement, targetName);
            if (result) return result;
          }
          break;
        // Only the body of the with statement is scanned here. Its target name is bound only while
        // climbing through the statement, in IsStatementLocallyVisible.
        case (int)NodeId.WithStatement:
          if (statement is WithStatement withStatement) {
            result |= HandleStatement(context, withStatement.ChildStatement, targetName);
            if (result) return result;
          }
          break;
      }

      return result;
    }

    /// <summary>
    /// Binds assignment targets that are a simple name, or a tuple whose items are simple names.
    /// Nested tuples, attributes and subscripts are ignored. The variables get a null type here,
    /// and ResolveAssignmentExpression may fill it in later.
    /// </summary>
    private bool ResolveAssignmentTarget(PythonScopeBuilder context, Expression expression, string targetName) {

      bool result = false;
      if (expression == null) return result;

      switch (expression.Id) {
        case (int)NodeId.SimpleName:
          result |= ResolveIteratorVariables(context, expression as SimpleName, targetName, null, null);
          break;
        case (int)NodeId.TupleExpression:
          TupleExpression tupleExpression = expression as TupleExpression;
          if ((tupleExpression != null) && (tupleExpression.HasItems)) {
            foreach (Expression item in tupleExpression.Items) {
              if ((item == null) || (item.Id != (int)NodeId.SimpleName)) continue;
              result |= ResolveIteratorVariables(context, item as SimpleName, targetName, null, null);
              if ((result) && (targetName != null)) return result;
            }
          }
          break;
      }

      return result;
    }

    /// <summary>
    /// Adds variables from the ModuleLoader type registry, each typed with its declared Type. In
    /// lookup mode it returns after the first variable whose name matches.
    /// </summary>
    private static bool FindTopLevelVariableReferences(PythonScopeBuilder context, string targetName) {

      bool result = false;
      foreach (ReflectionVariable variable in ModuleLoader.GetTypeRegistry().GetVariables()) {
        bool nameMatch = false;
        
        if (targetName == null) {
          nameMatch = true;
        }
        else {
          if (variable.Name == targetName) {
            nameMatch = true;
          }
        }
        if (nameMatch) {
          result = true;
          context.AddVariable(variable, null, variable.Type);
          if (targetName != null) return result;
        }

      }

      return result;
    }

    /// <summary>
    /// Adds builtin functions as plain function references. In lookup mode it stops at the first
    /// function whose name matches.
    /// </summary>
    private static bool FindTopLevelFunctionReferences(PythonScopeBuilder context, string targetName) {

      bool result = false;
      foreach (ReflectionFunctionDefinition function in ModuleLoader.GetBuiltins().GetFunctions()) {
        bool nameMatch = false;
        
        if (targetName == null) {
          nameMatch = true;
        }
        else {
          if (function.Name == targetName) {
            nameMatch = true;
          }
        }
        if (nameMatch) {
          result = true;
          context.AddFunction(function, null, FunctionReferenceKind.FunctionReference, null, null);
          if (targetName != null) return result;
        }

      }

      return result;
    }

    /// <summary>
    /// Order matters in lookup mode: builtin types are tried before registry variables, and
    /// variables before functions, so a type shadows a variable or function with the same name.
    /// </summary>
    private static bool FindTopLevelModuleReferences(PythonScopeBuilder context, string targetName) {

      bool result = false;
      result |= FindTopLevelTypeReferences(context, targetName);
      if (result && (targetName != null)) return result;

      result |= FindTopLevelVariableReferences(context, targetName);
      if (result && (targetName != null)) return result;

      result |= FindTopLevelFunctionReferences(context, targetName);

      return result;
    }

    /// <summary>
    /// Builtin types from the type factory are added as classes, not instances, so calling them
    /// goes through the constructor path in ContextualResolveInvocationExpression.
    /// </summary>
    private static bool FindTopLevelTypeReferences(PythonScopeBuilder context, string targetName) {

      bool result = false;
      foreach (PythonClassDefinition type in ModuleLoader.GetTypeFactory().GetTypes()) {
        if ((targetName != null) && (type.Name != targetName)) continue;

        result = true;
        context.AddType(type, null, false);
        if (targetName != null) return result;

      }

      return result;
    }

    /// <summary>
    /// Handles completion of the identifiers in a from-import by recovering the module path from
    /// the text. Scanning backwards from the start of the initialization range, it finds the import
    /// keyword, then the from keyword. The text between the end of the from token and the import
    /// position is the module path. Example: for "from pkg.mod import |", the text " pkg.mod " is
    /// trimmed to "pkg.mod". A package contributes its submodules and its members. A module
    /// contributes every type, function and variable, without public-name filtering.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private IResolverResultSet ResolveFirstRequest(PythonScopeBuilder context) {

      if ((context.Request != null) && (context.Request.Context != null)) {
        if (context.Request.Context.InitializationSnapshotRange.HasValue) {
          ITextSnapshotReader targetSnapshotReader = context.Request.Context.InitializationSnapshotRange.Value.Snapshot.GetReader(context.Request.Context.InitializationSnapshotRange.Value.StartOffset);
          if (targetSnapshotReader.GoToPreviousTokenWithId(new int[] { ImportTokenId, BoundaryTokenId })) {

            // This is the position of the import token, where the module path text ends.
            int importEndOffset = targetSnapshotReader.Offset;
            if (targetSnapshotReader.GoToPreviousTokenWithId(new int[] { FromTokenId, BoundaryTokenId })) {
              int importStartOffset = targetSnapshotReader.Token.EndOffset;
              // The slice is taken only when the from token ends before the import position.
              // Otherwise the scan found a boundary or keywords out of order.
              if (importStartOffset < importEndOffset) {
                string persistToModuleName = targetSnapshotReader.BufferReader.GetSubstring(importStartOffset, importEndOffset - importStartOffset);
                if (persistToModuleName != null) persistToModuleName = persistToModuleName.Trim();
                if (!String.IsNullOrEmpty(persistToModuleName)) {
                  // The path is resolved in a nested scope, so only the members added below reach
                  // the returned result set, not the module or package result itself.
                  PythonScopeBuilder tempContext = context.CreateNestedScope();
                  bool importExists = ModuleFinder.TryImportDottedName(tempContext, Project, persistToModuleName, null, false, false);
                  if (importExists) {
                    IResolverResult result = tempContext.LastResult;
                    if (result != null) {
                      switch (result.Kind) {
                        case ResolverResultKind.Package:
                          IPackageResolverResult package = result as IPackageResolverResult;
                          if (package?.Package != null) {
                            ModuleFinder.ImportFromPackage(context, package.Package, null, null, null, false, false);
                            IPackageDefinition packageDefinition = GetPackageDefinition(context, package.Package);
                            BindAndResolveTextFromPackage(context, packageDefinition, null, null, false, 0);
                          }
                          break;
                        case ResolverResultKind.Module:
                          IModuleResolverResult module = result as IModuleResolverResult;
                          if (module?.Module != null) {

                            IModuleDefinition moduleDefinition = GetModuleDefinition(context, module.Module);
                            if (moduleDefinition != null) {

                              if (moduleDefinition.Types != null) {
                                foreach (ITypeDefinition typeDefinition in moduleDefinition.Types) {
                                  if (typeDefinition != null) {
                                    context.AddType(typeDefinition, null, false);
                                  }
                                }
                              }

                              if (moduleDefinition.Functions != null) {
                                foreach (IFunctionDefinition functionDefinition in moduleDefinition.Functions) {
                                  if (functionDefinition != null) {
                                    context.AddFunction(functionDefinition, null, FunctionReferenceKind.FunctionReference, null, null);
                                  }
                                }
                              }

                              if (moduleDefinition.Variables != null) {
                                foreach (IVariableDefinition variableDefinition in moduleDefinition.Variables) {
                                  if (variableDefinition != null) {
                                    context.AddVariable(variableDefinition, null, null);
                                  }
                                }
                              }

                            }

                          }
                          break;
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }

      return context.GetResultSet();
    }
    
    /// <summary>
    /// Used where a module path is being typed. Every module and package on the project's search
    /// paths is added.
    /// </summary>
    private IResolverResultSet ResolveWithModuleScope(PythonScopeBuilder context) {
      ModuleFinder.ImportAllSearchPaths(context, Project);
      return context.GetResultSet();
    }

    /// <summary>
    /// Collects every name visible at the request, using a null targetName, and then drops results
    /// that the context location does not allow there.
    /// </summary>
    private IResolverResultSet ResolveLocalScope(PythonScopeBuilder context) {
      IsStatementLocallyVisible(context, null);

      IResolverResultSet resultSet = context.GetResultSet();

      // Remove the results that are not allowed at the current location
      IPythonContextLocation location = ((context.Request != null) && (context.Request.Context != null)) ? context.Request.Context.Location : null;
      if (location != null) {
        // The results are walked from the end, so RemoveAt never shifts an entry that has not been
        // checked yet.
        for (int i = resultSet.Results.Count - 1; i >= 0; i--) {
          if (!location.IsAllowed(resultSet.Results[i]))
            resultSet.Results.RemoveAt(i);
        }
      }

      return resultSet;
    }

    /// <summary>
    /// Reached from Resolve only when the request has no expression and its context kind is
    /// SelfAndSiblings. The import-name locations list modules, the from-import identifier location
    /// lists a module's members, and any other location lists local and builtin names.
    /// </summary>
    private IResolverResultSet ResolveImportStatement(PythonScopeBuilder context) {

      IPythonContextLocation location = context.Request?.Context?.Location;
      if (location != null) {
        if ((location == PythonContextLocations.ImportName) || (location == PythonContextLocations.FromImportName)) {
          // Based on import x or from x
          return ResolveWithModuleScope(context);
        }
        if (location == PythonContextLocations.FromImportIdentifier) {
          // Based on from x import y
          return ResolveFirstRequest(context);
        }
      }

      return ResolveLocalScope(context);
    }

    /// <summary>
    /// Maps a class or function declaration node to its reflection definition in the loaded module.
    /// It walks up from the node and collects the names of enclosing class and function
    /// declarations, leaf first. Only chains made of such declarations and their body blocks are
    /// accepted; any other ancestor gives null. The module is context.Module when set, otherwise
    /// the active project module with the scope's source path.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private IReflectionDefinition GetDefinition(PythonScopeBuilder context, IAstNode node) {

      if (!String.IsNullOrEmpty(context.SourceModulePath) && (Project.ActiveModules != null)) {

        // Find the current module definition
        IModuleDefinition moduleDefinition = context.Module ?? ((IKeyedObservableCollection<IModuleDefinition>)Project.ActiveModules)[context.SourceModulePath];
        if (moduleDefinition != null) {

          // Create a definition stack
          List<string> definitionStack = new List<string>();

          // Walk upwards until we don't have a reference to a scope AstNode
          for (IAstNode currentASTNode = node; currentASTNode != null; currentASTNode = currentASTNode.Parent) {
            switch (currentASTNode.Id) {

              // Root
              case (int)NodeId.CompilationUnit:
                // The root contributes no name.
                break;

              // Process statement block - these are basically skipped
              case (int)NodeId.BlockStatement:
                // A block counts only as the body of a class or function. The continue statements
                // inside the inner switch continue the enclosing for loop, which moves on to the
                // parent. Any other parent falls through to the return of null.
                IAstNode parentNode = currentASTNode.Parent;
                if (parentNode == null) return null;
                switch (parentNode.Id) {

                  // Class declarations with a block child declare the class
                  case (int)NodeId.ClassDeclaration:
                    continue;

                  // Method declaration block
                  case (int)NodeId.FunctionDeclaration:
                    continue;

                }

                // No other node is supported 
                return null;

              // Class declaraction
              case (int)NodeId.ClassDeclaration:
                ClassDeclaration classDeclaration = currentASTNode as ClassDeclaration;
                if ((classDeclaration == null) || (classDeclaration.Name == null) || (String.IsNullOrEmpty(classDeclaration.Name.Text))) return null;
                // Add the definition name to the stack
                definitionStack.Add(classDeclaration.Name.Text);
                break;

              // Method (function) declaration
              case (int)NodeId.FunctionDeclaration:
                FunctionDeclaration functionDeclaration = currentASTNode as FunctionDeclaration;
                if ((functionDeclaration == null) || (functionDeclaration.Name == null) || (String.IsNullOrEmpty(functionDeclaration.Name.Text))) return null;
                // Add the definition name to the stack
                definitionStack.Add(functionDeclaration.Name.Text);
                break;

              // Any other parent is not supported
              default:
                return null;

            }
          }

          // Resolve the entire definition stack from the module critiera...
          if (definitionStack.Count > 0) {

            // The last stack entry is the outermost declaration, so lookup starts there: first
            // among module functions, then among module types. The code treats a null from these
            // keyed lookups as not found.
            IFunctionDefinition childFunction = moduleDefinition.Functions[definitionStack[definitionStack.Count - 1]];
            ITypeDefinition childType = (childFunction == null) ? moduleDefinition.Types[definitionStack[definitionStack.Count - 1]] : null;

            // ...from root to leaf
            for (int i = definitionStack.Count - 2; i >= 0; i--) {
              if (childType != null) {
                childFunction = childType.Methods[definitionStack[i]];
                childType = (childFunction == null) ? childType.NestedTypes[definitionStack[i]] : null;
              }
              else
                return null;
            }

            // Select the deepest valid node that is a definition
            if (childFunction != null) return childFunction;

            return childType;
          }

        }
      }

      return null;
    }

    /// <summary>
    /// Acts only in lookup mode with a non-empty name. NameBindingResolver infers a type for the
    /// name from the assert condition, and the result is cached in context.TypeResults, so later
    /// asserts for the same name re-add the cached type instead of resolving again. The type is
    /// added as an instance.
    /// </summary>
    private bool ResolveAssertCondition(PythonScopeBuilder context, Expression expression, string targetName) {

      if ((expression != null) && !String.IsNullOrEmpty(targetName)) {
        if (!context.TypeResults.ContainsKey(targetName)) {
          NameBindingResolver bindingResolver = new NameBindingResolver(this, expression, targetName);
          ITypeResolverResult typeResult = bindingResolver.Resolve(context);
          if (typeResult != null) {
            context.TypeResults[targetName] = typeResult;
            context.AddType(typeResult.Type, null, true);
            return true;
          }
        }
        else if (context.TypeResults.TryGetValue(targetName, out ITypeResolverResult cachedResult)) {
          context.AddType(cachedResult.Type, null, true);
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Reports whether a name sits inside a function that declares a parameter with the same text.
    /// The climb stops at the nearest function declaration. If a class or the root is reached
    /// first, the answer is false. Example: x inside the body of def f(x) gives true; a name
    /// directly in a class body gives false.
    /// </summary>
    internal static bool IsFunctionParameterName(SimpleName name) {

      if ((name == null) || String.IsNullOrEmpty(name.Text)) return false;

      IAstNode currentNode = name.Parent;
      while (currentNode != null) {
        switch (currentNode.Id) {
          case (int)NodeId.CompilationUnit:
          case (int)NodeId.ClassDeclaration:
            return false;
          case (int)NodeId.FunctionDeclaration:
            FunctionDeclaration functionDeclaration = currentNode as FunctionDeclaration;
            if ((functionDeclaration == null) || (!functionDeclaration.HasParameters)) return false;
            return functionDeclaration.Parameters.Any(p => (p != null) && (p.Name != null) && (p.Name.Text == name.Text));
        }

        currentNode = currentNode.Parent;
      }

      return false;
    }

    /// <summary>
    /// Resolves the target into the scope first. ResolveNamedTextFromReflectionDefinition then
    /// replaces that result with the target's members named like the attribute. Example: for a.b
    /// where a is a variable of type T, the variable becomes T as an instance, and T's members
    /// named b are added.
    /// </summary>
    private bool ContextualResolveAttributeReferenceExpression(PythonScopeBuilder context, AttributeReferenceExpression expression) {

      if (expression != null) {
        return ((expression.TargetExpression != null) && ContextualResolveType(context, expression.TargetExpression) && 
                 (expression.Name != null) && (!String.IsNullOrEmpty(expression.Name.Text))) 
               && ResolveNamedTextFromReflectionDefinition(context, expression.Name.Text, 0);
      }

      return false;
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private bool ContextualResolveBinaryOperatorExpression(PythonScopeBuilder context, BinaryOperatorExpression expression) {
      if (expression != null) {

        ITypeDefinition leftType = null;
        ITypeDefinition rightType = null;
        OperatorKind op = expression.Operator;

        switch (op) {
          case OperatorKind.Addition:
          case OperatorKind.Subtraction:
          case OperatorKind.Multiplication:
          case OperatorKind.Power:
          case OperatorKind.Division:
          case OperatorKind.FloorDivision:
          case OperatorKind.Modulus:
          case OperatorKind.BitwiseAnd:
          case OperatorKind.BitwiseOr:
          case OperatorKind.ExclusiveOr:
          case OperatorKind.LeftShift:
          case OperatorKind.RightShift:
          case OperatorKind.MatrixMultiplication:
            if (expression.LeftExpression == null) return false;
            leftType = GetExpressionType(context, expression.LeftExpression, true);
            if (leftType == null) return false;
            if (expression.RightExpression == null) return false;
            rightType = GetExpressionType(context, expression.RightExpression, true);
            if (rightType == null) return false;
            break;
          case OperatorKind.LessThan:
          case OperatorKind.GreaterThan:
          case OperatorKind.ValueEquality:
          case OperatorKind.ValueInequality:
          case OperatorKind.ReferenceEquality:
          case OperatorKind.ReferenceInequality:
          case OperatorKind.LessThanOrEqual:
          case OperatorKind.GreaterThanOrEqual:
          case OperatorKind.ConditionalOr:
          case OperatorKind.ConditionalAnd:
          case OperatorKind.In:
          case OperatorKind.NotIn:
            // The bool instance is added without resolving either operand.
            context.AddType(ModuleLoader.GetTypeFactory().GetBoolType(), null, true);
            return true;
          default:
            return false;
        }

        // Results follow the numeric promotion chain: int with int, float or complex gives the
        // right type; float or complex with int gives the left; float with float or complex gives
        // the right; complex with float gives complex; and complex with complex gives complex. str
        // with str and bytes with bytes resolve only for addition. Example: 1 + 2.0 gives float.
        // The branches form an else-if chain, so an int left operand with a str right operand
        // gives no result.
        if ((leftType == ModuleLoader.GetTypeFactory().GetStrType()) && (rightType == ModuleLoader.GetTypeFactory().GetStrType())) {
          if (op != OperatorKind.Addition) return false;
          context.AddType(ModuleLoader.GetTypeFactory().GetStrType(), null, true);
          return true;
        }
        else if ((leftType == ModuleLoader.GetTypeFactory().GetBytesType()) && (rightType == ModuleLoader.GetTypeFactory().GetBytesType())) {
          if (op != OperatorKind.Addition) return false;
          context.AddType(ModuleLoader.GetTypeFactory().GetBytesType(), null, true);
          return true;
        }
        else if (leftType == ModuleLoader.GetTypeFactory().GetIntType()) {
          if ((rightType == ModuleLoader.GetTypeFactory().GetIntType()) || (rightType == ModuleLoader.GetTypeFactory().GetFloatType()) || (rightType == ModuleLoader.GetTypeFactory().GetComplexType())) {
            context.AddType(rightType, null, true);
            return true;
          }
        }
        else if (rightType == ModuleLoader.GetTypeFactory().GetIntType()) {
          if ((leftType == ModuleLoader.GetTypeFactory().GetFloatType()) || (leftType == ModuleLoader.GetTypeFactory().GetComplexType())) {
            context.AddType(leftType, null, true);
            return true;
          }
        }
        else if (leftType == ModuleLoader.GetTypeFactory().GetFloatType()) {
          if ((rightType == ModuleLoader.GetTypeFactory().GetFloatType()) || (rightType == ModuleLoader.GetTypeFactory().GetComplexType())) {
            context.AddType(rightType, null, true);
            return true;
          }
        }
        else if (rightType == ModuleLoader.GetTypeFactory().GetFloatType()) {
          if (leftType == ModuleLoader.GetTypeFactory().GetComplexType()) {
            context.AddType(leftType, null, true);
            return true;
          }
        }
        else if ((leftType == ModuleLoader.GetTypeFactory().GetComplexType()) && (rightType == ModuleLoader.GetTypeFactory().GetComplexType())) {
          context.AddType(ModuleLoader.GetTypeFactory().GetComplexType(), null, true);
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// The dotted name is imported straight into the scope, using the name's Original text and its
    /// Binding.
    /// </summary>
    private bool ContextualResolveBoundName(PythonScopeBuilder context, BoundName expression) {
      if ((expression != null) && (!String.IsNullOrEmpty(expression.Original)))
        return ModuleFinder.TryImportDottedName(context, Project, expression.Original, expression.Binding, true, false);
      return false;
    }

    /// <summary>
    /// Only the true branch is resolved, so a if c else b takes the type of a.
    /// </summary>
    private bool ContextualResolveConditionalExpression(PythonScopeBuilder context, ConditionalExpression expression) {
      if (expression != null) {
        Expression childExpression = expression.TrueExpression;
        if (childExpression != null)
          return ContextualResolveType(context, childExpression);
      }
      return false;
    }

    /// <summary>
    /// A dictionary display always gives a dict instance, whatever its contents.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    private bool ContextualResolveDictionaryExpression(PythonScopeBuilder context, DictionaryExpression expression) {
      if (expression == null)
        return false;

      context.AddType(ModuleLoader.GetTypeFactory().GetDictType(), null, true);

      return true;
    }

    /// <summary>
    /// Central dispatch for expression typing. Each handler adds its results to the scope and
    /// returns whether it resolved anything, and callers then read LastResult or GetResultSet. Node
    /// kinds not listed return false without adding anything.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private bool ContextualResolveType(PythonScopeBuilder context, Expression expression) {
      if (expression == null) return false;

      switch (expression.Id) {
        case (int)NodeId.AttributeReferenceExpression:
          return ContextualResolveAttributeReferenceExpression(context, expression as AttributeReferenceExpression);
        case (int)NodeId.BinaryOperatorExpression:
          return ContextualResolveBinaryOperatorExpression(context, expression as BinaryOperatorExpression);
        case (int)NodeId.BoundName:
          return ContextualResolveBoundName(context, expression as BoundName);
        case (int)NodeId.ConditionalExpression:
          return ContextualResolveConditionalExpression(context, expression as ConditionalExpression);
        case (int)NodeId.DictionaryExpression:
          return ContextualResolveDictionaryExpression(context, expression as DictionaryExpression);
        case (int)NodeId.InvocationExpression:
          return ContextualResolveInvocationExpression(context, expression as InvocationExpression);
        case (int)NodeId.LambdaExpression:
          return ContextualResolveLambdaExpression(context, expression as LambdaExpression);
        case (int)NodeId.ListExpression:
          return ContextualResolveListExpression(context, expression as ListExpression);
        case (int)NodeId.LiteralExpression:
          return ContextualResolveLiteralExpression(context, expression as LiteralExpression);
        case (int)NodeId.ParenthesizedExpression:
          return ContextualResolveParenthesizedExpression(context, expression as ParenthesizedExpression);
        case (int)NodeId.SetExpression:
          return ContextualResolveSetExpression(context, expression as SetExpression);
        case (int)NodeId.SimpleName:
          return ContextualResolveSimpleName(context, expression as SimpleName);
        case (int)NodeId.StarExpression:
          return ContextualResolveStarExpression(context, expression as StarExpression);
        case (int)NodeId.StringConversionExpression:
          return ContextualResolveStringConversionExpression(context, expression as StringConversionExpression);
        case (int)NodeId.SubscriptionExpression:
          return ContextualResolveSubscriptionExpression(context, expression as SubscriptionExpression);
        case (int)NodeId.TupleExpression:
          return ContextualResolveTupleExpression(context, expression as TupleExpression);
        case (int)NodeId.TypeAnnotationExpression:
          return ContextualResolveTypeAnnotationExpression(context, expression as TypeAnnotationExpression);
        case (int)NodeId.UnaryOperatorExpression:
          return ContextualResolveUnaryOperatorExpression(context, expression as UnaryOperatorExpression);
        case (int)NodeId.YieldExpression:
          return ContextualResolveYieldExpression(context, expression as YieldExpression);
      }
      return false;
    }

    /// <summary>
    /// Resolves the callee, then replaces it with the call's result. A function reference becomes a
    /// function invocation and a method reference becomes a method invocation, each typed by
    /// RefineFunctionInvocationType. A class, or a parameter that holds a class, becomes a
    /// constructor invocation returning that class. Any other first result clears the scope and
    /// gives false.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private bool ContextualResolveInvocationExpression(PythonScopeBuilder context, InvocationExpression expression) {
      bool result = false;

      // Check the target 
      if (ContextualResolveType(context, expression.TargetExpression)) {

        // Check the result
        IResolverResultSet resultSet = context.GetResultSet();
        if (resultSet != null) {
          IResolverResult targetResult = resultSet.Results.FirstOrDefault();
          if (targetResult != null) {

            switch (targetResult.Kind) {

              // Function, method (bases on flags)
              case ResolverResultKind.Function:
                
                // The callee result is already held in targetResult, so the scope is cleared
                // before the invocation result that replaces it is added.
                context.ClearResults();

                // Find the method to determine the return type
                IFunctionResolverResult functionResult = targetResult as IFunctionResolverResult;
                if ((functionResult != null) && (functionResult.Function != null)) {
                  // Results that are already invocations match neither reference kind. They leave
                  // the scope cleared and the method returns false.
                  switch (functionResult.ReferenceKind) {
                    case FunctionReferenceKind.FunctionReference:
                      ITypeDefinition functionInvocationResultType = RefineFunctionInvocationType(context, functionResult.Type ?? ModuleLoader.GetTypeFactory().GetUnknownType(), functionResult.Function, expression.Arguments);
                      if (functionInvocationResultType != null) {
                        context.AddFunction(functionResult.Function, null, FunctionReferenceKind.FunctionInvocation, functionInvocationResultType, expression.Arguments);
                        result = true;
                      }
                      break;
                    case FunctionReferenceKind.MethodReference:
                      ITypeDefinition methodInvocationResultType = RefineFunctionInvocationType(context, functionResult.Type ?? ModuleLoader.GetTypeFactory().GetUnknownType(), functionResult.Function, expression.Arguments);
                      if (methodInvocationResultType != null) {
                        context.AddFunction(functionResult.Function, null, FunctionReferenceKind.MethodInvocation, methodInvocationResultType, expression.Arguments);
                        result = true;
                      }
                      break;
                  }
                }
                break;

              // Type invocation as constructor
              case ResolverResultKind.Type:
              case ResolverResultKind.Parameter:
                
                context.ClearResults();

                // Select the target type
                ITypeDefinition targetType = null;
                switch (targetResult.Kind) {

                  // Type as simple name
                  case ResolverResultKind.Type:
                    ITypeResolverResult typeResult = targetResult as ITypeResolverResult;
                    targetType = typeResult?.Type;
                    break;

                  // Otherwise a parameter as instance
                  case ResolverResultKind.Parameter:
                    IParameterResolverResult parameterResult = targetResult as IParameterResolverResult;
                    // A parameter counts as a class only when TypeIsInstance is false, as for the
                    // first parameter of a classmethod set up in IsFunctionLocallyVisible.
                    targetType = (parameterResult != null) && !parameterResult.TypeIsInstance ? parameterResult.Type : null;
                    break;

                }

                if (targetType != null) {

                  // Every method of the target type with the name compared here is added as a
                  // method invocation returning an instance of that type, with the call's
                  // arguments.
                  var invocableMethods = targetType.Methods.Where(m => m.Name == CryptoHelper.DecodeResourceString(676));
                  if ((invocableMethods != null) && invocableMethods.Any()) {
                    foreach (var invocableMethod in invocableMethods) {
                      if (invocableMethod != null) {
                        context.AddFunction(invocableMethod, null, FunctionReferenceKind.MethodInvocation, targetType, expression.Arguments);
                        result = true;
                      }
                    }
                  }

                  // When the type declares no such method, a synthetic function with that name,
                  // the type as owner and one simple parameter is added instead, so the call still
                  // resolves to an instance.
                  if (!result) {
                    context.AddFunction(new ReflectionFunctionDefinition(CryptoHelper.DecodeResourceString(676), null, targetType, new IParameterDefinition[] { ParameterDefinition.SimpleParameter }), null, FunctionReferenceKind.MethodInvocation, targetType, expression.Arguments);
                    result = true;
                  }
                }
                break;

              default:
                context.ClearResults();
                break;
            }
          }
        }
      }

      return result;
    }
    
    /// <summary>
    /// A lambda takes the type of its body expression.
    /// </summary>
    private bool ContextualResolveLambdaExpression(PythonScopeBuilder context, LambdaExpression expression) {
      return (expression != null) && (expression.ChildExpression != null) && ContextualResolveType(context, expression.ChildExpression);
    }

    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    private bool ContextualResolveListExpression(PythonScopeBuilder context, ListExpression expression) {
      if (expression == null)
        return false;

      context.AddType(ModuleLoader.GetTypeFactory().GetListType(), null, true);

      return true;
    }

    /// <summary>
    /// Numeric, string and bytes literals map to the matching builtin instance type. Example: 0x1F
    /// is a HexadecimalInteger and gives int. Any other literal kind gives false and adds nothing.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    private bool ContextualResolveLiteralExpression(PythonScopeBuilder context, LiteralExpression expression) {
      bool result = false;

      if (expression != null) {
        result = true;
        switch (expression.Kind) {
          case LiteralExpressionKind.Real:
            context.AddType(ModuleLoader.GetTypeFactory().GetFloatType(), null, true);
            break;
          case LiteralExpressionKind.BinaryInteger:
          case LiteralExpressionKind.DecimalInteger:
          case LiteralExpressionKind.HexadecimalInteger:
          case LiteralExpressionKind.OctalInteger:
            context.AddType(ModuleLoader.GetTypeFactory().GetIntType(), null, true);
            break;
          case LiteralExpressionKind.Imaginary:
            context.AddType(ModuleLoader.GetTypeFactory().GetComplexType(), null, true);
            break;
          case LiteralExpressionKind.ConcatenatedString:
          case LiteralExpressionKind.DoubleQuoteLongString:
          case LiteralExpressionKind.DoubleQuoteString:
          case LiteralExpressionKind.SingleQuoteLongString:
          case LiteralExpressionKind.SingleQuoteString:
            context.AddType(ModuleLoader.GetTypeFactory().GetStrType(), null, true);
            break;
          case LiteralExpressionKind.Bytes:
            context.AddType(ModuleLoader.GetTypeFactory().GetBytesType(), null, true);
            break;
          default:
            result = false;
            break;
        }
      }

      return result;
    }

    /// <summary>
    /// Parentheses are transparent: the inner expression's result is used unchanged.
    /// </summary>
    private bool ContextualResolveParenthesizedExpression(PythonScopeBuilder context, ParenthesizedExpression expression) {
      if (expression != null) {
        Expression childExpression = expression.ChildExpression;
        if (childExpression != null) {
          return ContextualResolveType(context, childExpression);
        }
      }

      return false;
    }

    /// <summary>
    /// A set display always gives a set instance.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    private bool ContextualResolveSetExpression(PythonScopeBuilder context, SetExpression expression) {
      if (expression != null) {
        context.AddType(ModuleLoader.GetTypeFactory().GetSetType(), null, true);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Looks the name up with IsStatementLocallyVisible. Visibility is judged from context.Request,
    /// that is, from its expression's parent or its context node, and not from this name's own
    /// position in the tree.
    /// </summary>
    private bool ContextualResolveSimpleName(PythonScopeBuilder context, SimpleName expression) {
      if ((expression != null) && (!String.IsNullOrEmpty(expression.Text)) && IsStatementLocallyVisible(context, expression.Text))
        return true;

      return false;
    }

    /// <summary>
    /// A starred expression takes the result of the expression it stars.
    /// </summary>
    private bool ContextualResolveStarExpression(PythonScopeBuilder context, StarExpression expression) {
      if (expression != null) {
        Expression childExpression = expression.ChildExpression;
        if (childExpression != null)
          return ContextualResolveType(context, childExpression);
      }
      return false;
    }

    /// <summary>
    /// A string conversion always gives a str instance.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    private bool ContextualResolveStringConversionExpression(PythonScopeBuilder context, StringConversionExpression expression) {
      if (expression != null) {
        context.AddType(ModuleLoader.GetTypeFactory().GetStrType(), null, true);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Resolves the target, then turns the subscript into a call of an item-access method on the
    /// target's type. The method name depends on whether the target is an instance or a class. The
    /// first matching method replaces the target result and receives the index expression as its
    /// single argument. If no method matches, the target's results stay in the scope and the method
    /// returns false.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    private bool ContextualResolveSubscriptionExpression(PythonScopeBuilder context, SubscriptionExpression expression) {

      if (expression != null) {
        if ((expression.TargetExpression != null) && ContextualResolveType(context, expression.TargetExpression)) {

          // Add an item access call when we're able to resolve the target
          IResolverResultSet resultSet = context.GetResultSet();
          if (resultSet != null) {
            IResolverResult firstResult = resultSet.Results.FirstOrDefault();
            ITypeDefinition resolvedType = (firstResult != null) ? firstResult.Type : null;
            if (resolvedType != null) {
              string methodName = firstResult.TypeIsInstance ? CryptoHelper.DecodeResourceString(734) : CryptoHelper.DecodeResourceString(696);
              var itemAccessMethods = firstResult.Type.Methods.Where(m => m.Name == methodName);
              if ((itemAccessMethods != null) && itemAccessMethods.Any()) {
                foreach (var itemAccessMethod in itemAccessMethods) {
                  if (itemAccessMethod != null) {
                    context.ClearResults();
                    var argumentSet = new List<Argument>();
                    argumentSet.Add(new Argument { Expression = expression.IndexExpression });
                    context.AddFunction(itemAccessMethod, null, FunctionReferenceKind.MethodInvocation, firstResult.Type, argumentSet);
                    return true;
                  }
                }
              }
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// A tuple display always gives the type factory's Tuple type as an instance, whatever its
    /// items.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    private bool ContextualResolveTupleExpression(PythonScopeBuilder context, TupleExpression expression) {
      if (expression != null) {
        context.AddType(ModuleLoader.GetTypeFactory().Tuple, null, true);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Unary plus, minus, negation and ones complement take the operand's type. Any other unary
    /// operator gives false.
    /// </summary>
    private bool ContextualResolveUnaryOperatorExpression(PythonScopeBuilder context, UnaryOperatorExpression expression) {
      if (expression != null) {
        switch (expression.Operator) {
          case OperatorKind.Addition:
          case OperatorKind.Subtraction:
          case OperatorKind.Negation:
          case OperatorKind.OnesComplement:
            if (expression.ChildExpression != null)
              return ContextualResolveType(context, expression.ChildExpression);
            break;
        }
      }

      return false;
    }

    /// <summary>
    /// Only a plain yield of a value takes that value's type. The subiterator form, and a yield
    /// without a value, give false.
    /// </summary>
    private bool ContextualResolveYieldExpression(PythonScopeBuilder context, YieldExpression expression) {
      if (expression != null) {
        if ((!expression.UseSubiterator) && (expression.ChildExpression != null))
          return ContextualResolveType(context, expression.ChildExpression);
      }

      return false;
    }

    /// <summary>
    /// A restricted resolver for annotation expressions that handles only attribute references and
    /// simple names. Two names compared against resource strings map straight to the factory's None
    /// type after clearing the scope. Other expression kinds, such as subscripted annotations, give
    /// false.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private bool ContextualResolveIndependantExpression(PythonScopeBuilder context, Expression expression) {
      if (expression != null) {
        switch (expression.Id) {
          case (int)NodeId.AttributeReferenceExpression:
            return ContextualResolveAttributeReferenceExpression(context, expression as AttributeReferenceExpression);
          case (int)NodeId.SimpleName:
            SimpleName simpleName = expression as SimpleName;
            if (simpleName != null) {
              string simpleNameText = simpleName.Text;
              if ((simpleNameText == CryptoHelper.DecodeResourceString(760)) || (simpleNameText == CryptoHelper.DecodeResourceString(772))) {

                context.ClearResults();

                // Bind to null as a type
                context.AddType(ModuleLoader.GetTypeFactory().None, null, true);
                return true;
              }
              return ContextualResolveSimpleName(context, simpleName);
            }
            break;
        }
      }
      return false;
    }
    
    /// <summary>
    /// An annotation counts only when its expression resolves first to a Type result. The scope is
    /// then reset to that same type as an instance. Example: x: Foo, with Foo resolving to class
    /// Foo, gives an instance of Foo.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    private bool ContextualResolveTypeAnnotationExpression(PythonScopeBuilder context, TypeAnnotationExpression expression) {

      bool result = false;

      // Resolve child expression
      if (expression != null) {

        Expression childExpression = expression.ChildExpression;
        if ((childExpression != null) && ContextualResolveIndependantExpression(context, childExpression)) {

          // Get all results and pick the first
          IResolverResultSet resultSet = context.GetResultSet();
          if (resultSet != null) {

            IResolverResult firstResult = resultSet.Results.FirstOrDefault();
            if ((firstResult != null) && (firstResult.Kind == ResolverResultKind.Type) && (firstResult.Type != null)) {

              context.ClearResults();
              context.AddType(firstResult.Type, null, true);
              result = true;
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Adds the members of a module named text, or every member when text is null, tagged with
    /// alias. When filterByPublicNames is set, members are limited to the module's public names.
    /// Package submodules are added first, then types, functions and variables, then names
    /// re-exported through the module's own imports, which recurse one level deeper.
    /// context.TryResolveName can refuse the module path and key, and then nothing is added. Past
    /// that point ExitScope is always called with the same key and the result.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private bool ContextualResolveTextFromModuleDefinition(PythonScopeBuilder context, IPackageDefinition package, IModuleDefinition moduleDefinition, string text, string alias, bool filterByPublicNames, int recursionLevel) {
      if (moduleDefinition == null) throw new ArgumentNullException(CryptoHelper.DecodeResourceString(792));

      string modulePath = moduleDefinition.Path;
      // The key joins the module path, the text and the filter flag with a separator. Example:
      // module p, text x and a true filter give three parts in that order. The key is null when
      // text is empty.
      string resultCacheKey = !String.IsNullOrEmpty(text) ? modulePath + CryptoHelper.DecodeResourceString(814) + text + CryptoHelper.DecodeResourceString(814) + filterByPublicNames.ToString() : null;
      if (!context.TryResolveName(modulePath, resultCacheKey)) return false;

      bool result = false;

      // GetPublicNames can return null, for example when the module has no PublicNames. In that
      // case nothing is filtered even though filtering was asked for.
      IEnumerable<string> moduleScopePublicNames = filterByPublicNames ? GetPublicNames(context, moduleDefinition, null) : null;

      if (package != null)
        result |= ModuleFinder.ImportFromPackage(context, package, text, alias, moduleScopePublicNames, false, filterByPublicNames);

      if (moduleDefinition.Types != null) {
        foreach (ITypeDefinition typeDefinition in moduleDefinition.Types) {
          if (typeDefinition == null) continue;
          if ((text != null) && (typeDefinition.Name != text)) continue;
          if ((moduleScopePublicNames != null) && (!moduleScopePublicNames.Contains(typeDefinition.Name))) continue;
          context.AddType(typeDefinition, alias, false);
          result = true;

        }
      }

      if (moduleDefinition.Functions != null) {
        foreach (IFunctionDefinition functionDefinition in moduleDefinition.Functions) {
          if (functionDefinition == null) continue;
          if ((text != null) && (functionDefinition.Name != text)) continue;
          if ((moduleScopePublicNames != null) && (!moduleScopePublicNames.Contains(functionDefinition.Name))) continue;
          context.AddFunction(functionDefinition, alias, FunctionReferenceKind.FunctionReference, null, null);
          result = true;

        }
      }

      if (moduleDefinition.Variables != null) {
        foreach (IVariableDefinition variableDefinition in moduleDefinition.Variables) {
          if (variableDefinition == null) continue;
          if ((text != null) && (variableDefinition.Name != text)) continue;
          if ((moduleScopePublicNames != null) && (!moduleScopePublicNames.Contains(variableDefinition.Name))) continue;
          context.AddVariable(variableDefinition, alias, null);
          result = true;

        }
      }

      if (moduleDefinition.Imports != null) {
        foreach (IImportDefinition importDefinition in moduleDefinition.Imports) {
          if (importDefinition == null) continue;
          // The recursion level grows by one for each import hop, and ResolveImportDefinition
          // refuses levels above MaximumImportRecursionLevel.
          result |= ResolveImportDefinition(context, modulePath, importDefinition, text, alias, moduleScopePublicNames, recursionLevel + 1);
        }
      }

      context.ExitScope(text == null, resultCacheKey, result);
      return result;
    }

    /// <summary>
    /// Follows one import definition of a module in order to resolve names that the module
    /// re-exports. With the default limit of 10, the hops at levels 1 to 10 are followed, and the
    /// eleventh is refused. Imports that list names are handled in the first branch and plain
    /// imports in the else branch. Each source is resolved in a nested scope whose SourceModulePath
    /// is the importing module, so relative paths are taken from that module.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private bool ResolveImportDefinition(PythonScopeBuilder context, string resolvedModulePath, IImportDefinition importDefinition, string targetName, string alias, IEnumerable<string> publicNames, int recursionLevel) {

      bool result = false;
      if ((recursionLevel <= MaximumImportRecursionLevel) && (!String.IsNullOrEmpty(resolvedModulePath)) && (importDefinition != null) && (importDefinition.Source != null) && (!String.IsNullOrEmpty(importDefinition.Source.Text))) {
        if ((importDefinition.MergedNames != null) && (importDefinition.MergedNames.Count > 0)) {

          // One special name in the merged names means the import brings in all of the source's
          // public names. It is checked by comparison with a resource string.
          bool isIncludingAllPublicNames = importDefinition.MergedNames.Any(n => (n != null) && (n.Text == CryptoHelper.DecodeResourceString(1406)));
          // The import is followed when collecting, when it brings in everything, or when one of
          // its names, by alias or else by text, equals targetName.
          bool observesTargetName = (targetName == null) || isIncludingAllPublicNames;
          if (!observesTargetName) {
            foreach (IAliasedText aliasedName in importDefinition.MergedNames) {
              if ((aliasedName != null) && ((aliasedName.Alias ?? aliasedName.Text) == targetName)) {
                observesTargetName = true;
                break;
              }
            }
          }

          if (observesTargetName) {
            // Get the source package/module definition
            PythonScopeBuilder tempContext = context.CreateNestedScope();
            tempContext.SourceModulePath = resolvedModulePath;
            if (ModuleFinder.TryImportDottedName(tempContext, Project, importDefinition.Source.Text, importDefinition.Source.Alias, true, isIncludingAllPublicNames)) {
              IResolverResult result2 = tempContext.LastResult;
              if (result2 != null) {

                Dictionary<string, string> newPublicNames = null;
                if (!isIncludingAllPublicNames) {
                  IEnumerable<IAliasedText> subset = importDefinition.MergedNames;
                  // With a caller filter, only names visible to the caller survive, compared by
                  // alias or else by text. Names sharing the same Text keep their first entry.
                  // Example: merged names a as x and b, with caller names {x}, give {a: x}.
                  if (publicNames != null) subset = subset.Where(x => publicNames.Contains(x.Alias ?? x.Text));

                  newPublicNames = new Dictionary<string, string>(subset.GroupBy(x => new { x.Text }).Select(g => g.First()).ToDictionary(x => x.Text, y => y.Alias));
                }
                else if (publicNames != null) {
                  // When the import brings in everything and the caller filters, each caller name
                  // maps to itself with no alias.
                  newPublicNames = new Dictionary<string, string>(publicNames.ToDictionary(x => x, y => (string)null));
                }

                // Resolve the imported package/module
                context.SetScopeNames(newPublicNames);

                switch (result2.Kind) {
                  case ResolverResultKind.Package:
                    IPackageResolverResult package = result2 as IPackageResolverResult;
                    if (package != null) {
                      IPackageDefinition packageDefinition = GetPackageDefinition(context, package.Package);
                      if (packageDefinition != null) {
                        result |= BindAndResolveTextFromPackage(context, packageDefinition, targetName, alias, isIncludingAllPublicNames, recursionLevel);
                      }
                    }
                    break;
                  case ResolverResultKind.Module:
                    IModuleResolverResult module = result2 as IModuleResolverResult;
                    if (module != null) {
                      IModuleDefinition moduleDefinition = GetModuleDefinition(context, module.Module);
                      if (moduleDefinition != null) {
                        result |= ContextualResolveTextFromModuleDefinition(context, null, moduleDefinition, targetName, alias, isIncludingAllPublicNames, recursionLevel);
                      }
                    }
                    break;
                }

                context.ClearCurrentScopeNames();
              }
            }
          }
        }
        else {

          // For a plain import the visible name is the alias when present, otherwise the dotted
          // source text. The lookup is skipped when that name differs from targetName.
          string exportedFriendlyName = (importDefinition.Source.Alias ?? importDefinition.Source.Text);
          if ((targetName == null) || (exportedFriendlyName == targetName)) {
            PythonScopeBuilder tempContext = context.CreateNestedScope();
            tempContext.SourceModulePath = resolvedModulePath;
            if (ModuleFinder.TryImportDottedName(tempContext, Project, importDefinition.Source.Text, importDefinition.Source.Alias, true, false)) {

              IResolverResult result2 = tempContext.LastResult;
              if (result2 != null) {

                switch (result2.Kind) {
                  case ResolverResultKind.Module:
                    IModuleResolverResult module = result2 as IModuleResolverResult;
                    if (module != null) {
                      // The module result is rebuilt with the caller's alias or the import's alias
                      // and marked as outside an import statement, so later member access on it
                      // resolves through ResolveNamedTextFromReflectionDefinition.
                      module = new ModuleResult(module.Module, alias ?? importDefinition.Source.Alias, false, false);

                      if ((targetName == null) || (module.Name == targetName)) {
                        if ((publicNames == null || (publicNames != null && publicNames.Contains(module.Name)))) {
                          context.AddResult(module);
                          result = true;
                        }
                      }

                      // A module imported under a different name is added a second time under its
                      // own name. This happens only when the importing path ends with a suffix
                      // compared case-insensitively, when no public-name filter is active, and
                      // when the own name matches targetName or targetName is null.
                      if ((module.Name != module.Module.Name) && (resolvedModulePath.EndsWith(CryptoHelper.DecodeResourceString(290), StringComparison.OrdinalIgnoreCase)) && (targetName == null || module.Module.Name == targetName) && publicNames == null) {
                        module = new ModuleResult(module.Module, null, false, false);

                        context.AddResult(module);
                        result = true;
                      }

                    }
                    break;
                  case ResolverResultKind.Package:
                    IPackageResolverResult package = result2 as IPackageResolverResult;
                    if (package != null) {
                      package = new PackageResult(package.Package, alias ?? importDefinition.Source.Alias, false, false);

                      if ((targetName == null) || (package.Name == targetName)) {
                        if ((publicNames == null || (publicNames != null && publicNames.Contains(package.Name)))) {
                          context.AddResult(package);
                          result = true;
                        }
                      }

                    }
                    break;
                }

              }
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// A package's members live in one module of the package, looked up by a name from a resource
    /// string. Without that module the package gives nothing. The package itself is passed on so
    /// its submodules are added as well.
    /// </summary>
    private bool BindAndResolveTextFromPackage(PythonScopeBuilder context, IPackageDefinition package, string text, string alias, bool filterByPublicNames, int recursionLevel) {
      if (package == null) return false;
      IModuleDefinition initModule = package.Modules[CryptoHelper.DecodeResourceString(676)];
      if (initModule == null) return false;
      return ContextualResolveTextFromModuleDefinition(context, package, initModule, text, alias, filterByPublicNames, recursionLevel);
    }

    /// <summary>
    /// Prepares results for the ContainingInvocation context kind. A function or method reference
    /// is turned into an invocation with no arguments. Fields, parameters, variables, existing
    /// invocations and instance types are kept as they are. A class type is replaced by its
    /// instance type. Any other kind, or a function result without a function, clears the scope.
    /// </summary>
    private static bool ResolveContainingInvocation(PythonScopeBuilder context) {

      bool result = false;
      IResolverResultSet resultSet = context.GetResultSet();
      if (resultSet == null) return result;

      IResolverResult firstResult = resultSet.Results.FirstOrDefault();
      if (firstResult == null) return result;

      switch (firstResult.Kind) {
        case ResolverResultKind.Field:
        case ResolverResultKind.Parameter:
        case ResolverResultKind.Variable:
          result = true;
          break;
        case ResolverResultKind.Function:
          IFunctionResolverResult functionResult = firstResult as IFunctionResolverResult;
          if ((functionResult == null) || (functionResult.Function == null)) {
            context.ClearResults();
            break;
          }
          switch (functionResult.ReferenceKind) {
            case FunctionReferenceKind.FunctionReference:
              context.ClearResults();
              context.AddFunction(functionResult.Function, null, FunctionReferenceKind.FunctionInvocation, functionResult.Type, null);
              result = true;
              break;
            case FunctionReferenceKind.MethodReference:
              context.ClearResults();
              context.AddFunction(functionResult.Function, null, FunctionReferenceKind.MethodInvocation, functionResult.Type, null);
              result = true;
              break;
            default:
              result = true;
              break;
          }
          break;
        case ResolverResultKind.Type:
          ITypeResolverResult typeResult = firstResult as ITypeResolverResult;
          if ((typeResult == null) || (typeResult.Type == null)) break;
          if (typeResult.TypeIsInstance) {
            result = true;
          }
          else {
            context.ClearResults();
            context.AddType(typeResult.Type, null, true);
          }
          break;
        default:
          context.ClearResults();
          break;
      }

      return result;
    }

    /// <summary>
    /// Asks the host callback for a type when no concrete type is available, and returns null when
    /// no callback is set. A returned reference that is already a definition is used directly. A
    /// reference without a declaring module is looked up by name among the builtin factory types.
    /// Otherwise it is looked up in its declaring module's Types.
    /// </summary>
    private ITypeDefinition ResolveUnknownReturnType(PythonScopeBuilder context, IReflectionDefinition definition) {
      
      if (UnknownReturnTypeReferenceCallback == null) return null;

      // Allow for dynamic external type lookup property when concrete types are unavailable
      ITypeReference returnType = UnknownReturnTypeReferenceCallback.Invoke(definition);

      ITypeDefinition result = returnType as ITypeDefinition;
      if ((result != null) || (returnType == null)) return result;

      if (returnType.DeclaringModule == null)
        return ModuleLoader.GetTypeFactory().GetTypes()[returnType.Name];

      IModuleDefinition dynamicTypeModule = GetModuleDefinition(context, returnType.DeclaringModule);
      if (dynamicTypeModule != null) {

        // Resolve the new type
        result = dynamicTypeModule.Types[returnType.Name];
      }

      return result;
    }

    /// <summary>
    /// For the request's own module, the root of the request expression's tree is reused, so the
    /// text currently being edited is used rather than the file on disk. If the request has no
    /// expression, this gives null. Any other module is parsed from its file.
    /// </summary>
    private CompilationUnit GetModuleCompilationUnit(PythonScopeBuilder context, string modulePath) {
      if (!String.IsNullOrEmpty(modulePath) && (modulePath == context.Request?.SourceModulePath)) {
        Expression requestExpression = (context.Request as ResolverRequest)?.Expression;
        return ((requestExpression != null) ? requestExpression.Root : null) as CompilationUnit;
      }

      return FileBasedPackageRepository.ParseFileAst(Project, modulePath);
    }

    /// <summary>
    /// Lists the type, then its base types depth-first, and appends the object type unless the
    /// hierarchy already includes it. Example: class B(A) gives [B, A, object].
    /// ResolveNamedTextFromReflectionDefinition adds members in this order, so a subclass's members
    /// are listed before those of its bases.
    /// </summary>
    private IEnumerable<ITypeDefinition> ResolveDeclaredBaseTypes(PythonScopeBuilder context, ITypeDefinition type) {
      var result = new List<ITypeDefinition>();

      // Walk the hierarchy
      CollectBaseTypes(context, result, type);

      // Also include the root object type
      if (!result.Contains(ModuleLoader.GetTypeFactory().GetObjectType()))
        result.Add(ModuleLoader.GetTypeFactory().GetObjectType());

      return result;
    }

    /// <summary>
    /// The Contains check stops at types already collected, which ends cycles and drops repeated
    /// bases in diamond hierarchies. A base reference that is not a definition is looked up by name
    /// in its declaring module. A base that cannot be found is skipped.
    /// </summary>
    private void CollectBaseTypes(PythonScopeBuilder context, List<ITypeDefinition> types, ITypeDefinition type) {
      if ((type == null) || types.Contains(type)) return;

      types.Add(type);

      if ((type.BaseTypes != null) && (type.BaseTypes.Count > 0)) {
        foreach (ITypeReference baseTypeReference in type.BaseTypes) {
          ITypeDefinition baseType = baseTypeReference as ITypeDefinition;
          if ((baseType == null) && (baseTypeReference != null) && (baseTypeReference.DeclaringModule != null) && !String.IsNullOrEmpty(baseTypeReference.Name)) {
            IModuleDefinition baseTypeModule = GetModuleDefinition(context, baseTypeReference.DeclaringModule);
            if (baseTypeModule != null)
              baseType = baseTypeModule.Types[baseTypeReference.Name];
          }
          if (baseType != null)
            CollectBaseTypes(context, types, baseType);
        }
      }
    }

    /// <summary>
    /// Returns the public names of a module. When the module has external public name references
    /// and a package path, each reference is imported from the module's own path. The public names
    /// of the referenced module or package are gathered recursively and joined with the module's
    /// own PublicNames. A module already in alreadyProcessed gives null, which ends import cycles.
    /// A module's path is recorded there only after one of its references resolves.
    /// </summary>
    private IEnumerable<string> GetPublicNames(PythonScopeBuilder context, IModuleDefinition parentModule, HashSet<string> alreadyProcessed) {
      // Queries a module and builds a cumulative list of the names it exposes publicly

      // Handle circular import loop
      if (alreadyProcessed != null && alreadyProcessed.Contains(parentModule.Path)) return null;

      if (parentModule.ExternalPublicNameReferences != null && !string.IsNullOrEmpty(parentModule.PackagePath) && parentModule.ExternalPublicNameReferences.Any()) {
        var result = new HashSet<string>();
        var tempContext = context.CreateNestedScope();
        tempContext.SourceModulePath = parentModule.Path;
        foreach (string externalPublicNameReference in parentModule.ExternalPublicNameReferences) {
          
          if (ModuleFinder.TryImportDottedName(tempContext, Project, externalPublicNameReference, null, true, true)) {
            var publicName = tempContext.LastResult;
            if (publicName != null) {
              IModuleDefinition publicModule = null;
              switch (publicName.Kind) {
                case ResolverResultKind.Package:
                  IPackageResolverResult package = publicName as IPackageResolverResult;
                  if (package != null) {
                    IPackageDefinition packageDefinition = GetPackageDefinition(tempContext, package.Package);
                    if (packageDefinition != null) {
                      // For a package, the public names are read from the package's designated
                      // module, the same one BindAndResolveTextFromPackage uses.
                      publicModule = packageDefinition.Modules[CryptoHelper.DecodeResourceString(676)];
                    }
                  }
                  break;
                case ResolverResultKind.Module:
                  IModuleResolverResult module = publicName as IModuleResolverResult;
                  if (module != null) {
                    publicModule = GetModuleDefinition(tempContext, module.Module);
                  }
                  break;
              }

              if (publicModule != null) {
                // Track the modules being processed
                if (alreadyProcessed == null) alreadyProcessed = new HashSet<string>();
                alreadyProcessed.Add(parentModule.Path);

                // Recursive step
                IEnumerable<string> nestedPublicNames = GetPublicNames(tempContext, publicModule, alreadyProcessed);
                if (nestedPublicNames != null) {
                  foreach (var nestedPublicName in nestedPublicNames) result.Add(nestedPublicName);
                }
              }
              // The nested scope is cleared after each reference, so the next reference's
              // LastResult cannot be a stale one.
              tempContext.ClearResults();

            }
          }
        }
        if (parentModule.PublicNames != null) {
          foreach (var publicName in parentModule.PublicNames) result.Add(publicName);
        }
        return result;
      }
      else {

        return parentModule.PublicNames;

      }

    }

    /// <summary>
    /// Replaces the Unknown type with a better guess and returns every other type unchanged. It
    /// also returns the input unchanged when the scope is disabled. The definition's
    /// type-expression range is located in its declaring module's tree, or in the request's module
    /// when no declaring path is known. That expression is resolved with a fresh Resolve call. If
    /// that fails, it falls back to the host callback, then to object. A result of the None type
    /// becomes null, so callers add nothing.
    /// </summary>
    private ITypeDefinition RefineFunctionInvocationType(PythonScopeBuilder context, ITypeDefinition nominalDefinition, IReflectionDefinition definition, IList<Argument> invocationCallback) {
      if ((nominalDefinition != ModuleLoader.GetTypeFactory().GetUnknownType()) || (!context.IsEnabled))
        return nominalDefinition;

      string uri = null;
      TextRange unknownReturnTypeExpressionRange = TextRange.Deleted;

      IFunctionDefinition functionDefinition = definition as IFunctionDefinition;
      if (functionDefinition != null) {
        uri = (functionDefinition.DeclaringModule != null) ? functionDefinition.DeclaringModule.Path : null;
        unknownReturnTypeExpressionRange = functionDefinition.ReturnTypeExpressionTextRange;
      }
      else {
        IFieldDefinition fieldDefinition = definition as IFieldDefinition;
        if (fieldDefinition != null) {
          uri = (fieldDefinition.DeclaringModule != null) ? fieldDefinition.DeclaringModule.Path : null;
          unknownReturnTypeExpressionRange = fieldDefinition.TypeExpressionTextRange;
        }
        else {
          IVariableDefinition variableDefinition = definition as IVariableDefinition;
          if (variableDefinition != null) {
            uri = (variableDefinition.DeclaringModule != null) ? variableDefinition.DeclaringModule.Path : null;
            unknownReturnTypeExpressionRange = variableDefinition.TypeExpressionTextRange;
          }
        }
      }
      if (String.IsNullOrEmpty(uri))
        uri = context.SourceModulePath;

      if ((!String.IsNullOrEmpty(uri)) && (!unknownReturnTypeExpressionRange.IsDeleted)) {
        // The range's first offset locates the innermost expression node that starts there. The
        // range is left as TextRange.Deleted when the definition kind carries no range, and then
        // this step is skipped.
        Expression nodeAtOffset = GetModuleCompilationUnit(context, uri)?.FindDescendantNode(unknownReturnTypeExpressionRange.FirstOffset) as Expression;
        if (nodeAtOffset != null) {

          // Get the eldest parent
          while ((nodeAtOffset != null) && (nodeAtOffset.Parent?.StartOffset == nodeAtOffset.StartOffset))
            nodeAtOffset = nodeAtOffset.Parent as Expression;

          if (nodeAtOffset != null) {
            // The new request is resolved through the public Resolve, with its own scope rooted at
            // the found expression. The lock is already held, and Resolve re-enters it.
            ResolverRequest typeRequest = new ResolverRequest(nodeAtOffset) { SourceModulePath = uri };
            IResolverResultSet resultSet = Resolve(typeRequest);
            if (resultSet.Results.Count > 0) {
              ITypeDefinition type = resultSet.Results[0].Type;
              if (type != null) {
                return (type != ModuleLoader.GetTypeFactory().None) ? type : null;
              }
            }
          }
        }
      }

      // Resolve from the return type
      nominalDefinition = ResolveUnknownReturnType(context, definition);
      if (nominalDefinition != null)
        return nominalDefinition;

      return ModuleLoader.GetTypeFactory().GetObjectType();
    }

    /// <summary>
    /// Asks the host callback what iterating over an expression yields. Without a callback, or when
    /// the iterable's type is unknown, it returns null, so the loop variable stays untyped. A
    /// synthetic function owned by the iterable's type and named from a resource string stands for
    /// the iteration call, and the callback is asked for that function's return type.
    /// </summary>
    private ITypeDefinition ResolveIteratorElementType(PythonScopeBuilder context, Expression iteratorExpression) {
      if ((iteratorExpression == null) || (UnknownReturnTypeReferenceCallback == null)) return null;

      ITypeDefinition iteratorType = GetExpressionType(context, iteratorExpression, true);
      if ((iteratorType == null) || (iteratorType == ModuleLoader.GetTypeFactory().GetUnknownType())) return null;

      ReflectedFunctionDefinition iteratorFunction = new ReflectedFunctionDefinition() {
        ModuleReference = iteratorType.DeclaringModule,
        OwnerType = iteratorType,
        NameValue = CryptoHelper.DecodeResourceString(820)
      };
      return ResolveUnknownReturnType(context, iteratorFunction);
    }

    /// <summary>
    /// Finds the definition behind a module reference, and only when the scope is enabled. Builtins
    /// come from ModuleLoader. An active project module with the reference's path comes next. Then
    /// the package repository is searched by package path and module name. Otherwise the result is
    /// null.
    /// </summary>
    private IModuleDefinition GetModuleDefinition(PythonScopeBuilder context, IModuleReference moduleReference) {
      if ((context.IsEnabled) && (moduleReference != null)) {

        // Check the global module cache
        if (moduleReference.IsBuiltin)
          return ModuleLoader.ResolveModule(this, moduleReference);

        // Check the current module context
        if ((!String.IsNullOrEmpty(moduleReference.Path)) && (Project.ActiveModules != null)) {
          IModuleDefinition contextualModule = ((IKeyedObservableCollection<IModuleDefinition>)Project.ActiveModules)[moduleReference.Path];
          if (contextualModule != null)
            return contextualModule;
        }

        // Fall back to the package repository
        if (AmbientPackageRepositoryProvider.Repository != null) {
          if ((!String.IsNullOrEmpty(moduleReference.PackagePath)) && (!String.IsNullOrEmpty(moduleReference.Name))) {
            IPackageDefinition package = GetPackageDefinition(context, moduleReference.PackagePath);
            if (package != null)
              return package.Modules.FirstOrDefault(m => ((IReflectionDefinition)m).Name == moduleReference.Name);
          }
        }

      }

      return null;
    }

    /// <summary>
    /// A reference that is already a package definition is returned as is. Otherwise the package is
    /// looked up by its path.
    /// </summary>
    private IPackageDefinition GetPackageDefinition(PythonScopeBuilder context, IPackageReference packageReference) {
      if (packageReference == null) return null;

      IPackageDefinition result = (packageReference as IPackageDefinition);
      if (result == null) {
        result = GetPackageDefinition(context, packageReference.Path);
      }

      return result;
    }
    
    private IPackageDefinition GetPackageDefinition(PythonScopeBuilder context, string packagePath) {
      if (!String.IsNullOrEmpty(packagePath)) {
        
        // The cache key is the upper-invariant path, so paths that differ only in letter case
        // share one entry.
        string cacheKey = packagePath.ToUpperInvariant();

        // A null answer from the repository is cached as well, so a missing package is not
        // searched for again within the same scope. When no repository is set, nothing is cached.
        if (!context.Packages.TryGetValue(cacheKey, out IPackageDefinition result)) {

          // Always add it to avoid searching for it repeatedly on every pass
          if (AmbientPackageRepositoryProvider.Repository == null) return null;
          result = AmbientPackageRepositoryProvider.Repository.GetPackageDefinition(packagePath);
          context.Packages[cacheKey] = result;
        }

        return result;
      }

      return null;
    }
    
    /// <summary>
    /// Gets the type of an expression, caching the result in the scope.
    /// </summary>
    /// <param name="context">The scope.</param>
    /// <param name="expression">The expression to examine.</param>
    /// <param name="isInstance">Whether the resolved result must be an instance of the type.</param>
    /// <returns>The resolved type, if any.</returns>
    internal ITypeDefinition GetExpressionType(PythonScopeBuilder context, Expression expression, bool isInstance = true) {
      // The null entry written below marks the expression as in progress. A lookup of the same
      // expression reached again while it is being resolved gets that null back instead of
      // recursing without end. A failed resolution leaves the null cached, so it is not retried in
      // this scope.
      if (expression != null) {
        if (context.ExpressionTypes.TryGetValue(expression, out ITypeDefinition resolvedType)) return resolvedType;

        context.ExpressionTypes[expression] = null;

        // Create a nested scope for the resolution
        PythonScopeBuilder clonedContext = context.CreateNestedScope();

        // The result must match isInstance. Example: a name that resolves to the class int gives
        // null when an instance is requested. A successful result without a type is cached as the
        // Unknown type.
        if ((ContextualResolveType(clonedContext, expression)) && (clonedContext.LastResult != null) && (clonedContext.LastResult.TypeIsInstance == isInstance)) {
          resolvedType = clonedContext.LastResult.Type ?? ModuleLoader.GetTypeFactory().GetUnknownType();
          context.ExpressionTypes[expression] = resolvedType;
          return resolvedType;
        }
      }

      return null;
    }

    // Resolve the assignment statement into the resolver
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private void ResolveAssignmentExpression(PythonScopeBuilder context, Expression leftExpression, Expression rightExpression) {

      // Acts only on a last result whose type is still null, replacing it with a typed copy. A
      // tuple target gets the object type, because items are not matched to positions. Other
      // targets get the right-hand side's instance type. If no type is found, the result is left
      // as it was.
      if (context.LastResult != null) {

        Func<ITypeDefinition> resolveTypeFromAST = () => {
          if ((leftExpression != null) && (leftExpression.Id == (int)NodeId.TupleExpression)) return ModuleLoader.GetTypeFactory().GetObjectType();
          return GetExpressionType(context, rightExpression, true);
        };

        switch (context.LastResult.Kind) {

          // Field
          case ResolverResultKind.Field:
            IFieldResolverResult fieldResolverResult = context.LastResult as IFieldResolverResult;
            if (fieldResolverResult != null && fieldResolverResult.Type == null) {
              ITypeDefinition fieldDefinition = resolveTypeFromAST();
              if (fieldDefinition != null) {
                context.ClearResults();
                context.AddField(fieldResolverResult.Field, null, fieldDefinition);
              }
            }
            break;

          // Function
          case ResolverResultKind.Function:
            IFunctionResolverResult functionResolverResult = context.LastResult as IFunctionResolverResult;
            if (functionResolverResult != null && functionResolverResult.Type == null) {
              ITypeDefinition functionDefinition = resolveTypeFromAST();
              if (functionDefinition != null) {
                context.ClearResults();
                context.AddFunction(functionResolverResult.Function, null, functionResolverResult.ReferenceKind, functionDefinition, null);
              }
            }
            break;

          // Parameter
          case ResolverResultKind.Parameter:
            IParameterResolverResult parameterResolverResult = context.LastResult as IParameterResolverResult;
            if (parameterResolverResult != null && parameterResolverResult.Type == null) {
              ITypeDefinition parameterDefinition = resolveTypeFromAST();
              if (parameterDefinition != null) {
                context.ClearResults();
                context.AddParameter(parameterResolverResult.Parameter, null, parameterDefinition, true);
              }
            }
            break;

          // Variable
          case ResolverResultKind.Variable:
            IVariableResolverResult variableResolverResult = context.LastResult as IVariableResolverResult;
            if (variableResolverResult != null && variableResolverResult.Type == null) {

              PythonVariableDefinition variableDefinition = variableResolverResult.Variable as PythonVariableDefinition;
              if (variableDefinition != null) {
                TextRange currentTypeTextRange = variableDefinition.TypeExpressionTextRange;
                // A Python variable without a type range records the range of the right-hand side.
                // RefineFunctionInvocationType can later resolve that text when the variable's
                // type is unknown.
                if (currentTypeTextRange.IsDeleted && (rightExpression != null) && (rightExpression.StartOffset != null) && (rightExpression.EndOffset != null))
                  variableDefinition.typeExpressionRange = new TextRange(rightExpression.StartOffset.Value, rightExpression.EndOffset.Value);

              }

              ITypeDefinition variableType = resolveTypeFromAST();
              if (variableType != null) {
                context.ClearResults();
                context.AddVariable(variableResolverResult.Variable, null, variableType);
              }
            }
            break;
        }

      }
    }
    
    /// <summary>
    /// Replaces the scope's last result with what it denotes, then with that thing's members named
    /// text, or every member when text is null. Fields, parameters and variables add their type,
    /// refined when unknown, then recurse. Functions add their return type, or the declaring type
    /// for a function named by a resource string, then recurse. Every recursive call first adds a
    /// Type result, and the Type case does not recurse, so the recursion stops after one level.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private bool ResolveNamedTextFromReflectionDefinition(PythonScopeBuilder context, string text, int recursionLevel = 0) {
      bool result = false;
      IResolverResult currentResult = context.LastResult;
      if (currentResult != null) {
        context.ClearResults();
        switch (currentResult.Kind) {

          // Field
          case ResolverResultKind.Field:
            IFieldResolverResult fieldResult = currentResult as IFieldResolverResult;
            if (fieldResult == null) break;
            // The field's type keeps the field's TypeIsInstance flag, so the Type case then lists
            // instance or class members to match.
            ITypeDefinition fieldDefinition = RefineFunctionInvocationType(context, fieldResult.Type ?? ModuleLoader.GetTypeFactory().GetUnknownType(), fieldResult.Field, null);
            if (fieldDefinition == null) break;
            context.AddType(fieldDefinition, null, fieldResult.TypeIsInstance);
            result |= ResolveNamedTextFromReflectionDefinition(context, text, 0);
            break;

          // Function
          case ResolverResultKind.Function:
            IFunctionResolverResult functionResult = currentResult as IFunctionResolverResult;
            if ((functionResult == null) || (functionResult.Function == null)) break;

            // Resolve to the declaring type
            if ((functionResult.Name == CryptoHelper.DecodeResourceString(676)) && (functionResult.Function.DeclaringType != null)) {
              context.AddType(functionResult.Function.DeclaringType, null, true);
              result |= ResolveNamedTextFromReflectionDefinition(context, text, recursionLevel + 1);
              break;
            }

            // We're past the first iteration, and we are looking for something specific
            if ((recursionLevel != 0) && (text != null) && (functionResult.Function.Name != text)) break;

            // ...or constrain based on explicity defined type
            ITypeDefinition returnTypeDefinition = RefineFunctionInvocationType(context, functionResult.Function.ReturnType ?? ModuleLoader.GetTypeFactory().GetUnknownType(), functionResult.Function, (functionResult as FunctionResult)?.InvocationArguments);
            if (returnTypeDefinition == null) break;
            context.AddType(returnTypeDefinition, null, true);
            result |= ResolveNamedTextFromReflectionDefinition(context, text, recursionLevel + 1);
            break;

          // Module
          case ResolverResultKind.Module:
            IModuleResolverResult moduleResult = currentResult as IModuleResolverResult;
            // Inside an import statement, a module gives no members here.
            if ((moduleResult == null) || (moduleResult.Module == null) || (moduleResult.IsWithinImportStatement)) break;
            IModuleDefinition moduleDefinition = GetModuleDefinition(context, moduleResult.Module);
            if (moduleDefinition == null) break;
            result |= ContextualResolveTextFromModuleDefinition(context, null, moduleDefinition, text, null, moduleResult.FilterByPublicNames, 0);
            break;

          // Package
          case ResolverResultKind.Package:
            IPackageResolverResult packageResult = currentResult as IPackageResolverResult;
            if ((packageResult == null) || (packageResult.Package == null)) break;
            // Package submodules are always added. The members of the package module are added
            // only outside an import statement.
            result |= ModuleFinder.ImportFromPackage(context, packageResult.Package, text, null, null, packageResult.IsWithinImportStatement, packageResult.FilterByPublicNames);
            if (packageResult.IsWithinImportStatement) break;
            var packageDefinition = GetPackageDefinition(context, packageResult.Package);
            result |= BindAndResolveTextFromPackage(context, packageDefinition, text, null, packageResult.FilterByPublicNames, 0);
            break;

          // Parameter
          case ResolverResultKind.Parameter:
            IParameterResolverResult parameterResult = currentResult as IParameterResolverResult;
            if (parameterResult == null) break;
            ITypeDefinition parameterDefinition = RefineFunctionInvocationType(context, parameterResult.Type ?? ModuleLoader.GetTypeFactory().GetUnknownType(), parameterResult.Parameter, null);
            if (parameterDefinition == null) break;
            context.AddType(parameterDefinition, null, parameterResult.TypeIsInstance);
            result |= ResolveNamedTextFromReflectionDefinition(context, text, 0);
            break;

          // Type
          case ResolverResultKind.Type:
            ITypeResolverResult typeResult = currentResult as ITypeResolverResult;
            if ((typeResult == null) || (typeResult.Type == null)) break;

            // Walk the type and its base types
            foreach (ITypeDefinition type in ResolveDeclaredBaseTypes(context, typeResult.Type)) {

              // Add the fields
              foreach (IFieldDefinition field in type.Fields) {
                if (field == null) continue;
                if ((text != null) && (field.Name != text)) continue;
                // On a class, only static fields are listed, while on an instance all fields are.
                // Example: C.x lists x only if it is static, and c.x lists it in either case.
                if (!typeResult.TypeIsInstance && !field.IsStatic) continue;
                context.AddField(field, null, null);
                result = true;
              }

              // Add the methods
              foreach (IFunctionDefinition method in type.Methods) {
                if (method == null) continue;
                if ((text != null) && (method.Name != text)) continue;
                // Example: c.m on an instance gives a MethodReference, C.m on the class gives a
                // FunctionReference unless m is a classmethod, and a static method always gives a
                // FunctionReference. ContextualResolveInvocationExpression chooses between
                // function and method invocation by this kind.
                context.AddFunction(method, null, (typeResult.TypeIsInstance || method.IsClassMethod) && !method.IsStaticMethod ? FunctionReferenceKind.MethodReference : FunctionReferenceKind.FunctionReference, null, null);
                result = true;
              }

              // Add the nested types
              foreach (ITypeDefinition nestedType in type.NestedTypes) {
                if (nestedType == null) continue;
                if ((text != null) && (nestedType.Name != text)) continue;
                context.AddType(nestedType, null, false);
                result = true;
              }
            }

            break;

          // Variable
          case ResolverResultKind.Variable:
            IVariableResolverResult variableResult = currentResult as IVariableResolverResult;
            if (variableResult != null) {
              ITypeDefinition variableDefinitionType = RefineFunctionInvocationType(context, variableResult.Type ?? ModuleLoader.GetTypeFactory().GetUnknownType(), variableResult.Variable, null);
              if (variableDefinitionType != null) {
                context.AddType(variableDefinitionType, null, variableResult.TypeIsInstance);
                result |= ResolveNamedTextFromReflectionDefinition(context, text, 0);
              }
            }

            break;
        }
      }

      return result;
    }

    /// <summary>
    /// Loads a module from its tree with PythonModuleLoader, then resolves the expressions the
    /// loader set aside. Class base expressions become base type references. Annotation expressions
    /// become the types of functions, parameters, fields and variables. One request and one scope
    /// are created for the first expression and reused afterwards, with request.Expression swapped
    /// for each expression. All expressions therefore share the scope's expression-type cache. The
    /// result is null when the loader returns nothing or no module.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public IModuleDefinition LoadAndResolveModule(string modulePath, CompilationUnit compilationUnit, bool isEnabled) {
      PythonModuleLoader loader = new PythonModuleLoader();
      Tuple<IModuleDefinition, IDictionary<TypeDefinition, IList<Expression>>, IDictionary<IReflectionDefinition, Expression>> loadResult = loader.Load(modulePath, compilationUnit);
      if (loadResult != null) {
        IModuleDefinition module = loadResult.Item1;
        if (module != null) {
          ResolverRequest request = null;
          PythonScopeBuilder scope = null;

          // Resolve the base types of the declared types
          IDictionary<TypeDefinition, IList<Expression>> baseTypeExpressions = loadResult.Item2;
          if (baseTypeExpressions != null) {
            // Both dictionaries are iterated over a snapshot copy made with ToArray.
            foreach (KeyValuePair<TypeDefinition, IList<Expression>> pair in baseTypeExpressions.ToArray()) {
              TypeDefinition typeDefinition = pair.Key;
              IList<Expression> expressions = pair.Value;
              if ((expressions == null) || (expressions.Count <= 0)) continue;

              List<ITypeReference> baseTypes = null;
              foreach (Expression expression in expressions) {
                if (expression == null) continue;

                if (request != null) {
                  request.Expression = expression;
                }
                else {
                  request = new ResolverRequest(expression);
                  request.SourceModulePath = modulePath;
                }
                if (scope == null) {
                  // The freshly loaded module is passed to the scope, so GetDefinition reads
                  // context.Module rather than the project's active modules, which may not hold
                  // this module yet.
                  scope = new PythonScopeBuilder(request, loader, module, modulePath, 0);
                  scope.IsEnabled = isEnabled;
                }

                // Base classes are resolved as classes, with isInstance false. An expression that
                // resolves to an instance, or not at all, gives null.
                ITypeReference baseType = GetExpressionType(scope, expression, false);
                if (baseType == null) {
                  // Fall back to a reference built from a dotted name
                  AttributeReferenceExpression attributeReference = expression as AttributeReferenceExpression;
                  if ((attributeReference != null) && (attributeReference.TargetExpression != null) && 
                      (attributeReference.TargetExpression.Id == (int)NodeId.SimpleName) && (attributeReference.Name != null) && (attributeReference.Name.Id == (int)NodeId.SimpleName)) {
                    SimpleName targetName = attributeReference.TargetExpression as SimpleName;
                    SimpleName memberName = attributeReference.Name;
                    if ((targetName != null) && !String.IsNullOrEmpty(targetName.Text) && (memberName != null) && !String.IsNullOrEmpty(memberName.Text))
                      baseType = new TypeReference(module.PackagePath + CryptoHelper.DecodeResourceString(840) + targetName.Text + CryptoHelper.DecodeResourceString(268), memberName.Text);
                  }
                }

                if (baseType != null) {
                  if (baseTypes == null) baseTypes = new List<ITypeReference>();
                  baseTypes.Add(baseType);
                }
              }

              // A type keeps its loaded base list when none of its base expressions resolved.
              if (baseTypes != null)
                typeDefinition.baseTypeList = TypeReferenceCollection.Create(baseTypes);
            }
          }

          // Resolve the types of the annotated definitions
          IDictionary<IReflectionDefinition, Expression> typeExpressions = loadResult.Item3;
          if (typeExpressions != null) {
            foreach (KeyValuePair<IReflectionDefinition, Expression> pair in typeExpressions.ToArray()) {
              IReflectionDefinition definition = pair.Key;
              if (definition == null) continue;
              Expression expression = pair.Value;
              if (expression == null) continue;

              if (request != null) {
                request.Expression = expression;
              }
              else {
                request = new ResolverRequest(expression);
                request.SourceModulePath = modulePath;
              }
              if (scope == null) {
                scope = new PythonScopeBuilder(request, loader, module, modulePath, 0);
                scope.IsEnabled = isEnabled;
              }

              ITypeDefinition type = GetExpressionType(scope, expression, true);
              // An annotation that does not resolve is recorded as the Unknown type, so
              // RefineFunctionInvocationType can retry it later through the stored range.
              if (type == null)
                type = ModuleLoader.GetTypeFactory().GetUnknownType();

              TextRange textRange = TextRange.Deleted;
              // The range stays TextRange.Deleted unless both offsets exist.
              // RefineFunctionInvocationType skips deleted ranges.
              if (expression.StartOffset.HasValue && expression.EndOffset.HasValue)
                textRange = new TextRange(expression.StartOffset.Value, expression.EndOffset.Value);

              if (definition is ReflectedFunctionDefinition functionDefinition) {
                functionDefinition.ReturnTypeValue = type;
                functionDefinition.ReturnTypeRange = textRange;
              }
              else if (definition is ParameterDefinition parameterDefinition) {
                parameterDefinition.typeDefinition = type;
                parameterDefinition.typeExpressionRange = textRange;
              }
              else if (definition is ReflectedFieldDefinition fieldDefinition) {
                fieldDefinition.TypeValue = type;
                fieldDefinition.TypeExpressionRange = textRange;
              }
              else if (definition is PythonVariableDefinition variableDefinition) {
                variableDefinition.typeDefinition = type;
                variableDefinition.typeExpressionRange = textRange;
              }
            }
          }

          return module;
        }
      }

      return null;
    }

    #region IResolver Implementation

    /// <summary>
    /// Gets the maximum recursion depth for import evaluation.
    /// </summary>
    public int MaximumImportRecursionLevel { get; set; } = 10;

    /// <summary>
    /// Gets the project into which this resolver is loaded.
    /// </summary>
    public IProject Project {
      get { return project; }
      private set { project = value; }
    }

    /// <summary>
    /// Public entry point that runs one request under the lock, in a fresh scope with a new module
    /// loader and no preset module. For an expression request, the expression is resolved, and the
    /// context kind chooses what is returned: the members of the result for SelfAndSiblings, the
    /// invocation form for ContainingInvocation, or the raw results otherwise. A request without an
    /// expression is answered only for SelfAndSiblings, through ResolveImportStatement. An empty
    /// result set is returned in place of null.
    /// </summary>
    public IResolverResultSet Resolve(IResolverRequest request) {
      if (request == null) throw new ArgumentNullException(CryptoHelper.DecodeResourceString(846));

      IResolverResultSet resultSet = null;
      lock (syncRoot) {
        PythonScopeBuilder scope = new PythonScopeBuilder(request, new PythonModuleLoader(), null, request.SourceModulePath, 0);
        if ((request as ResolverRequest)?.Expression != null) {
          if (ContextualResolveType(scope, ((ResolverRequest)request).Expression)) {
            if ((request.Context != null) && (request.Context.Kind == PythonContextKind.SelfAndSiblings)) {
              // A null text lists every member of what the expression resolved to, as when
              // completing after a dot.
              ResolveNamedTextFromReflectionDefinition(scope, null, 0);
              resultSet = scope.GetResultSet();
            }
            else if ((request.Context != null) && (request.Context.Kind == PythonContextKind.ContainingInvocation)) {
              if (ResolveContainingInvocation(scope))
                resultSet = scope.GetResultSet();
            }
            else {
              resultSet = scope.GetResultSet();
            }
          }
        }
        else if ((request.Context != null) && (request.Context.Kind == PythonContextKind.SelfAndSiblings)) {
          resultSet = ResolveImportStatement(scope);
        }
      }

      return resultSet ?? new ResolverResultSet();
    }

    /// <summary>
    /// Host callback invoked on unknown type refinement.
    /// </summary>
    public Func<IReflectionDefinition, ITypeReference> UnknownReturnTypeReferenceCallback {
      // When this is null, ResolveUnknownReturnType and ResolveIteratorElementType give null.
      // Unknown return types then fall back to object, and loop variables over iterables stay
      // untyped.
      get;
      set;
    }

    #endregion

    /// <summary>
    /// The node switches compare node Id values against these; each is the Id its node class returns.
    /// </summary>
    private enum NodeId {
      /// <summary>
      /// Only the node kinds listed here are handled by the switches. Each switch lets a node with
      /// any other Id fall through without adding results.
      /// </summary>
      CompilationUnit = 14000,
      AssertStatement = 14002,
      AssignmentStatement = 14003,
      AttributeReferenceExpression = 14004,
      BinaryOperatorExpression = 14006,
      BlockStatement = 14007,
      BoundName = 14008,
      ClassDeclaration = 14010,
      ConditionalExpression = 14015,
      DictionaryExpression = 14020,
      ForStatement = 14025,
      FromImportStatement = 14026,
      FunctionDeclaration = 14027,
      IfStatement = 14030,
      ImportStatement = 14032,
      InvocationExpression = 14033,
      LambdaExpression = 14035,
      ListExpression = 14036,
      LiteralExpression = 14037,
      ParenthesizedExpression = 14040,
      SetExpression = 14045,
      SimpleName = 14046,
      StarExpression = 14049,
      StringConversionExpression = 14051,
      SubscriptionExpression = 14052,
      TryStatement = 14053,
      TryStatementExceptClause = 14054,
      TupleExpression = 14055,
      TypeAnnotationExpression = 14056,
      UnaryOperatorExpression = 14057,
      WhileStatement = 14058,
      WithStatement = 14059,
      YieldExpression = 14060,
    }

  }
  
}
