/*
 * Keeps one FIFO queue per key in a SortedDictionary, so the lowest key is served first. Every
 * operation locks the same object.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.RadarTracker.Tracking
{
  /// <summary>
  ///   Thread-safe priority queue, sorted by ascending keys TKey.
  /// </summary>
  public class PriorityQueue<TKey, TValue>
    where TKey : struct
  {
    private readonly SortedDictionary<TKey, Queue<TValue>> queue =
      new SortedDictionary<TKey, Queue<TValue>>();

    private readonly object syncRoot = new object();

    public void Enqueue(TKey priority, TValue value)
    {
      lock (syncRoot)
      {
        // Enqueuing 2:a, 1:b and 1:c in that order dequeues b, then c, then a.
        if (!queue.TryGetValue(priority, out _))
          queue.Add(priority, new  Queue<TValue>());
        queue[priority].Enqueue(value);
      }
    }

    public TValue Dequeue()
    {
      lock (syncRoot)
      {
        // An empty queue returns default(TValue) without throwing, so null or zero can mean empty.
        if (queue.Count == 0)
          return default;
        var firstFilled   = queue.Keys.First();
        var element = queue[firstFilled].Dequeue();
        // Emptied buckets are removed, which keeps the first key always holding an element for
        // Dequeue and Any.
        if (queue[firstFilled].Count == 0)
          queue.Remove(firstFilled);
        return element;
      }
    }

    public bool Any()
    {
      lock (syncRoot)
      {
        if (queue.Count == 0)
          return false;
        var firstFilled = queue.Keys.First();
        return queue[firstFilled].Count != 0;
      }
    }
  }
}
