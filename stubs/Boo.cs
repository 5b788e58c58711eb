// Stand-in for Boo's callable interface (Boo.Lang.ICallable) and UnityScript's Array
// (UnityScript.Lang), which the game's scripts compiled from UnityScript still use.
using System.Collections.Generic;

namespace Boo.Lang
{
    public interface ICallable
    {
        object Call(object[] args);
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
