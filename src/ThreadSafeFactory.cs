/*
 * Gives each thread its own instance from CreateInstance, keyed by managed thread id, under a lock
 * on the map. Each GetInstance refreshes the caller's timestamp and then evicts entries unused for
 * 120 seconds or stamped in the future. The caller's entry was just stamped, so it survives that
 * pass.
 */
using System.Collections.Generic;
using System.Threading;
using System;

public abstract class ThreadSafeFactory<T> {

    const int EVICTION_TIMEOUT = 120; // 2 minutes

    protected abstract T CreateInstance();

    private Dictionary<int, InstanceHolder> _instanceMap = new Dictionary<int, InstanceHolder>();

    public T GetInstance() {
        Thread thread = Thread.CurrentThread;
        int key = thread.ManagedThreadId;

        InstanceHolder holder;
        lock(_instanceMap) {

            if (!_instanceMap.TryGetValue(key, out holder)) {
                // It's the first time we've seen this thread, so create a new instance
                var instance = CreateInstance();
                holder = new InstanceHolder { threadId = key, instance = instance };
                _instanceMap[key] = holder;
            }

            // Update the timestamp so we know this holder and instances are fresh
            holder.timestamp = DateTime.Now;
            // Cleanup runs inside the lock because it enumerates and changes the shared map.
            DoCleanup();
        }
        return holder.instance;
    }

    private void DoCleanup() {
        var now = DateTime.Now;

        // Keys are gathered first and removed afterwards, because removing from a Dictionary while
        // enumerating its keys throws.
        var keysToEvict = new List<int>();
        foreach (int key in _instanceMap.Keys) {
            double timeSinceLastAccess = (now - _instanceMap[key].timestamp).TotalSeconds;
            if (timeSinceLastAccess < 0 || timeSinceLastAccess >= EVICTION_TIMEOUT) {
                keysToEvict.Add(key);
            }
        }
        for (int i = 0; i < keysToEvict.Count; i++) {
            _instanceMap.Remove(keysToEvict[i]);
        }
    }

    private class InstanceHolder {
        public int threadId;
        public T instance;
        public DateTime timestamp = DateTime.Now;
    }
}
