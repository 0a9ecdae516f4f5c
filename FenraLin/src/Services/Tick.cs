/*
 * Calls every subscribed ITickable once a second on a timer thread, passing the milliseconds
 * counted since construction. The first call is immediate and passes 1000, the next 2000, and so
 * on. Dispose stops the timer but keeps the subscriber list.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace FenraLin.Services
{
    public class Tick:IDisposable
    {
        private const int Frequency = 1000;
        private int time;
        private Timer _timer;
        private readonly List<ITickable> _subscribers;
        public Tick()
        {
            _subscribers = new List<ITickable>();
            _timer = new Timer((state) =>
            {
                time += Frequency;
                ITickable[] snapshot;
                // Copying under the lock lets subscribers subscribe or unsubscribe from inside
                // Tick without changing the list while it is enumerated.
                lock (_subscribers) snapshot = _subscribers.ToArray();
                foreach(var subscriber in snapshot)
                {
                    subscriber.Tick(time);
                }
            }, null, 0, Frequency);

            
        }

        public void Subscribe(ITickable subscriber)
        {
            lock (_subscribers) _subscribers.Add(subscriber);
        }

        public void Unsubscribe(ITickable subscriber)
        {
            lock (_subscribers) _subscribers.Remove(subscriber);
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
