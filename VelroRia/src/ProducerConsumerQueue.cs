using System.Collections.Generic;
using System.Threading;

namespace VelroRia
{
    /// <summary>
    ///  Producer / consumer queue that supports blocking and timeouts.
    /// </summary>
    public class ProducerConsumerQueue<T> : System.Collections.Queue
    {
        /// <summary>
        /// All Push, Pop and Pulse calls lock this object, so the base Queue is only touched under
        /// it when callers go through these methods.
        /// </summary>
        private readonly object mutex = new object();
        /// <summary>
        /// Negative means unbounded. With a bound, Push drops the oldest item once Count exceeds
        /// it, so the queue never holds more than max items.
        /// </summary>
        private int max = -1;
        private bool active = true;
    
        public ProducerConsumerQueue()
        {
        }
    
        public ProducerConsumerQueue(int maxcount)
        {
            max = maxcount;
        }
    
        /// <summary>
        /// Get/Set wether the queue is active. Set to false in the consumer thread to force exit from queue when it is shutting down.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return active;
            }
            set
            {
                // The flag can only be cleared: assigning true after false leaves it false, so a
                // shut-down queue stays shut down.
                active &= value;
                // Wakes every waiting Pop so each sees the cleared flag and returns default(T)
                // instead of blocking forever.
                PulseAll();
            }
        }    

        /// <summary>
        /// Wake up one consumer.
        /// </summary>
        public void Pulse()
        {
          lock ( mutex )
          {
            Monitor.Pulse( mutex );
          }
        }    
        
        /// <summary>
        /// Wake up all consumers.
        /// </summary>
        public void PulseAll()
        {
          lock ( mutex )
          {
            Monitor.PulseAll( mutex );
          }
        }    
        
        public void Push( T item )
        {
          lock ( mutex )
          {
            Enqueue(item);
            // The new item goes in first and the oldest is dropped after, so with max 0 every
            // pushed item is discarded at once.
            if ( max >= 0 && Count > max )
              Dequeue();
            Monitor.Pulse( mutex );
          }
        }
    
        public T Pop()
        {
          lock ( mutex )
          {
            if ( !active ) return default(T);
            // Loops because another consumer may take the item between the pulse and this thread
            // getting the lock back.
            while ( Count <= 0 )
            {
              Monitor.Wait( mutex );
              if ( !active ) return default(T);
            }
            return (T)Dequeue();
          }
        }
    
        public T Pop( int millisecondsTimeout )
        {
          lock ( mutex )
          {
            if ( !active ) return default(T);
            if ( Count <= 0 )
            {
              // Waits once only; a wake-up with nothing queued, or a timeout, returns default(T)
              // rather than waiting again.
              Monitor.Wait( mutex, millisecondsTimeout );
              if ( !active ) return default(T);
            }
            return Count <= 0 ? default(T) : (T)Dequeue();
          }
        }    
        
        public bool Wait()
        {
            // Monitor.Wait needs the caller to hold the lock on mutex, so it is taken here
            // before waiting.
            lock (mutex)
            {
                return Monitor.Wait(mutex);
            }
        }
    
        public bool Wait(int millisecondsTimeout)
        {
            lock (mutex)
            {
                return Monitor.Wait(mutex, millisecondsTimeout);
            }
        }
    }
}
