// Stand-in for the maker's JALNOBEX.Common library (namespace JALNOBEX.Common): the members that
// 007_JALNOBEXAppServerTypes uses, written from its callers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using JALNOBEX.Common.Types;
using JALNOBEX.Log;

namespace JALNOBEX.Common
{
    /// <summary>The kind of source a bookmark or triggered item points at.</summary>
    public enum SourceType
    {
    }

    /// <summary>The four streaming addresses of a source, compared with StreamingInfo.IsEqual.</summary>
    public class StreamingUris
    {
        public IGCompatibleMediaUri udpUri;
        public IGCompatibleMediaUri rtspUri;
        public IGCompatibleMediaUri httpUri;
        public IGCompatibleMediaUri httpsUri;
    }

    /// <summary>Hands out the log of a named component; never returns null.</summary>
    public static class TenantLocator
    {
        public static ILogger ResolveLog(string name)
        {
            return new TraceLogger(name);
        }

        private class TraceLogger : ILogger
        {
            private readonly string name;

            public TraceLogger(string name)
            {
                this.name = name;
            }

            public void Alert(string message)
            {
                Trace.WriteLine(string.Format("[{0}] ALERT: {1}", name, message));
            }
        }
    }

    /// <summary>Finds types in the assemblies loaded into the current application domain.</summary>
    public static class AssemblyLoader
    {
        /// <summary>Every loaded type that can be assigned to T, T itself and abstract types included.</summary>
        public static IEnumerable<Type> GetAssignableTypes<T>()
        {
            return GetAssignableTypes(typeof(T));
        }

        /// <summary>Every loaded type that can be assigned to baseType, baseType itself and abstract types included.</summary>
        public static IEnumerable<Type> GetAssignableTypes(Type baseType)
        {
            List<Type> result = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                result.AddRange(types.Where(t => baseType.IsAssignableFrom(t)));
            }
            return result;
        }
    }
}
