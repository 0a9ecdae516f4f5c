/*
 * Builds a "Type.Method" label from a method; a null ReflectedType yields ".Method".
 */
using System.Reflection;

namespace FenraLin.Database.Extensions
{
    public static class MethodBaseExtensions
    {
        public static string GetClassAndName(this MethodBase methodBase)
        {
            return methodBase.ReflectedType?.Name + "." + methodBase.Name;
        }
    }
}
