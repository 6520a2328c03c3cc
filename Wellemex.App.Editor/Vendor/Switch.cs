/*
 * Provides type-based dispatch as a chain of Case calls on a Switch that wraps one object. A Case
 * runs its action when the object is a T and the condition holds, then returns null so later Cases
 * are skipped, unless fallThrough passes the same Switch on.
 */
using System;

namespace Wellemex.App.Editor.Vendor
{
    public static class SwitchExtensions
    {
        public static Switch Case<T>(this Switch s, Action<T> a) where T : class
        {
            return Case<T>(s, o => true, a, false);
        }
        public static Switch Case<T>(this Switch s, Action<T> a, bool fallThrough) where T : class
        {
            return Case<T>(s, o => true, a, fallThrough);
        }
        public static Switch Case<T>(this Switch s, Func<T, bool> c, Action<T> a) where T : class
        {
            return Case<T>(s, c, a, false);
        }
        public static Switch Case<T>(this Switch s, Func<T, bool> c, Action<T> a, bool fallThrough) where T : class
        {
            if (s == null)
                return null;

            T o = s.Object as T;
            // A null object, or one of another type, never matches, and the Switch moves on to the
            // next Case.
            if (o != null && c(o))
            {
                a(o);
                if (!fallThrough) return null;
                return s;
            }
            else return s;
        }
    }

    public class Switch
    {
        public Switch(object o)
        {
            this.Object = o;
        }
        public object Object { get; private set; }
    }
}
