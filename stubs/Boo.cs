// Stand-in for Boo's runtime (Boo.Lang) and UnityScript's Array (UnityScript.Lang), which the
// game's scripts compiled from UnityScript still call.
using System;
using System.Collections.Generic;

namespace Boo.Lang
{
    public interface ICallable
    {
        object Call(object[] args);
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// <summary>A value of the type passes through.</summary>
        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
        }

        public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
    }
}

namespace UnityScript.Lang
{
    public class Array
    {
        List<object> items = new List<object>();

        public int length { get { return items.Count; } }
        public object this[int index] { get { return items[index]; } }
        public void Push(object value) { items.Add(value); }
        public override string ToString() { return string.Join(",", items); }
    }
}
