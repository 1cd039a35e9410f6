// Stand-in for Script.NET: the context whose items a script sees as variables. Scripts are handed
// to CodingSeb.ExpressionEvaluator.
namespace ScriptNET
{
    public interface IScriptContext
    {
        void SetItem(string id, object value);
    }
}
