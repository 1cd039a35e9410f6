// Stand-in for Script.NET: keeps a script's items by name, for CodingSeb.ExpressionEvaluator to
// read as variables.
using System.Collections.Generic;
namespace ScriptNET.Runtime
{
    public class ScriptContext : Dictionary<string, object>, IScriptContext
    {
        public void SetItem(string id, object value)
        {
            this[id] = value;
        }
    }
}
