// Stand-in for Script.NET: the registry of types that scripts can name, kept in
// CodingSeb.ExpressionEvaluator's type resolution cache.
using CodingSeb.ExpressionEvaluator;
using System;
using System.Collections.Generic;
namespace ScriptNET.Runtime
{
    public static class RuntimeHost
    {
        public static void Initialize()
        {
            ExpressionEvaluator.TypesResolutionCaching = new Dictionary<string, Type>();
        }

        public static void AddType(string name, Type type)
        {
            ExpressionEvaluator.TypesResolutionCaching[name] = type;
        }
    }
}
