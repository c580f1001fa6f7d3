/*
 * Named-event hub: listeners are added and removed under an event name, and Broadcast calls every
 * listener of that name with the arguments given. One hub a signature.
 */
using System;
using System.Collections.Generic;

namespace QMCommon
{
    /// <summary>
    /// Shared add and remove steps for the three hubs below. When the name is new, TryGetValue
    /// leaves d null and Delegate.Combine(null, handler) gives the handler itself. Adding the same
    /// handler twice puts it in the list twice, so each broadcast calls it twice.
    /// </summary>
    static class MessengerTable
    {
        public static void Add(Dictionary<string, Delegate> table, string eventType, Delegate handler)
        {
            Delegate d;
            table.TryGetValue(eventType, out d);
            table[eventType] = Delegate.Combine(d, handler);
        }

        /// <summary>
        /// Delegate.Remove takes out the last copy of the handler. Removing the only handler stores
        /// null under the name rather than deleting the key, and Broadcast's null check allows for
        /// that. An unknown name is ignored.
        /// </summary>
        public static void Remove(Dictionary<string, Delegate> table, string eventType, Delegate handler)
        {
            Delegate d;
            if (table.TryGetValue(eventType, out d))
                table[eventType] = Delegate.Remove(d, handler);
        }
    }

    public static class Messenger
    {
        /// <summary>
        /// Each hub class has its own static table, so every closed generic type has one too. "x"
        /// on Messenger&lt;int&gt; and "x" on Messenger&lt;string&gt; are separate events, and a
        /// broadcast reaches only listeners added with the same type arguments.
        /// </summary>
        static readonly Dictionary<string, Delegate> table = new Dictionary<string, Delegate>();

        public static void AddListener(string eventType, Action handler) { MessengerTable.Add(table, eventType, handler); }
        public static void RemoveListener(string eventType, Action handler) { MessengerTable.Remove(table, eventType, handler); }

        public static void Broadcast(string eventType)
        {
            Delegate d;
            // Listeners run in the order they were added. If one throws, the exception leaves
            // Broadcast and the listeners after it are not called.
            if (table.TryGetValue(eventType, out d) && d != null) ((Action)d)();
        }
    }

    public static class Messenger<T>
    {
        static readonly Dictionary<string, Delegate> table = new Dictionary<string, Delegate>();

        public static void AddListener(string eventType, Action<T> handler) { MessengerTable.Add(table, eventType, handler); }
        public static void RemoveListener(string eventType, Action<T> handler) { MessengerTable.Remove(table, eventType, handler); }

        public static void Broadcast(string eventType, T arg)
        {
            Delegate d;
            if (table.TryGetValue(eventType, out d) && d != null) ((Action<T>)d)(arg);
        }
    }

    public static class Messenger<T, U, V>
    {
        static readonly Dictionary<string, Delegate> table = new Dictionary<string, Delegate>();

        public static void AddListener(string eventType, Action<T, U, V> handler) { MessengerTable.Add(table, eventType, handler); }
        public static void RemoveListener(string eventType, Action<T, U, V> handler) { MessengerTable.Remove(table, eventType, handler); }

        public static void Broadcast(string eventType, T arg1, U arg2, V arg3)
        {
            Delegate d;
            if (table.TryGetValue(eventType, out d) && d != null) ((Action<T, U, V>)d)(arg1, arg2, arg3);
        }
    }
}
