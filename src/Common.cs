/*
 * Reflection helper that loads an assembly by its name and creates a type instance inside it.
 */
using System.Reflection;
namespace JALDERO.Common.Extend
{
    public class DataCheck
    {
    }
}
namespace JALDERO.Common
{
    public static class Reflection
    {
        /// <summary>
        /// 按程序集名称加载程序集，并创建其中指定类型的实例
        /// </summary>
        public static object CreateInstance(string typeName, string assemblyName)
        {
            // Assembly.CreateInstance gives null when the type is absent.
            return Assembly.Load(assemblyName).CreateInstance(typeName);
        }
    }
}
