// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass): a static call reaches
// the C# stand-in that the host registered under that Java class name, found by method name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static Dictionary<string, object> classes = new Dictionary<string, object>();
        protected string className;

        /// <summary>Makes standIn answer the static calls made on javaClassName.</summary>
        public static void Register(string javaClassName, object standIn)
        {
            classes[javaClassName] = standIn;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Call(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Call(methodName, args);
        }

        /// <summary>Unity releases the Java reference here; the stand-in holds none.</summary>
        public void Dispose()
        {
        }

        object Call(string methodName, object[] args)
        {
            if (!classes.TryGetValue(className, out object target))
            {
                throw new InvalidOperationException("No stand-in for the Java class " + className);
            }
            MethodInfo m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
            if (m == null)
            {
                throw new MissingMethodException(className, methodName);
            }
            return m.Invoke(m.IsStatic ? null : target, args);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            this.className = className;
        }
    }
}
