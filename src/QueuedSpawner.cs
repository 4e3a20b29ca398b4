using System;
using System.Collections.Generic;


/// <summary>
/// FIFO of pending items. The head stays queued while it is being spawned, until SpawnNext removes
/// it.
/// </summary>
public class QueuedSpawner<T> {
    Action<T> _spawner;
    Queue<T> _queue = new Queue<T>();

    public QueuedSpawner(Action<T> spawner) {
        this._spawner = spawner;
    }

    public void Add(T item) {
        _queue.Enqueue(item);
    }

    public bool SpawnHead() {
        if (_queue.Count > 0) {
            // Peek, not Dequeue, so the head can be spawned again by calling SpawnHead.
            _spawner(_queue.Peek());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes head from the queue and tries to spawn the next one
    /// </summary>
    /// <returns>If an event was spawned</returns>
    public bool SpawnNext() {
        // Throws InvalidOperationException if the queue is empty.
        _queue.Dequeue();
        return SpawnHead();
    }

    public Queue<T> queue {
        get {
            return _queue;
        }
    }

    public int count {
        get {
            return _queue.Count;
        }
    }
    
}
