using System;
using System.Linq;
using System.Threading.Tasks;
using FenraLin.Models;

namespace FenraLin.Services
{
    public partial class ServiceDispatcher
    {
        private const string FileFetchRequest = "fileFetch.";
        private const string InitRequest = "App.Init";
        private const string ForceRefreshRequest = "forceRefresh";

        /// <summary>
        /// Pending registrations that could not be sent are tried again after this long.
        /// </summary>
        private static readonly TimeSpan RetryDelay = TimeSpan.FromMinutes(1);

        private bool _initRequested;
        private bool _retryScheduled;
        private bool _requestedAgain;

        /// <summary>
        /// Takes a request: "fileFetch.&lt;id&gt;" downloads one attached file; any other request
        /// (the app's start, resume and first download, a forced refresh, a change written to the
        /// database, not a read) runs a sync cycle. A request that arrives during a cycle makes it run once
        /// more; registrations still pending after a cycle are tried again a minute later.
        /// </summary>
        public async void OnRequest(string request)
        {
            try
            {
                if (request.StartsWith(FileFetchRequest))
                {
                    await fetchFile(int.Parse(request.Substring(FileFetchRequest.Length)));
                    return;
                }

                if (IsRead(request))
                {
                    return;
                }

                if (request == InitRequest || request == ForceRefreshRequest)
                {
                    _session.lastSyncAt = DateTimeOffset.MinValue;
                    _session.lastRTSSyncAt = DateTimeOffset.MinValue;
                    // Both report their progress: the first download to the initialization page,
                    // a forced refresh to the overview's refresh indicator.
                    _initRequested = true;
                }

                if (!_signal.WaitOne(0))
                {
                    _requestedAgain = true;
                    return;
                }

                try
                {
                    do
                    {
                        _requestedAgain = false;
                        _shouldRunAgain = false;
                        var init = _initRequested;
                        _initRequested = false;
                        if (init) await _appInitialization.Reset(InitializationSteps());
                        try
                        {
                            if (await CheckSyncAllowed()) await SyncWithGalbemex();
                        }
                        finally
                        {
                            if (init) await _appInitialization.Complete();
                        }
                    }
                    while (_requestedAgain);
                }
                finally
                {
                    _signal.Set();
                }

                // The audits the cycles queued are stored once their writes are done.
                _auditProvider.EmptyQueueToRealm();

                // SyncWithGalbemex sets _shouldRunAgain while registrations are still pending.
                if (_shouldRunAgain && !_retryScheduled)
                {
                    _retryScheduled = true;
                    await Task.Delay(RetryDelay);
                    _retryScheduled = false;
                    OnRequest("retry");
                }
            }
            catch (Exception e)
            {
                _auditProvider.Log("SYNC", $"Request {request} failed", false, e);
            }
        }

        /// <summary>
        /// The database publishes its reads as well, under the query's name (e.g.
        /// "VacationEntryQuery.All"); a read changes nothing to send.
        /// </summary>
        private static bool IsRead(string request)
        {
            return request.Contains("Query.") || request.StartsWith("BaseData");
        }

        /// <summary>
        /// The progress steps SyncWithGalbemex reports: the push and the balances, and one for
        /// each pull the user's features allow.
        /// </summary>
        private int InitializationSteps()
        {
            if (!_session.IsPayingCustomer) return 1;
            var perFeature = _session.Features.Count(x => x == Feature.Absence || x == Feature.Salary) * 2;
            return 3 + perFeature;
        }
    }
}
