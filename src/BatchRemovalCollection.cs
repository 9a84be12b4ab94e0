using System.Collections.Generic;

namespace AvatarHop
{
    /// <summary>
    /// A list whose removals and additions can be queued while it is being walked,
    /// and applied afterwards.
    /// </summary>
    public class BatchRemovalCollection<T> : List<T>
    {
        private List<T> pendingRemovals = new List<T>();
        private List<T> pendingSpawns = new List<T>();

        public void QueuePendingRemoval(T item)
        {
            pendingRemovals.Add(item);
        }

        public void ApplyPendingRemovals()
        {
            foreach (T item in pendingRemovals)
                Remove(item);

            pendingRemovals.Clear();
        }

        public void QueuePendingAddition(T item)
        {
            pendingSpawns.Add(item);
        }

        public void ApplyPendingSpawns()
        {
            AddRange(pendingSpawns);
            pendingSpawns.Clear();
        }
    }
}
