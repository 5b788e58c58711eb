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
        /// <summary>An ICallable passes through; a delegate is wrapped as one.</summary>
        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            if (toType == typeof(ICallable) && value is Delegate d) return new DelegateCallable(d);
            throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
        }

        public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }

        class DelegateCallable : ICallable
        {
            readonly Delegate target;

            public DelegateCallable(Delegate target) { this.target = target; }

            public object Call(object[] args)
            {
                int count = target.Method.GetParameters().Length;
                return target.DynamicInvoke(count == 0 ? null : args.Length == count ? args : new object[] { args });
            }
        }
    }
}

namespace UnityScript.Lang
{
    public class Array : ICloneable
    {
        List<object> items = new List<object>();

        public int length { get { return items.Count; } }
        public object this[int index] { get { return items[index]; } set { items[index] = value; } }
        public void Push(object value) { items.Add(value); }
        public override string ToString() { return string.Join(",", items); }
        public object Clone() { var copy = new Array(); copy.items.AddRange(items); return copy; }
    }
}
