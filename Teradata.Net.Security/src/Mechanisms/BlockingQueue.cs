/*
 * Gives a name to a first-in, first-out blocking queue and adds Enqueue/Dequeue extension methods
 * that map onto the BlockingCollection calls Add, Take and TryTake, with a null check before each.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Security.Principal;

namespace Teradata.Net.Security.Mechanisms
{
    internal class NameValueMap
    {
        // Local variables to store the pair
        private string _name;
        private string _value;

        // Consructor to build the pair
        public NameValueMap(string name, string value)
        {
            this._name    = name;
            this._value = value;

        }
    }

    /// <summary>
    /// A named blocking collection backed by a concurrent queue
    /// </summary>
    public class BlockingQueue<T> : BlockingCollection<T>
    {
        private readonly string name;

        /// <summary>
        /// Backing the collection with a ConcurrentQueue makes Take return items in insertion
        /// order; no capacity is passed, so Add never blocks for space.
        /// </summary>
        public BlockingQueue(string name) : base(new ConcurrentQueue<T>())
        {
            this.name = name;
        }
    }

    public static class Helpers
    {
        public static void Enqueue<T>(this BlockingQueue<T> queue, T item)
        {
            if (queue == null) throw new System.ArgumentNullException(nameof(queue));
            queue.Add(item);
        }

        public static T Dequeue<T>(this BlockingQueue<T> queue)
        {
            if (queue == null) throw new System.ArgumentNullException(nameof(queue));
            // Blocks until an item arrives, and throws InvalidOperationException once adding is
            // completed and the queue is empty.
            return queue.Take();
        }

        public static bool Dequeue<T>(this BlockingQueue<T> queue, out T item, int millisecondsTimeout)
        {
            if (queue == null) throw new System.ArgumentNullException(nameof(queue));
            // Returns false with item set to default if nothing arrives in time; a timeout of 0
            // returns at once, and -1 waits without limit.
            return queue.TryTake(out item, millisecondsTimeout);
        }
    }
}
