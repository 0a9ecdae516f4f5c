/*
 * Broadcasts initialization progress to subscribed ICountObserver instances: Reset starts a run
 * with a total, Increment reports single steps, and Complete ends it. Every operation, including
 * subscribe and unsubscribe, is handed to a new thread that takes a process-wide mutex, so the
 * public methods return before the work runs. IsRunning gates Increment and Complete, which do
 * nothing unless Reset has run since the last Complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FenraLin.Services
{
    public class AppInitialization
    {
        private readonly Session _session;
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Static, so one lock covers the observer lists of every instance.
        /// </summary>
        private static Mutex mut = new Mutex();

        private List<ICountObserver> _observers;

        public AppInitialization(Session session)
        {
            _session = session;
            _observers = new List<ICountObserver>();
        }

        /// <summary>
        /// Starts a thread per call and runs the action under the mutex. The ArgumentException
        /// thrown for a duplicate subscribe or an unknown unsubscribe is caught here and dropped.
        /// The finally block always releases the mutex.
        /// </summary>
        private void SafeGuardedAccessToObservers(Action mutateOperation)
        {
            new Thread(() =>
            {
                mut.WaitOne();
                try
                {
                    mutateOperation.Invoke();
                }
                catch (ArgumentException)
                {
                }
                finally
                {
                    mut.ReleaseMutex();
                }
            }).Start();
        }

        public void Subscribe(ICountObserver observer)
        {
            SafeGuardedAccessToObservers(() => SubScribeSafe(observer));
        }

        public void Unsubscribe(ICountObserver observer)
        {
            SafeGuardedAccessToObservers(() => UnsubscribeSafe(observer));
        }

        public async Task Reset(int total)
        {
            SafeGuardedAccessToObservers(async () => await ResetSafe(total));
        }

        public async Task Increment()
        {
            SafeGuardedAccessToObservers(async () => await IncrementSafe());
        }

        public async Task Complete()
        {
            SafeGuardedAccessToObservers(async () => await CompleteSafe());
        }

        private void SubScribeSafe(ICountObserver observer)
        {
            // Compares with reference operators, so each observer object can be registered only
            // once.
            if (_observers.All(o => o != observer))
            {
                _observers.Add(observer);
            }
            else
            {
                throw new ArgumentException("App Initialization already contains listener. Do not add it twice.");
            }
        }

        private void UnsubscribeSafe(ICountObserver observer)
        {
            if (_observers.Any(l => l == observer))
            {
                _observers.Remove(observer);
            }
            else
            {
                throw new ArgumentException("Trying to remove object not in list.");
            }
        }

        private async Task ResetSafe(int total)
        {
            IsRunning = true;
            foreach (var observer in _observers)
            {
                observer?.OnReset(total);
            }
        }

        private async Task IncrementSafe()
        {
            if (!IsRunning)
            {
                return;
            }

            foreach (var observer in _observers)
            {
                // Each step reports a count of one, so observers accumulate progress themselves.
                observer?.OnIncrement(1);
            }
        }

        private async Task CompleteSafe()
        {
            if (!IsRunning)
            {
                return;
            }

            foreach (var observer in _observers)
            {
                observer?.OnComplete();
            }

            // Cleared only after every observer has been told, ending the run so further Increment
            // calls are ignored until the next Reset.
            IsRunning = false;
        }
    }
}
