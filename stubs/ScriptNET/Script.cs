// Stand-in for Script.NET: compiles and runs a script by handing it to CodingSeb.ExpressionEvaluator,
// with the context's items as its variables and the types registered in RuntimeHost.
using CodingSeb.ExpressionEvaluator;
using ScriptNET.Runtime;
using System.Collections.Generic;
namespace ScriptNET
{
    public class Script
    {
        private string code;

        public Script()
            : this(new ScriptContext())
        {
        }
        public Script(IScriptContext context)
        {
            Context = context;
        }

        public IScriptContext Context { get; }

        public static Script Compile(string code)
        {
            Script script = new Script();
            script.code = code;
            return script;
        }

        public object Execute()
        {
            ExpressionEvaluator evaluator = new ExpressionEvaluator((IDictionary<string, object>)Context);
            evaluator.CacheTypesResolutions = true;
            evaluator.OptionScriptNeedSemicolonAtTheEndOfLastExpression = false;
            return evaluator.ScriptEvaluate(code);
        }
    }
}
