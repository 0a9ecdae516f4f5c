/*
 * Keeps the local Realm database in step with the HR and absence web APIs for the logged-in
 * session. CheckSyncAllowed runs first in a cycle: it refreshes the token when needed, records
 * whether local registrations are unsynced and refuses the cycle while payroll is processing.
 * SyncWithGalbemex then pushes pending deletions and updates before pending creations for paying
 * customers, pulls realtime balances, and runs the full pull of types, projects and registrations
 * (plus team data for approvers) on a schedule or after a push. Local entries carry a SyncAction
 * and SyncStatus, and entry pulls delete only rows with no pending action that have not failed, so
 * unsent work survives a refresh.
 */
using FenraLin.Database;
using FenraLin.Integrations.API.AbsenceApi;
using FenraLin.Integrations.API.AbsenceApi.Entities.DTO;
using FenraLin.Integrations.API.AbsenceApi.Entities.Request;
using FenraLin.Database.Models.Enums;
using FenraLin.Helpers;
using FenraLin.Integrations.HrApi;
using FenraLin.Integrations.HrApi.Entities.API;
using FenraLin.Interfaces;
using Realms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using FenraLin.Extensions;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Absence;
using FenraLin.Models;
using FenraLin.Services.Dispatcher;
using FenraLin.Integrations.RequestProvider;
using FenraLin.Services.Dispatcher.Builders;
using FenraLin.Database.Actions;
using EmployeeSalaryType = FenraLin.Database.Models.EmployeeSalaryType;
using System.Reactive.Linq;
using System.Reactive.Disposables;

namespace FenraLin.Services
{
    public partial class ServiceDispatcher : IDisposable
    {
        /// <summary>
        /// Guards Dispose(bool) so the subscription is torn down at most once, however many times
        /// Dispose is called.
        /// </summary>
        private bool _disposed = false;
        private readonly RealmProvider _realmProvider;

        /// <summary>
        /// Collects the Rx subscriptions made in the constructor; disposing it in Dispose(bool)
        /// stops OnRequest from being invoked.
        /// </summary>
        CompositeDisposable SubscriptionDisposable { get; set; } = new CompositeDisposable();
        /// <summary>
        /// Created in the signaled state, so the first WaitOne on it returns at once and, being an
        /// auto-reset event, resets it for the next waiter.
        /// </summary>
        private readonly AutoResetEvent _signal = new AutoResetEvent(true);

        private readonly HrService _hrService;
        private readonly AbsenceService _absenceService;

        private readonly Session _session;
        private readonly HRServicesStatus _hrServiceStatus;
        private readonly LoginService _loginService;
        private readonly AuditProvider _auditProvider;
        private readonly DatabaseAction _databaseAction;
        private readonly ITranslationProvider _translationProvider;
        private readonly ILanguageService _languageService;
        private readonly AppInitialization _appInitialization;
        private readonly INotificationManager _notificationManager;
        /// <summary>
        /// False until CheckSyncAllowed first runs, so a push attempted before that returns false
        /// without touching the database.
        /// </summary>
        private bool _hasUnsyncedRegistrations;
        /// <summary>
        /// Raised by SyncWithGalbemex when the database still reports registrations missing
        /// synchronization at the end of a pass, for example after a post that failed.
        /// </summary>
        private bool _shouldRunAgain;

        /// <summary>
        /// Stores the injected services and subscribes to the database provider's request stream;
        /// that subscription stays active until Dispose is called.
        /// </summary>
        public ServiceDispatcher(
            RealmProvider realmProvider,
            HrService hrService,
            Session session,
            HRServicesStatus hrServiceStatus,
            LoginService loginService,
            AuditProvider auditProvider,
            DatabaseAction databaseAction,
            ITranslationProvider translationProvider,
            ILanguageService languageService,
            AppInitialization appInitialization,
            AbsenceService absenceService,
            INotificationManager notificationManager)
        {
            _notificationManager = notificationManager;
            _realmProvider = realmProvider;
            _hrService = hrService;
            _session = session;
            _hrServiceStatus = hrServiceStatus;
            _loginService = loginService;
            _auditProvider = auditProvider;
            _translationProvider = translationProvider;
            _languageService = languageService;
            _appInitialization = appInitialization;
            _absenceService = absenceService;
            _databaseAction = databaseAction;
            _databaseAction.MuteProviderRequests = true;

            // ObserveOn captures SynchronizationContext.Current at construction time, so OnRequest
            // runs on the context of the thread that built the dispatcher, and Rx rejects a null
            // context, so construction needs a thread that has one. DisposeWith ties the
            // subscription to SubscriptionDisposable.
            _realmProvider.RequestListener.ObserveOn(SynchronizationContext.Current).Subscribe(OnRequest).DisposeWith(SubscriptionDisposable);

            System.Console.WriteLine("****** DISPATCHER SINGLETON CREATED ********");
        }

        /// <summary>
        /// Standard dispose pattern: managed cleanup runs through Dispose(true), and
        /// SuppressFinalize tells the runtime no finalizer work remains for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false only the flag is set; the CompositeDisposable is disposed only on
        /// the explicit path, and any later call returns at the first check.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) { return; }
            if (disposing)
            {
                SubscriptionDisposable.Dispose();
            }
            _disposed = true;
        }

        /// <summary>
        /// Decides whether a sync cycle may run and prepares shared state for it. It returns false
        /// when the refresh-token login fails, when payroll is processing while unsynced
        /// registrations exist, or when any step in the try block throws; otherwise it returns true
        /// after logging elapsed time. Besides its result it sets _hasUnsyncedRegistrations and
        /// hands the session's token expiration to both API services.
        /// </summary>
        private async Task<bool> CheckSyncAllowed()
        {
            var start = DateTime.Now;

            // Three triggers for a refresh login: an expiration never set (DateTime.MinValue), the
            // token being within ten minutes of expiry, or a session that needs initialization.
            // The expiry is compared with DateTime.UtcNow; for an expiration of 12:00 the check
            // fires from 11:50 onward, for example at 11:51.
            if (_session.RefreshTokenExpiration == DateTime.MinValue || DateTime.UtcNow > _session.RefreshTokenExpiration.AddMinutes(-10) || _session.RequiresInitialization())
            {
                if (!await LoginWithRefreshToken())
                {
                    _auditProvider.Log("SYNC", "We could not login with refresh token");
                    return false;
                }
            }

            try
            {
                // Runs after any refresh above, so both services get the current expiration rather
                // than the one from before the login.
                _hrService.SetTokenExpiration(_session.RefreshTokenExpiration);
                _absenceService.SetTokenExpiration(_session.RefreshTokenExpiration);
                // PushSyncRegistrations reads this flag, so this check has to run before
                // SyncWithGalbemex in each cycle; otherwise the push acts on the previous cycle's
                // value.
                _hasUnsyncedRegistrations = _databaseAction.AnyRegistrationsMissingSynchronization();
                if (_hasUnsyncedRegistrations)
                {
                    // The payroll status call is made only when unsynced registrations exist; a
                    // true result means processing is under way, and the cycle is refused so
                    // nothing is pushed during it.
                    if (await _hrServiceStatus.UpdatePayrollStatus())
                    {
                        _auditProvider.Log("SYNC", "Aborting because salary is processing. Abort Sync.");
                        return false;
                    }
                    else
                    {
                        _auditProvider.Log("SYNC", "Salary is not processing");
                    }
                    _auditProvider.Log("Salary check performance", $"{(DateTime.Now - start).Seconds} seconds", false);

                }
            }
            catch
            {
                // Any exception from the database check or the payroll call lands here and refuses
                // the cycle without a log entry.
                return false;
            }

            _auditProvider.Log("Sync check performance", $"{(DateTime.Now - start).Seconds} seconds", false);
            return true;
        }

        /// <summary>
        /// Refreshes the session through LoginService. Without a logged-in session it returns false
        /// at once and makes no network call. Otherwise it returns the login result unchanged; the
        /// token comparison afterwards only decides which line is logged.
        /// </summary>
        private async Task<bool> LoginWithRefreshToken()
        {
            if (!_session.IsLoggedIn)
            {
                _auditProvider.Log("SYNC", "We don't have a refreshtoken");
                return false;
            }

            var tokenStart = DateTime.Now;
            var oldRefreshToken = _session.RefreshToken;
            var ok = await _loginService.LoginWithRefreshToken();
            // If the stored refresh token equals the one read before the call, a warning is logged
            // even when the login reported success; otherwise the elapsed seconds are logged.
            if (oldRefreshToken == _session.RefreshToken) _auditProvider.Log("SYNC", "Refresh token did not update!", false);
            else _auditProvider.Log("Refresh token login performance", $"{(DateTime.Now - tokenStart).Seconds} seconds", false);

            return ok;
        }

        /// <summary>
        /// Backs up modified absences for the session's SsoId before Clean runs, so that step has
        /// to stay first; the session itself is cleared last, once the database no longer holds its
        /// data.
        /// </summary>
        private async Task ClearLocalData()
        {
            _databaseAction.BackupModifiedAbsences(_session.SsoId);
            _databaseAction.Clean(true);
            await _session.Clear(true, false);
        }

        /// <summary>
        /// Downloads one attachment for the current employee and stores it in the default realm. An
        /// HttpRequestException is absorbed by storing a placeholder, while any other exception
        /// from the download leaves the method without writing anything. The write uses realm.Add
        /// with update set to true, so a record with the same primary key is replaced instead of
        /// causing a duplicate-key error.
        /// </summary>
        private async Task fetchFile(int fileId)
        {
            var file = new FileAttachment();
            try
            {
                // The stored Id is the one in the response, not the fileId argument.
                var fetched = await _hrService.GetFile(_session.JwtToken, new GetFileAttachment(_session.OrganisationId, fileId, _session.HrEmployeeId), _session.IsBgUser);
                file.FileData = fetched.FileData;
                file.Id = fetched.Id;
                file.FileName = fetched.FileName;
            }
            catch (HttpRequestException)
            {
                // If code not found OR File not found
                file.FileData = new byte[0];
                // Every failed download is stored under Id 1 with an empty byte array, so a later
                // placeholder replaces an earlier one instead of adding a second record.
                file.Id = 1;
                file.FileName = "file_not.found";
            }

            // Opens its own realm instance from RealmFactory rather than taking one from the
            // caller, and disposes it when the write finishes.
            using (var realm = RealmFactory.GetRealm())
            {
                using (var transaction = realm.BeginWrite())
                {
                    try
                    {
                        realm.Add(file, true);
                        transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        transaction.Rollback();
                        _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not fetch file from API", false, e);
                    }
                }
            }
        }

        /// <summary>
        /// Runs one sync pass with a single realm instance for every step. Order matters:
        /// registrations are pushed first, realtime balances are pulled next and the full pull
        /// comes last, so entries changed by the push are refreshed by the pulls that follow in the
        /// same pass. An exception from either pull writer propagates to the caller and skips every
        /// later step, including the schema-version write and the _shouldRunAgain check.
        /// </summary>
        private async Task SyncWithGalbemex()
        {
            _auditProvider.Log("SYNC", "Beginning sync with Galbemex");

            using (var realm = RealmFactory.GetRealm())
            {
                bool didFullPush = false;
                bool doFullPull = false;
                bool doRTSPull = false;

                var now = DateTimeOffset.Now;
                // Pull schedule: a full pull is due when more than an hour has passed since
                // lastSyncAt, a balance pull when more than five minutes have passed since
                // lastRTSSyncAt. With lastSyncAt at 10:00, a pass at 10:59 skips the full pull
                // unless the push succeeded, and a pass at 11:01 runs it.
                doFullPull = now > _session.lastSyncAt.AddHours(1);
                doRTSPull = now > _session.lastRTSSyncAt.AddMinutes(5);

                // paying customer
                if (_session.IsPayingCustomer)
                {
                    // Only paying customers push; for everyone else didFullPush stays false, so
                    // their pulls follow the time schedule alone.
                    didFullPush = await PushSyncRegistrations(realm);
                    await _appInitialization.Increment();
                }

                // A successful push forces a balance pull even inside the five-minute window.
                if (doRTSPull || didFullPush) await WriteRTSPullsToRealm(realm);

                await _appInitialization.Increment();

                // The full pull runs only for paying customers, either on the hourly schedule or
                // right after a successful push.
                if ((doFullPull || didFullPush) && _session.IsPayingCustomer) await WriteSynchronizationPullsToRealm(realm);

                // Stores the current common schema version only while app initialization is
                // running, and only after the pulls above completed without throwing.
                if (_appInitialization.IsRunning) await _session.SetLastSchemaInitialization(RealmFactory.CommonRealmSchemaVersion);

                // Checked after the push and pulls, so it reflects entries still pending at the
                // end of the pass, such as posts that failed in it.
                if (_databaseAction.AnyRegistrationsMissingSynchronization())
                {
                    _shouldRunAgain = true;
                }
            }
        }

        /// <summary>
        /// Pushes local changes when CheckSyncAllowed found unsynced registrations, and returns
        /// false at once otherwise. The result is true only when the health check passed, at least
        /// one server delete succeeded, and PushPendingCreations reported a success. A pass with
        /// two posted creations and no pending deletions therefore returns false and does not force
        /// the pulls in SyncWithGalbemex.
        /// </summary>
        private async Task<bool> PushSyncRegistrations(Realm realm)
        {
            if (!_hasUnsyncedRegistrations) return false;

            DateTime pushStart = DateTime.Now;
            var didFullPush = false;
            try
            {
                didFullPush = PerformRealmHealthCheck(realm);

                // The non-short-circuit & makes both push steps run even when the health check
                // returned false. Deletions must run before creations because an updated entry is
                // deleted on the server and re-flagged for creation, and PushPendingCreations then
                // posts it in the same pass.
                didFullPush = didFullPush & await PushPendingDeletions(realm);
                didFullPush = didFullPush & await PushPendingCreations(realm);

                _auditProvider.Log("Push performance", $"{(DateTime.Now - pushStart).Seconds} seconds", false);
            }
            catch (TaskCanceledException) { throw; }
            catch (Exception e)
            {
                // Other exceptions, such as a duplicate key while building the balance dictionary
                // in PushPendingCreations, are logged and the method returns whatever didFullPush
                // held before the throw; cancellation is rethrown above so the caller sees it.
                _auditProvider.Log("SYNC", "Pushing registrations to Galbemex NOT completed succesfully", false, e);
            }
            return didFullPush;
        }

        /// <summary>
        /// Fetches all per-user data, and team data for approvers, in parallel and writes it in two
        /// transactions. The fetch lambdas touch only API services and local variables, so the
        /// realm is used solely on the calling thread after Task.WaitAll returns. The user's own
        /// data commits first and sets lastSyncAt on success; team data commits separately, and its
        /// failure is logged inside WriteLeaderPullsToRealm without undoing the first write.
        /// </summary>
        private async Task WriteSynchronizationPullsToRealm(Realm realm)
        {
            DateTimeOffset pullStart = DateTimeOffset.Now;
            try
            {
                List<SalaryRegistrationDataExtended> employeeSalaryRegistrations = null;
                List<ApiSalaryType> employeeSalaryTypes = null;
                List<AbsenceTypeDto> employeeAbsenceTypes = null;
                List<AbsenceRegistrationDataExtended> employeeAbsenceRegistrations = null;
                // Features gate the fetches: without Absence access the absence type and absence
                // lists stay empty, without Salary access the salary lists stay empty; projects
                // are fetched regardless.
                var hasAbsenceAccess = _session.Features.Any(x => x == Feature.Absence);
                var hasSalaryAccess = _session.Features.Any(x => x == Feature.Salary);

                // Non-null defaults let WritePullsToRealm run unchanged when a feature is off. An
                // empty absence type list makes its stale-type sweep remove every stored
                // AbsenceType, and an empty salary type list does the same to SalaryType.
                var absenceTypeDTOs = new List<AbsenceTypeDto>();
                var salaryTypeDTOs = new List<ApiSalaryType>();
                var absenceDTOs = new List<AbsenceGroupDto>();
                var salaryDTO = new SalaryRegistration();
                var projectDTOs = new List<ProjectDto>();

                // Task.Run starts all five fetches at once; each assigns its captured local before
                // calling Increment.
                var tasks = new[]
                {
                    Task.Run(async () => {
                        if(hasAbsenceAccess)
                        {
                            absenceTypeDTOs = await GetAbsenceTypesFromApi();
                            await _appInitialization.Increment();
                        }
                    }),
                    Task.Run(async () => {
                        if(hasSalaryAccess)
                        {
                            salaryTypeDTOs = await SalaryTypesFromApi();
                            await _appInitialization.Increment();
                        }
                    }),
                    Task.Run(async () => {
                        if(hasAbsenceAccess)
                        {
                            absenceDTOs = await GetAbsencesFromApi();
                            await _appInitialization.Increment();
                        }
                    }),
                    Task.Run(async () => {
                        if(hasSalaryAccess)
                        {
                            salaryDTO = await GetSalaryEntriesFromApi();
                            await _appInitialization.Increment();
                        }
                    }),
                    Task.Run(async () => { projectDTOs = await GetProjectsFromApi(); await _appInitialization.Increment();})
                };

                // Approvers get four more fetches appended; Append returns a new sequence, so each
                // result is turned back into an array before the next append. For other users the
                // four leader lists stay null, and their writer is only called under the same
                // check below.
                if (_session.isAllowedToApprove())
                {
                    tasks = tasks.Append(Task.Run(async () => { employeeSalaryRegistrations = await doLeaderSalaryPulls(); })).ToArray();
                    tasks = tasks.Append(Task.Run(async () => { employeeSalaryTypes = await doLeaderSalaryTypes(); })).ToArray();
                    tasks = tasks.Append(Task.Run(async () => { employeeAbsenceTypes = await doLeaderAbsenceTypes(); })).ToArray();
                    tasks = tasks.Append(Task.Run(async () => { employeeAbsenceRegistrations = await doLeaderAbsencePulls(); })).ToArray();
                }
                // Blocks the current thread until every fetch finishes. If any fetch throws,
                // WaitAll throws an AggregateException once all tasks complete, which the catch
                // below logs and rethrows, so nothing from this pass is written.
                Task.WaitAll(tasks);

                _auditProvider.Log("Pull performance", $"{(DateTimeOffset.Now - pullStart).Seconds} seconds", false);

                // lastSyncAt takes the time captured before the fetches, and only when the
                // transaction commits; a failed write leaves it unchanged, so the next pass
                // retries the full pull.
                if (WritePullsToRealm(realm, absenceTypeDTOs, salaryTypeDTOs, absenceDTOs, salaryDTO, projectDTOs)) _session.lastSyncAt = pullStart;

                //Leader pulls
                if (_session.isAllowedToApprove())
                {
                    // Written after the user's own data in its own transaction, so the Project
                    // rows just upserted are visible to the employee entry lookups.
                    WriteLeaderPullsToRealm(realm, employeeSalaryRegistrations, employeeSalaryTypes, employeeAbsenceTypes, employeeAbsenceRegistrations);
                }
            }
            catch (Exception e)
            {
                _auditProvider.Log("SYNC", "Pulling and saving registrations from Galbemex NOT completed succesfully", false, e);
                // Rethrown after logging, so a failed pull aborts SyncWithGalbemex before the
                // schema version is stored.
                throw;
            }
        }

        /// <summary>
        /// Pulls realtime balances and replaces the stored ones. lastRTSSyncAt advances only when
        /// WriteRTSToRealm returns true, which needs a non-empty response and a successful commit;
        /// an empty response leaves the old balances and timestamp in place. Exceptions are logged
        /// and rethrown, which skips the rest of SyncWithGalbemex, including the full pull.
        /// </summary>
        private async Task WriteRTSPullsToRealm(Realm realm)
        {
            DateTimeOffset pullStart = DateTimeOffset.Now;
            try
            {
                List<RealTimeSaldiDTO> realTimeBalancesDTOs = await GetRTSFromApi();
                _auditProvider.Log("RTS Pull performance", $"{(DateTimeOffset.Now - pullStart).Seconds} seconds", false);

                if (WriteRTSToRealm(realm, realTimeBalancesDTOs)) _session.lastRTSSyncAt = pullStart;
            }
            catch (Exception e)
            {
                _auditProvider.Log("SYNC", "Pulling Realtimesaldi and saving from Galbemex NOT completed succesfully", false, e);
                throw;
            }
        }

        /// <summary>
        /// Fetches salary registrations across the organisation for the approver view, passing 0 as
        /// the second argument; the count and elapsed seconds are logged and the list is returned
        /// as received.
        /// </summary>
        private async Task<List<SalaryRegistrationDataExtended>> doLeaderSalaryPulls()
        {
            var start = DateTimeOffset.Now;
            List<SalaryRegistrationDataExtended> dtos = await _hrService.GetSalaryRegistrationsByEmployees(_session.OrganisationId, 0, _session.JwtToken, _session.IsBgUser);
            _auditProvider.Log("SYNC", $"Received {dtos.Count} employee registrations from Galbemex");
            _auditProvider.Log("Employee registrations performance: ", $"{(DateTimeOffset.Now - start).Seconds} seconds", false);
            return dtos;
        }

        private async Task<List<AbsenceRegistrationDataExtended>> doLeaderAbsencePulls()
        {
            var start = DateTimeOffset.Now;
            List<AbsenceRegistrationDataExtended> dtos = await _hrService.GetAbsenceRegistrationsByEmployees(_session.OrganisationId, 0, _session.JwtToken, _session.IsBgUser);
            _auditProvider.Log("SYNC", $"Received {dtos.Count} employee registrations from Galbemex");
            _auditProvider.Log("Employee registrations performance: ", $"{(DateTimeOffset.Now - start).Seconds} seconds", false);
            return dtos;
        }

        /// <summary>
        /// Organisation-wide salary types, later upserted by doWriteEmployeeSalaryTypes.
        /// </summary>
        private async Task<List<ApiSalaryType>> doLeaderSalaryTypes()
        {
            var start = DateTimeOffset.Now;
            List<ApiSalaryType> dtos = await _hrService.GetAllSalaryTypesInOrganisation(_session.OrganisationId, _session.JwtToken, _session.IsBgUser);
            _auditProvider.Log("SYNC", $"Received {dtos.Count} employee SALARY TYPE from Galbemex");
            _auditProvider.Log("Salary type pull performance: ", $"{(DateTimeOffset.Now - start).Seconds} seconds", false);
            return dtos;
        }
        /// <summary>
        /// Organisation-wide absence types from the absence service, requested with the session's
        /// employee id as well.
        /// </summary>
        private async Task<List<AbsenceTypeDto>> doLeaderAbsenceTypes()
        {
            var start = DateTimeOffset.Now;
            List<AbsenceTypeDto> dtos = await _absenceService.GetAllAbsenceTypesInOrganisation(_session.OrganisationId, _session.HrEmployeeId, _session.JwtToken, _session.IsBgUser);
            _auditProvider.Log("SYNC", $"Received {dtos.Count} employee registrations from Galbemex");
            _auditProvider.Log("Employee registrations performance: ", $"{(DateTimeOffset.Now - start).Seconds} seconds", false);
            return dtos;
        }

        /// <summary>
        /// Returns an empty list when the API returns null or nothing, so callers can test Any()
        /// without a null check.
        /// </summary>
        private async Task<List<RealTimeSaldiDTO>> GetRTSFromApi()
        {
            // Selects payroll setup 1 for finance sessions and 0 for all others.
            int payrollSetupId = _session.IsFinance ? 1 : 0;
            List<RealTimeSaldiDTO> dtos = await _hrService.GetRealTimeSaldi(_session.HrEmployeeId, _session.OrganisationId, payrollSetupId, _session.JwtToken, _session.IsBgUser);
            if (dtos != null && dtos.Any())
            {
                _auditProvider.Log("SYNC", $"Recieved {dtos.Count} balances from Galbemex");
                return dtos;
            }
            return new List<RealTimeSaldiDTO>();
        }

        private async Task<List<AbsenceTypeDto>> GetAbsenceTypesFromApi()
        {
            List<AbsenceTypeDto> dtos = await _absenceService.GetAbsenceTypes(_session.OrganisationId, _session.HrEmployeeId, _session.JwtToken, _session.IsBgUser);
            _auditProvider.Log("SYNC", $"Received {dtos.Count} absence types from Galbemex");
            return dtos;
        }

        /// <summary>
        /// May return null; the log counts null as 0, but the list is handed to WritePullsToRealm
        /// as received.
        /// </summary>
        private async Task<List<ApiSalaryType>> SalaryTypesFromApi()
        {
            var types = await _hrService.GetSalaryTypes(_session.OrganisationId, _session.HrEmployeeId, _session.JwtToken, _session.IsBgUser);
            _auditProvider.Log("SYNC", $"Received {types?.Count ?? 0} absences from Galbemex");
            return types;
        }

        /// <summary>
        /// A null result is passed on; WritePullsToRealm skips its absence loop when the list is
        /// null.
        /// </summary>
        private async Task<List<AbsenceGroupDto>> GetAbsencesFromApi()
        {
            var dtos = await _absenceService.GetAbsences(_session.OrganisationId, _session.HrEmployeeId, _session.JwtToken, _session.IsBgUser, _session.HrUserId);
            _auditProvider.Log("SYNC", $"Received {dtos?.Count ?? 0} absences from Galbemex");
            return dtos;
        }

        /// <summary>
        /// The logged count is salaries.Data.Count, with null at either level counted as 0.
        /// </summary>
        private async Task<SalaryRegistration> GetSalaryEntriesFromApi()
        {
            var salaries = await _hrService.GetSalaries(_session.OrganisationId, _session.HrEmployeeId, _session.JwtToken, _session.IsBgUser);
            _auditProvider.Log("SYNC", $"Received {salaries?.Data?.Count ?? 0} absences from Galbemex");
            return salaries;
        }

        /// <summary>
        /// Projects are fetched for every user, independent of feature access.
        /// </summary>
        private async Task<List<ProjectDto>> GetProjectsFromApi()
        {
            var dtos = await _absenceService.GetProjects(_session.OrganisationId, _session.HrEmployeeId, _session.JwtToken, _session.IsBgUser, _session.HrUserId);
            _auditProvider.Log("SYNC", $"Received {dtos?.Count ?? 0} projects from Galbemex");
            return dtos;
        }

        /// <summary>
        /// Replaces every realtime balance inside one transaction: the three balance tables are
        /// emptied and rebuilt from the response. Returns true only after a commit. An empty list
        /// returns false before any write, so the stored balances are kept; an exception rolls
        /// back, restoring the old rows, and is logged instead of thrown.
        /// </summary>
        private bool WriteRTSToRealm(
            Realm realm,
            List<RealTimeSaldiDTO> dtos)
        {
            if (dtos.Any())
            {
                using (var transaction = realm.BeginWrite())
                {
                    try
                    {
                        // Sub-categories, sub-balances and balances are all removed before any new
                        // rows are added, so no row from a previous pull survives a successful
                        // commit.
                        realm.RemoveAll<RealTimeSetupSubCategory>();
                        realm.RemoveAll<RealTimeSubBalance>();
                        realm.RemoveAll<RealTimeBalance>();

                        // the setups we get back
                        foreach (var payrollsetup in dtos)
                        {
                            foreach (BalanceGroup balanceGroup in payrollsetup.BalanceGroups)
                            {
                                // One RealTimeBalance per balance group, across all payroll setups
                                // in the response.
                                var realTimeBalance = RealTimeBalanceFactory.Create(balanceGroup);

                                foreach (var subBalanceGroup in balanceGroup.SubBalanceGroups)
                                {
                                    // With more than one period group, one sub-balance is built
                                    // per period and filled from it by RealTimeSubBalanceFactory;
                                    // with zero or one period group, a single sub-balance comes
                                    // from the group itself and no period values are applied. A
                                    // group with periods of type 1 and 2 thus yields a
                                    // CurrentPeriod and a NextPeriod sub-balance.
                                    var hasPeriodGroups = subBalanceGroup.PeriodGroups.Count > 1;
                                    if (hasPeriodGroups)
                                    {
                                        foreach (var periodGroup in subBalanceGroup.PeriodGroups)
                                        {
                                            // A fresh sub-balance is created for each period,
                                            // because RealTimeSubBalanceFactory modifies and
                                            // returns the object it is given.
                                            var subBalance = RealTimeBalanceFactory.Create(subBalanceGroup, balanceGroup.BalanceUnit);
                                            realTimeBalance.RealTimeSubBalances.Add(RealTimeSubBalanceFactory(subBalance, periodGroup));
                                        }
                                    }
                                    else
                                    {
                                        var subBalance = RealTimeBalanceFactory.Create(subBalanceGroup, balanceGroup.BalanceUnit);
                                        realTimeBalance.RealTimeSubBalances.Add(subBalance);
                                    }

                                }
                                // Adding the balance also stores the sub-balances linked through
                                // its RealTimeSubBalances list.
                                realm.Add(realTimeBalance);
                            }
                        }

                        transaction.Commit();
                        return true;
                    }
                    catch (Exception e)
                    {
                        transaction.Rollback();
                        _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not write RTS to realm.", false, e);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Copies one period's planned and remaining totals onto the sub-balance and sets its type:
        /// PeriodType 1 gives CurrentPeriod, 2 gives NextPeriod, and any other value leaves the
        /// type the factory gave it. The object passed in is modified and the same object is
        /// returned.
        /// </summary>
        internal static RealTimeSubBalance RealTimeSubBalanceFactory(RealTimeSubBalance sub, PeriodGroup period)
        {
            sub.TotalPlanned = period.Planned;
            sub.TotalRemaining = period.Remaining;
            switch (period.PeriodType)
            {
                case 1:
                    sub.SubBalanceType = SubBalanceType.CurrentPeriod;
                    break;
                case 2:
                    sub.SubBalanceType = SubBalanceType.NextPeriod;
                    break;
            }
            return sub;
        }

        /// <summary>
        /// Writes the user's own pull in one transaction and returns true on commit. Types are
        /// upserted before entries because WriteAbsencesToRealm and createSalaryEntryFromAttributes
        /// look up AbsenceType and SalaryType in the realm, and queries inside the write see the
        /// new rows. Any exception, such as a non-numeric absence code reaching int.Parse or a null
        /// salary type list, rolls back every change and returns false after logging.
        /// </summary>
        private bool WritePullsToRealm(
            Realm realm,
            List<AbsenceTypeDto> absenceTypeDTOs,
            List<ApiSalaryType> salaryTypeDTOs,
            List<AbsenceGroupDto> absenceDTOs,
            SalaryRegistration salaryEntryDTOs,
            List<ProjectDto> projectDTOs)
        {
            // One timestamp for the whole write: every upserted type gets it as LastUpdated, and
            // the sweeps below remove types whose LastUpdated is older.
            var now = DateTimeOffset.Now;
            using (var transaction = realm.BeginWrite())
            {
                try
                {

                    foreach (var dto in absenceTypeDTOs)
                    {
                        // Only absence codes that AbsenceCodesLookup knows for the session's
                        // finance flag are stored; others are skipped and, not being refreshed,
                        // fall to the sweep below.
                        if (AbsenceCodesLookup.HasAbsenceCode(int.Parse(dto.Code), _session.IsFinance))
                        {
                            // Units of "0" map to Hours and any other value to Days.
                            var absenceType = new AbsenceType
                            {
                                AbsenceCode = int.Parse(dto.Code),
                                Name = dto.Name,
                                ResourceType = dto.Units == "0" ? ResourceType.Hours : ResourceType.Days,
                                LastUpdated = now,
                                Group = AbsenceCodesLookup.Get(int.Parse(dto.Code), _session.IsFinance)
                            };

                            // Reusing the stored Id for the same AbsenceCode turns the Add with
                            // update true into an update of that row instead of a second row for
                            // the code.
                            var id = realm.All<AbsenceType>().FirstOrDefault(x => x.AbsenceCode == absenceType.AbsenceCode)?.Id;
                            if (!String.IsNullOrEmpty(id))
                            {
                                absenceType.Id = id;
                            }
                            realm.Add(absenceType, true);
                        }
                    }

                    // Sweep: any AbsenceType not refreshed in this write, because it was missing
                    // from the response or filtered out, is deleted.
                    realm.RemoveRange(realm.All<AbsenceType>().Where(e => e.LastUpdated < now));

                    foreach (var dto in salaryTypeDTOs)
                    {
                        
                        // Types that require an unsupported field are skipped entirely and so fall
                        // to the salary type sweep below.
                        if(dto.Options.HasAnyUnsupportedCodeAsRequired())
                        {
                            continue;
                        }

                        // Only types allowing an amount or units are kept. Amount wins when both
                        // are allowed; a type allowing units only becomes Hours.
                        if ((dto.Options.HasAmount != SalaryCodeFieldOption.Forbidden || dto.Options.HasUnits != SalaryCodeFieldOption.Forbidden))
                        {
                            var salaryType = new SalaryType
                            {
                                Code = dto.Code,
                                Name = dto.Description,
                                LastUpdated = now,
                                ResourceType = dto.Options.HasAmount != SalaryCodeFieldOption.Forbidden ? ResourceType.Amount :
                                    dto.Options.HasUnits != SalaryCodeFieldOption.Forbidden ? ResourceType.Hours : ResourceType.None
                            };
                            // Salary code 9011 is always stored as Both, whatever its options say.
                            if ((salaryType.Code.Equals(9011))) salaryType.ResourceType = ResourceType.Both;
                            
                            // Upsert by Code, in the same way as absence types.
                            var id = realm.All<SalaryType>().FirstOrDefault(x => x.Code == salaryType.Code)?.Id;
                            if (!String.IsNullOrEmpty(id))
                            {
                                salaryType.Id = id;
                            }
                            realm.Add(salaryType, true);
                        }
                    }

                    // Same sweep for salary types: those not refreshed in this write are removed.
                    realm.RemoveRange(realm.All<SalaryType>().Where(e => e.LastUpdated < now));

                    // Projects are upserted by ProjectId with their permitted absence and salary
                    // codes; unlike the types, projects missing from the response are not removed.
                    foreach (var dto in projectDTOs)
                    {
                        var project = new Project
                        {
                            ProjectId = dto.ProjectId,
                            ProjectNumber = dto.ProjectNumber,
                            Name = dto.Name,
                            StartDate = dto.StartDate,
                            EndDate = dto.EndDate,
                        };

                        foreach (ProjectDto.AbsenceType absenceType in dto.AbsenceTypes)
                        {
                            project.AbsenceCodes.Add(new ProjectAbsence { Code = absenceType.Code });
                        }
                        foreach (ProjectDto.Variable variable in dto.Variables)
                        {
                            project.SalaryCodes.Add(new ProjectSalary { Code = variable.Code });
                        }

                        var id = realm.All<Project>().FirstOrDefault(x => x.ProjectId == dto.ProjectId)?.Id;
                        if (!String.IsNullOrEmpty(id))
                        {
                            project.Id = id;
                        }

                        realm.Add(project, true);
                    }

                    // Pulled absences replace local ones: entries with no pending SyncAction and
                    // no SyncFailed status are deleted before the server's copies are added, while
                    // entries waiting to be pushed or marked failed stay.
                    var vacationEntries = realm.All<VacationEntry>().Where(entry => entry._SyncAction == (int)SyncAction.None && entry._SyncStatus != (int)SyncStatus.SyncFailed);
                    realm.RemoveRange(vacationEntries);

                    var sickleaveEntries = realm.All<SickLeaveEntry>().Where(entry => entry._SyncAction == (int)SyncAction.None && entry._SyncStatus != (int)SyncStatus.SyncFailed);
                    realm.RemoveRange(sickleaveEntries);

                    var companyAbsenceEntries = realm.All<CompanyAbsenceEntry>().Where(entry => entry._SyncAction == (int)SyncAction.None && entry._SyncStatus != (int)SyncStatus.SyncFailed);
                    realm.RemoveRange(companyAbsenceEntries);

                    // A null absence list is skipped, which still leaves the local absences
                    // deleted just above.
                    if (absenceDTOs != null)
                    {
                        foreach (AbsenceGroupDto absenceGroupDto in absenceDTOs)
                        {
                            WriteAbsencesToRealm(realm, absenceGroupDto);
                        }
                    }

                    // The same rule applies to salary entries: untouched, non-failed rows are
                    // replaced by the pulled registrations.
                    var salaryEntries = realm.All<SalaryEntry>().Where(entry => entry._SyncAction == (int)SyncAction.None && entry._SyncStatus != (int)SyncStatus.SyncFailed);
                    realm.RemoveRange(salaryEntries);

                    if (salaryEntryDTOs.Data != null)
                    {
                        foreach (SalaryRegistrationData dto in salaryEntryDTOs.Data)
                        {
                            // Registrations whose Type is "Error" are not written.
                            if (dto.Type != "Error")
                            {
                                WriteSalariesToRealm(realm, dto.Attributes);
                            }
                        }
                    }

                    transaction.Commit();
                    return true;
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not write absence/types to realm.", false, e);
                }
                return false;
            }
        }

        /// <summary>
        /// Adds one local entry per registration in an absence group; it calls realm.Add, so it
        /// must run inside an open write transaction. It is used by the full pull and after each
        /// successful post in PushPendingCreations. The group's code must pass AbsenceCodesLookup
        /// and match a stored AbsenceType, otherwise nothing is written and a log line is made.
        /// </summary>
        private void WriteAbsencesToRealm(Realm realm, AbsenceGroupDto dto)
        {
            var now = DateTimeOffset.Now;
            if (AbsenceCodesLookup.HasAbsenceCode(int.Parse(dto.Type.Code), _session.IsFinance))
            {
                var group = AbsenceCodesLookup.Get(int.Parse(dto.Type.Code), _session.IsFinance);
                var absenceType = realm.All<AbsenceType>().FirstOrDefault(x => x.AbsenceCode == int.Parse(dto.Type.Code));
                // The project is matched on ProjectNumber and stays null when none matches, in
                // which case entries are written without a project.
                var project = realm.All<Project>().FirstOrDefault(x => x.ProjectNumber == dto.ProjectId);

                if (absenceType == null)
                {
                    _auditProvider.Log("SYNC", "Absence uses absence type not found in db. Skipping");
                    return;
                }

                switch (group)
                {
                    case AbsenceGroup.Vacation:
                        // Each registration becomes its own VacationEntry sharing the group's
                        // GroupId, status, comment and type; FromTime and ToTime are the local
                        // time of day of the registration's start and end. A null Status maps to
                        // Unhandled, any other string goes through Enum.Parse, which throws for a
                        // name not in ApprovalStatus and so aborts the enclosing transaction.
                        foreach (var registration in dto.Registrations)
                        {
                            realm.Add(new VacationEntry(null, dto.GroupId)
                            {
                                ResourceType = absenceType.ResourceType,
                                ApprovalStatus = dto.Status != null ? Enum.Parse<ApprovalStatus>(dto.Status) : ApprovalStatus.Unhandled,
                                FromDate = registration.StartDate,
                                ToDate = registration.EndDate,
                                FromTime = registration.StartDate.ToLocalTime().TimeOfDay,
                                ToTime = registration.EndDate.ToLocalTime().TimeOfDay,
                                Updated = dto.UpdatedDate ?? now,
                                TimeValue = (float)registration.Duration,
                                SyncStatus = SyncStatus.Synced,
                                Remark = dto.Comment,
                                AbsenceType = absenceType,
                                Project = project
                            }, false);
                        }
                        break;

                    case AbsenceGroup.SickLeave:
                        // Same mapping as for vacation, creating SickLeaveEntry rows.
                        foreach (var registration in dto.Registrations)
                        {
                            realm.Add(new SickLeaveEntry(null, dto.GroupId)
                            {
                                ResourceType = absenceType.ResourceType,
                                ApprovalStatus = dto.Status != null ? Enum.Parse<ApprovalStatus>(dto.Status) : ApprovalStatus.Unhandled,
                                FromDate = registration.StartDate,
                                ToDate = registration.EndDate,
                                FromTime = registration.StartDate.ToLocalTime().TimeOfDay,
                                ToTime = registration.EndDate.ToLocalTime().TimeOfDay,
                                Updated = dto.UpdatedDate ?? now,
                                SyncStatus = SyncStatus.Synced,
                                TimeValue = (float)registration.Duration,
                                Remark = dto.Comment,
                                AbsenceType = absenceType,
                                Project = project
                            }, false);
                        }
                        break;

                    case AbsenceGroup.CompanyAbsence:
                        foreach (var registration in dto.Registrations)
                        {
                            var fromDate = registration.StartDate;
                            var toDate = registration.EndDate;
                            // For a company absence that starts and ends on the same date, the
                            // group's own start and end replace each registration's dates. Times
                            // always come from the group: a group from 08:00 to 12:00 gives every
                            // entry 08:00 to 12:00 in local time, and a group without EndDate gets
                            // ToTime zero.
                            if (dto.EndDate.HasValue && dto.StartDate.Date == dto.EndDate.Value.Date)
                            {
                                fromDate = dto.StartDate;
                                toDate = dto.EndDate.Value;
                            }

                            realm.Add(new CompanyAbsenceEntry(null, dto.GroupId)
                            {
                                ResourceType = absenceType.ResourceType,
                                ApprovalStatus = dto.Status != null ? Enum.Parse<ApprovalStatus>(dto.Status) : ApprovalStatus.Unhandled,
                                FromDate = fromDate,
                                ToDate = toDate,
                                FromTime = dto.StartDate.ToLocalTime().TimeOfDay,
                                ToTime = dto.EndDate.HasValue ? dto.EndDate.Value.ToLocalTime().TimeOfDay : TimeSpan.Zero,
                                Updated = dto.UpdatedDate ?? now,
                                SyncStatus = SyncStatus.Synced,
                                TimeValue = (float)registration.Duration,
                                Remark = dto.Comment,
                                AbsenceType = absenceType,
                                Project = project
                            }, false);
                        }
                        break;

                    // Groups that the lookup maps to any other absence group are logged and
                    // skipped.
                    default:
                        _auditProvider.Log("SYNC", "Received unsupported type. Skipping");
                        break;
                }
            }
            else
            {
                _auditProvider.Log("SYNC", $"Not allowed to add absence with code {dto.Type.Code} to realm db");
            }
        }

        /// <summary>
        /// Builds an unmanaged SalaryEntry from a pulled or returned registration without writing
        /// it. It returns false with toSave null when no SalaryType matches SalaryId, when
        /// ApprovalStatus is null, or when no element carries an Amount or Units value; otherwise
        /// the builder fills the entry with its type and a project that is null when ProjectId is
        /// unset or unmatched.
        /// </summary>
        private bool createSalaryEntryFromAttributes(Realm realm, SalaryRegistrationDTO attributes, out SalaryEntry toSave)
        {
            toSave = null;
            // The stored Code is cast to long for the comparison with SalaryId.
            var salaryType = realm.All<SalaryType>().FirstOrDefault(x => (long)x.Code == attributes.SalaryId);
            var supportsAmountOrUnits = attributes.SalaryRegistrationElements.Any(x =>
                x.SalaryRegistrationElementType == SalaryRegistrationElementType.Amount ||
                x.SalaryRegistrationElementType == SalaryRegistrationElementType.Units);

            Project project = null;
            if (attributes.ProjectId.HasValue)
            {
                project = realm.All<Project>().FirstOrDefault(x => x.ProjectId == attributes.ProjectId);
            }

            if (salaryType == null)
            {
                _auditProvider.Log("SYNC", $"Could not add salary with salary Id {attributes.SalaryId}, as no corresponding salary type was found.");
                return false;
            }
            if (!attributes.ApprovalStatus.HasValue)
            {
                _auditProvider.Log("SYNC", $"Could not add salary with salary Id {attributes.SalaryId}, as the approval status is set to NULL.");
                return false;
            }
            if (!supportsAmountOrUnits)
            {
                _auditProvider.Log("SYNC", $"Could not add salary with salary Id {attributes.SalaryId}, as it has supports neither Amount nor Units.");
                return false;
            }

            toSave = new SalaryRegistrationBuilder(attributes)
                .WithProject(project)
                .WithType(salaryType)
                .Build();
            return true;
        }

        /// <summary>
        /// The caller must hold a write transaction; entries rejected by
        /// createSalaryEntryFromAttributes are skipped after their log line.
        /// </summary>
        private void WriteSalariesToRealm(Realm realm, SalaryRegistrationDTO attributes)
        {
            if (createSalaryEntryFromAttributes(realm, attributes, out var toSave))
            {
                realm.Add(toSave, false);
            }
        }

        /// <summary>
        /// Writes the approver's team data in one transaction: employee salary and absence types
        /// are upserted first, untouched employee entries are removed, then the pulled
        /// registrations are added. Any exception, including a null list from a fetch, rolls the
        /// whole write back and is logged, not thrown, so WriteSynchronizationPullsToRealm carries
        /// on.
        /// </summary>
        private bool WriteLeaderPullsToRealm(Realm realm, List<SalaryRegistrationDataExtended> employeeRegs, List<ApiSalaryType> employeeSalaryType, List<AbsenceTypeDto> employeeAbsenceTypes, List<AbsenceRegistrationDataExtended> employeeAbsenceRegistrations)
        {
            using (var transaction = realm.BeginWrite())
            {
                try
                {
                    doWriteEmployeeSalaryTypes(realm, employeeSalaryType);
                    doWriteEmployeeAbsenceTypes(realm, employeeAbsenceTypes);

                    // Clean out unchanged data.
                    var unchangedEmployeeSalaries = realm.All<EmployeeSalaryEntry>().Where(entry => entry._SyncAction == (int)SyncAction.None && entry._SyncStatus != (int)SyncStatus.SyncFailed);
                    // As with the user's own entries, approval changes still waiting to be pushed
                    // and rows marked SyncFailed are kept.
                    realm.RemoveRange(unchangedEmployeeSalaries);
                    var unchangedEmployeeAbsences = realm.All<EmployeeAbsenceEntry>().Where(entry => entry._SyncAction == (int)SyncAction.None && entry._SyncStatus != (int)SyncStatus.SyncFailed);
                    realm.RemoveRange(unchangedEmployeeAbsences);

                    // Types are written first so the lookups in the per-entry writers find them.
                    WriteEmployeeSalaryToRealm(realm, employeeRegs);
                    WriteEmployeeAbsenceToRealm(realm, employeeAbsenceRegistrations);

                    transaction.Commit();
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not write absence/types to realm.", false, e);
                }
                return false;
            }
        }

        /// <summary>
        /// Rows whose Type is "Error" are skipped.
        /// </summary>
        private void WriteEmployeeSalaryToRealm(Realm realm, List<SalaryRegistrationDataExtended> employeeRegistrations)
        {
            foreach (SalaryRegistrationDataExtended dto in employeeRegistrations)
            {
                if (dto.Type != "Error")
                {
                    WriteEmployeeSalariesToRealm(realm, dto);
                }
            }
        }

        private void WriteEmployeeAbsenceToRealm(Realm realm, List<AbsenceRegistrationDataExtended> employeeRegistrations)
        {
            foreach (AbsenceRegistrationDataExtended dto in employeeRegistrations)
            {
                // Rows with no absence elements are skipped here because
                // WriteEmployeeAbsencesToRealm reads the first element's type code.
                if (dto.Type != "Error" && dto.Attributes.AbsenceRegistrationElements.Count > 0)
                {
                    WriteEmployeeAbsencesToRealm(realm, dto);
                }
            }
        }

        /// <summary>
        /// Upserts organisation salary types by Code. Unlike the user's own types, none are
        /// filtered out or swept: Amount when an amount is allowed, otherwise Units, even when
        /// units are forbidden too.
        /// </summary>
        private void doWriteEmployeeSalaryTypes(Realm realm, List<ApiSalaryType> salaryTypes)
        {
            var now = DateTimeOffset.Now;
            foreach (var dto in salaryTypes)
            {
                var salaryType = new EmployeeSalaryType
                {
                    Code = dto.Code,
                    Name = dto.Description,
                    LastUpdated = now,
                    ResourceType = dto.Options.HasAmount != SalaryCodeFieldOption.Forbidden ? ResourceType.Amount : ResourceType.Units
                };

                var id = realm.All<EmployeeSalaryType>().FirstOrDefault(x => x.Code == salaryType.Code)?.Id;
                if (!String.IsNullOrEmpty(id))
                {
                    salaryType.Id = id;
                }
                realm.Add(salaryType, true);
            }
        }

        /// <summary>
        /// Upserts every organisation absence type by Code without the AbsenceCodesLookup filter or
        /// a sweep; Units "0" maps to Hours, anything else to Days, and a non-numeric code throws
        /// and rolls back the leader write.
        /// </summary>
        private void doWriteEmployeeAbsenceTypes(Realm realm, List<AbsenceTypeDto> absenceTypes)
        {
            var now = DateTimeOffset.Now;
            foreach (var dto in absenceTypes)
            {
                var absenceType = new EmployeeAbsenceType()
                {
                    Code = int.Parse(dto.Code),
                    Name = dto.Name,
                    ResourceType = dto.Units == "0" ? ResourceType.Hours : ResourceType.Days,
                    LastUpdated = now
                };

                var id = realm.All<EmployeeAbsenceType>().FirstOrDefault(x => x.Code == absenceType.Code)?.Id;
                if (!String.IsNullOrEmpty(id))
                {
                    absenceType.Id = id;
                }
                realm.Add(absenceType, true);
            }
        }

        /// <summary>
        /// Adds one employee salary entry linked to its EmployeeSalaryType and, when ProjectId is
        /// set and matches, its Project; a registration whose SalaryId has no type is logged and
        /// skipped.
        /// </summary>
        private void WriteEmployeeSalariesToRealm(Realm realm, SalaryRegistrationDataExtended data)
        {
            Project project = null;
            if (data.Attributes.ProjectId.HasValue)
            {
                project = realm.All<Project>().FirstOrDefault(x => x.ProjectId == data.Attributes.ProjectId);
            }

            EmployeeSalaryType type = realm.All<EmployeeSalaryType>().FirstOrDefault(x => (long)x.Code == data.Attributes.SalaryId);
            if (type != null)
            {
                var entry = new EmployeeSalaryRegistrationBuilder(data)
                    .WithProject(project)
                    .WithType(type)
                    .Build();
                realm.Add(entry, false);
            }
            else
            {
                _auditProvider.Log("SYNC", $"Could not add salary with salary Id {data.Attributes.SalaryId}, as no corresponding salary type was found.");
            }
        }

        /// <summary>
        /// Adds one employee absence entry. Its type comes from the first registration element's
        /// code, looked up among EmployeeAbsenceType rows and, failing that, among the user's own
        /// AbsenceType rows.
        /// </summary>
        private void WriteEmployeeAbsencesToRealm(Realm realm, AbsenceRegistrationDataExtended data)
        {
            Project project = null;
            if (data.Attributes.ProjectId != null)
            {
                try
                {
                    // ProjectId arrives as a string; any exception from parsing or the lookup is
                    // swallowed, leaving the entry without a project.
                    project = realm.All<Project>().FirstOrDefault(x => x.ProjectId == int.Parse(data.Attributes.ProjectId));
                }
                catch (Exception) { }
            }

            EmployeeAbsenceType type = realm.All<EmployeeAbsenceType>().FirstOrDefault(x => x.Code == data.Attributes.AbsenceRegistrationElements.First().AbsenceTypeCode);
            if (type == null)
            {
                // Fallback: an unmanaged EmployeeAbsenceType is built from the matching
                // AbsenceType, reusing that type's Id, name and resource type.
                var codeType = realm.All<AbsenceType>().FirstOrDefault(x => x.AbsenceCode == data.Attributes.AbsenceRegistrationElements.First().AbsenceTypeCode);
                if (codeType != null)
                {
                    type = new EmployeeAbsenceType() { Code = codeType.AbsenceCode, Name = codeType.Name, Id = codeType.Id, ResourceType = codeType.ResourceType };
                }
            }
            if (type != null)
            {
                // The builder also receives the session's finance flag.
                var entry = new EmployeeAbsenceRegistrationBuilder(data, _session.IsFinance)
                    .WithProject(project)
                    .WithType(type)
                    .Build();
                realm.Add(entry, false);
            }
            else
            {
                _auditProvider.Log("SYNC", $"Could not add absence with absence group Id {data.Attributes.GroupId}, as no corresponding absence type code was found.");
            }
        }

        /// <summary>
        /// Pushes local removals and edits to the server entry by entry, returning true if at least
        /// one delete call succeeded. Absence and salary entries flagged Delete or Update are
        /// deleted on the server; a Delete entry is then removed locally, and an Update entry is
        /// re-flagged for creation so PushPendingCreations posts the new version. Employee entries
        /// flagged Update send the approval change and are removed locally on success. Each local
        /// change commits in its own transaction; cancellation is rethrown and other failures are
        /// logged per entry.
        /// </summary>
        private async Task<bool> PushPendingDeletions(Realm realm)
        {
            bool ok = false;

            // Update is handled here too: an edited absence is sent as a delete of its whole
            // group, followed later by a fresh post.
            var sickleaveEntries = realm.All<SickLeaveEntry>().Where(entry => entry._SyncAction == (int)SyncAction.Delete || entry._SyncAction == (int)SyncAction.Update);
            foreach (var entry in sickleaveEntries)
            {
                try
                {
                    AbsenceDeleteRequest deleteAbsence = new AbsenceDeleteRequest()
                    {
                        GroupId = entry.GroupId,
                        EmployeeId = _session.HrEmployeeId
                    };
                    var deleted = await _absenceService.DeleteAbsenceGroup(_session.OrganisationId, _session.HrEmployeeId, deleteAbsence, _session.JwtToken, _session.IsBgUser, _session.HrUserId);
                    // A false result from DeleteAbsenceGroup leaves the entry and its flags
                    // unchanged, so the next pass tries again.
                    ok |= deleted;
                    if (deleted)
                    {
                        // Only Delete and Update reach this switch, because the query above
                        // selects just those two actions.
                        switch (entry.SyncAction)
                        {
                            case SyncAction.Delete:
                                using (var transaction = realm.BeginWrite())
                                {
                                    try
                                    {
                                        realm.Remove(entry);
                                        transaction.Commit();
                                    }
                                    catch (Exception e)
                                    {
                                        transaction.Rollback();
                                        _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not remove absence from realm", false, e);
                                    }
                                }
                                break;

                            case SyncAction.Update:
                                using (var transaction = realm.BeginWrite())
                                {
                                    try
                                    {
                                        // FlagForCreate turns the update into a pending creation,
                                        // which is why deletions are pushed before creations in
                                        // PushSyncRegistrations.
                                        entry.FlagForCreate();
                                        transaction.Commit();
                                    }
                                    catch (Exception e)
                                    {
                                        transaction.Rollback();
                                        _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not flag absence for delete => create in realm", false, e);
                                    }
                                }
                                break;
                        }
                    }

                }
                catch (TaskCanceledException) { throw; }
                catch (Exception e)
                {
                    // For sick leave a thrown error is only logged; the entry keeps its flags for
                    // the next pass.
                    _auditProvider.LogToRealm(AuditType.UploadFailure, "Could not delete sickleave absense entry on server", false, e);
                }
            }

            // Vacation entries follow the sick leave steps exactly.
            var vacationEntries = realm.All<VacationEntry>().Where(entry => entry._SyncAction == (int)SyncAction.Delete || entry._SyncAction == (int)SyncAction.Update);
            foreach (var entry in vacationEntries)
            {
                try
                {
                    AbsenceDeleteRequest deleteAbsence = new AbsenceDeleteRequest()
                    {
                        EmployeeId = _session.HrEmployeeId,
                        GroupId = entry.GroupId
                    };
                    var deleted = await _absenceService.DeleteAbsenceGroup(_session.OrganisationId, _session.HrEmployeeId, deleteAbsence, _session.JwtToken, _session.IsBgUser, _session.HrUserId);
                    ok |= deleted;
                    if (deleted)
                    {
                        switch (entry.SyncAction)
                        {
                            case SyncAction.Delete:
                                using (var transaction = realm.BeginWrite())
                                {
                                    try
                                    {
                                        realm.Remove(entry);
                                        transaction.Commit();
                                    }
                                    catch (Exception e)
                                    {
                                        transaction.Rollback();
                                        _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not remove absence from realm", false, e);
                                    }
                                }
                                break;

                            case SyncAction.Update:
                                using (var transaction = realm.BeginWrite())
                                {
                                    try
                                    {
                                        entry.FlagForCreate();
                                        transaction.Commit();
                                    }
                                    catch (Exception e)
                                    {
                                        transaction.Rollback();
                                        _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not flag absence for delete => create in realm", false, e);
                                    }
                                }
                                break;
                        }
                    }
                }
                catch (TaskCanceledException) { throw; }
                catch (Exception e)
                {
                    // As with sick leave, a vacation failure is only logged and the entry keeps
                    // its flags.
                    _auditProvider.LogToRealm(AuditType.UploadFailure, "Could not delete vacation entry on server", false, e);
                }
            }

            // Company absences follow the same steps, except that a thrown error also resets the
            // entry's status to NotSynced.
            var companyAbsenceEntries = realm.All<CompanyAbsenceEntry>().Where(entry => entry._SyncAction == (int)SyncAction.Delete || entry._SyncAction == (int)SyncAction.Update);
            foreach (var entry in companyAbsenceEntries)
            {
                try
                {
                    AbsenceDeleteRequest deleteAbsence = new AbsenceDeleteRequest()
                    {
                        EmployeeId = _session.HrEmployeeId,
                        GroupId = entry.GroupId
                    };
                    var deleted = await _absenceService.DeleteAbsenceGroup(_session.OrganisationId, _session.HrEmployeeId, deleteAbsence, _session.JwtToken, _session.IsBgUser, _session.HrUserId);
                    ok |= deleted;
                    if (deleted)
                    {
                        switch (entry.SyncAction)
                        {
                            case SyncAction.Delete:
                                using (var transaction = realm.BeginWrite())
                                {
                                    try
                                    {
                                        realm.Remove(entry);
                                        transaction.Commit();
                                    }
                                    catch (Exception e)
                                    {
                                        transaction.Rollback();
                                        _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not remove absence from realm", false, e);
                                    }
                                }
                                break;

                            case SyncAction.Update:
                                using (var transaction = realm.BeginWrite())
                                {
                                    try
                                    {
                                        entry.FlagForCreate();
                                        transaction.Commit();
                                    }
                                    catch (Exception e)
                                    {
                                        transaction.Rollback();
                                        _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not flag absence for delete => create in realm", false, e);
                                    }
                                }
                                break;
                        }
                    }
                }
                catch (TaskCanceledException) { throw; }
                catch (Exception e)
                {
                    UpdateSyncStatusISyncableEntry(realm, entry);
                    _auditProvider.LogToRealm(AuditType.UploadFailure, "Could not delete sickleave absense entry on server", false, e);
                }
            }

            var salaryEntries = realm.All<SalaryEntry>().Where(entry => entry._SyncAction == (int)SyncAction.Delete || entry._SyncAction == (int)SyncAction.Update);
            foreach (var entry in salaryEntries)
            {
                try
                {
                    // Salary deletes send the group id and the entry's FileInfo, and only HTTP 200
                    // counts as success; any other status leaves the entry for a later pass.
                    HttpStatusCode deleteResult = await _hrService.DeleteSalary(_session.OrganisationId, _session.HrEmployeeId, entry.GroupId, entry.FileInfo, _session.JwtToken, _session.IsBgUser);
                    ok |= deleteResult == HttpStatusCode.OK;

                    if (deleteResult == HttpStatusCode.OK)
                        switch (entry.SyncAction)
                        {
                            case SyncAction.Delete:
                                using (var transaction = realm.BeginWrite())
                                {
                                    try
                                    {
                                        realm.Remove(entry);
                                        transaction.Commit();
                                    }
                                    catch (Exception e)
                                    {
                                        transaction.Rollback();
                                        _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not remove absence from realm", false, e);
                                    }
                                }
                                break;

                            case SyncAction.Update:
                                using (var transaction = realm.BeginWrite())
                                {
                                    try
                                    {
                                        entry.FlagForCreate();
                                        transaction.Commit();
                                    }
                                    catch (Exception e)
                                    {
                                        transaction.Rollback();
                                        _auditProvider.Log(AuditType.SyncFailure.ToString(), "Could not flag absence for delete => create in realm", false, e);
                                    }
                                }
                                break;
                        }
                }
                catch (TaskCanceledException) { throw; }
                catch (Exception e)
                {
                    // A thrown error resets the salary entry's status to NotSynced before logging.
                    UpdateSyncStatusISyncableEntry(realm, entry);
                    _auditProvider.Log(AuditType.UploadFailure.ToString(), "Could not delete sickleave absense entry on server", false, e);
                }
            }

            // Approvals on employee salary entries: only Update is pushed, and a successful call
            // removes the local row, which the next leader pull writes back from the server.
            var employeeSalaryRegistrations = realm.All<EmployeeSalaryEntry>().Where(entry => entry._SyncAction == (int)SyncAction.Update);
            foreach (var entry in employeeSalaryRegistrations)
            {
                try
                {
                    await _hrService.UpdateSalaryRegistration(_session.OrganisationId, _session.HrEmployeeId, _session.JwtToken, entry, _session.IsBgUser);
                    using (var transaction = realm.BeginWrite())
                    {
                        try
                        {
                            realm.Remove(entry);
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            transaction.Rollback();
                            _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not remove absence from realm", false, e);
                        }
                    }
                }
                catch (TaskCanceledException) { throw; }
                catch (Exception e)
                {
                    ok |= false;
                    using (var transaction = realm.BeginWrite())
                    {
                        try
                        {
                            // On failure the entry keeps its flag but is marked NotSynced, its
                            // approval is reset to Unhandled, and it gets a translated warning
                            // with a Danish fallback text.
                            entry.SetSyncStatus(SyncStatus.NotSynced, "");
                            entry.ChangeApprovalStatus(ApprovalStatus.Unhandled);
                            entry.SyncFailureMessage = _translationProvider.TokenToText("Approval.SyncFailedWarningMessage", "Fejl i synkronisering");
                            transaction.Commit();
                        }
                        catch (Exception err)
                        {
                            transaction.Rollback();
                            _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not update sync status on failed entry delete", false, err);
                        }
                        _auditProvider.Log(AuditType.UploadFailure.ToString(), "Could not delete sickleave absense entry on server", false, e);
                    }
                }
            }
            // Employee absence approvals use the same success and failure handling as the salary
            // approvals above. Neither approval loop sets ok on success, so a pass with only
            // approvals pending returns false.
            var employeeAbsenceApprovals = realm.All<EmployeeAbsenceEntry>().Where(entry => entry._SyncAction == (int)SyncAction.Update);
            foreach (var entry in employeeAbsenceApprovals)
            {
                try
                {
                    await _hrService.UpdateAbsenceRegistration(_session.OrganisationId, _session.HrEmployeeId, _session.JwtToken, entry, _session.IsBgUser);
                    using (var transaction = realm.BeginWrite())
                    {
                        try
                        {
                            realm.Remove(entry);
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            transaction.Rollback();
                            _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not remove absence from realm", false, e);
                        }
                    }
                }
                catch (TaskCanceledException) { throw; }
                catch (Exception e)
                {
                    ok |= false;
                    using (var transaction = realm.BeginWrite())
                    {
                        try
                        {
                            entry.SetSyncStatus(SyncStatus.NotSynced, "");
                            entry.ChangeApprovalStatus(ApprovalStatus.Unhandled);
                            entry.SyncFailureMessage = _translationProvider.TokenToText("Approval.SyncFailedWarningMessage", "Fejl i synkronisering");
                            transaction.Commit();
                        }
                        catch (Exception err)
                        {
                            transaction.Rollback();
                            _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not update sync status on failed entry delete", false, err);
                        }
                        _auditProvider.Log(AuditType.UploadFailure.ToString(), "Could not delete sickleave absense entry on server", false, e);
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// Marks an entry NotSynced with an empty message after a failed delete call. It opens its
        /// own write transaction, so callers must not already be inside one; a failure to write the
        /// status is logged, not thrown.
        /// </summary>
        private void UpdateSyncStatusISyncableEntry(Realm realm, IEntry entry)
        {
            using (var transaction = realm.BeginWrite())
            {
                try
                {
                    entry.SetSyncStatus(SyncStatus.NotSynced, "");
                    transaction.Commit();
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not update sync status on failed entry delete", false, e);
                }
            }
        }

        /// <summary>
        /// Overload for failed creations: marks the entry SyncFailed with errMsg, which also keeps
        /// it out of the deletion sweeps in the pull writers.
        /// </summary>
        private void UpdateSyncStatusISyncableEntry(Realm realm, IEntry entry, string errMsg)
        {
            using (var transaction = realm.BeginWrite())
            {
                try
                {
                    entry.SetSyncStatus(SyncStatus.SyncFailed, errMsg);
                    transaction.Commit();
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not update sync status on failed entry creation", false, e);
                }
            }
        }

        /// <summary>
        /// Posts locally created entries and replaces each with the server's returned version,
        /// returning true if any post or attachment upload succeeded. Absence entries are posted
        /// with the current realtime balances; salary entries upload their attachment first when
        /// they have one. A failed entry is marked SyncFailed with a message and the loop
        /// continues; cancellation is rethrown.
        /// </summary>
        private async Task<bool> PushPendingCreations(Realm realm)
        {
            bool ok = false;
            // Remaining balance per SetupCategoryId, as decimal, read once before any post and
            // passed to every absence request. ToDictionary throws on a repeated SetupCategoryId,
            // which aborts the whole method before any entry is posted.
            Dictionary<int, decimal> realtimeBalances = realm.All<RealTimeBalance>().ToDictionary(rtb => rtb.SetupCategoryId, rtb => (decimal)rtb.TotalRemaining);

            var sickleaveEntries = realm.All<SickLeaveEntry>().Where(entry => entry._SyncAction == (int)SyncAction.Create);
            _auditProvider.Log("SYNC", $"Posting {sickleaveEntries.Count()} sickleave entries to Galbemex");
            foreach (var entry in sickleaveEntries)
            {
                try
                {
                    AbsenceActionRequest absenceRequest = new AbsenceActionRequest().CopyFrom(_session.HrEmployeeId, entry, realtimeBalances);
                    AbsenceGroupDto absenceGroup = await _absenceService.PostAbsence(_session.OrganisationId, _session.HrEmployeeId, absenceRequest, _session.JwtToken, _session.IsBgUser, _session.HrUserId);
                    // Removing the local entry and writing the server's group share one
                    // transaction, so a failure while writing rolls back the removal as well. Such
                    // a failure comes after the server accepted the post; the rethrow sends it to
                    // the failure branch below.
                    using (var transaction = realm.BeginWrite())
                    {
                        try
                        {
                            realm.Remove(entry);
                            WriteAbsencesToRealm(realm, absenceGroup);
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            transaction.Rollback();
                            throw e;
                        }
                    }

                    ok = true;
                }
                catch (TaskCanceledException) { throw; }
                catch (Exception e)
                {
                    // GetErrorMessageFromJson returns the default it is given, so the stored
                    // message is the translated sick leave text, with a Danish fallback.
                    var defaultErrorMessage = _translationProvider.TokenToText("ServiceDispatcher.PushRegistrations.SickLeave", "Kunne ikke postere fravær");
                    var errMsg = GetErrorMessageFromJson(e.Message, defaultErrorMessage);

                    using (var transaction = realm.BeginWrite())
                    {
                        try
                        {
                            // SyncFailed keeps the entry through later pull sweeps, so the message
                            // stays attached to it.
                            entry.SetSyncStatus(SyncStatus.SyncFailed, errMsg);
                            transaction.Commit();
                        }
                        catch (Exception err)
                        {
                            transaction.Rollback();
                            _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not update sync status on failed entry creation", false, err);
                        }
                    }
                    _auditProvider.LogToRealm(AuditType.SyncEntryFailed, errMsg, false, e);
                }
            }

            // Vacation entries are posted the same way, with their own failure text.
            var vacationEntries = realm.All<VacationEntry>().Where(entry => entry._SyncAction == (int)SyncAction.Create);
            _auditProvider.Log("SYNC", $"Posting {vacationEntries.Count()} vacation entries to Galbemex");
            foreach (var entry in vacationEntries)
            {
                try
                {
                    AbsenceActionRequest absenceRequest = new AbsenceActionRequest().CopyFrom(_session.HrEmployeeId, entry, realtimeBalances);
                    AbsenceGroupDto absenceGroup = await _absenceService.PostAbsence(_session.OrganisationId, _session.HrEmployeeId, absenceRequest, _session.JwtToken, _session.IsBgUser, _session.HrUserId);

                    using (var transaction = realm.BeginWrite())
                    {
                        try
                        {
                            realm.Remove(entry);
                            WriteAbsencesToRealm(realm, absenceGroup);
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            transaction.Rollback();
                            throw e;
                        }
                    }
                    ok = true;
                }
                catch (TaskCanceledException) { throw; }
                catch (Exception e)
                {
                    var defaultErrorMessage = _translationProvider.TokenToText("ServiceDispatcher.PushRegistrations.Vacation", "Kunne ikke postere ferie / fridage");
                    var errMsg = GetErrorMessageFromJson(e.Message, defaultErrorMessage);

                    using (var transaction = realm.BeginWrite())
                    {
                        try
                        {
                            entry.SetSyncStatus(SyncStatus.SyncFailed, errMsg);
                            transaction.Commit();
                        }
                        catch (Exception err)
                        {
                            transaction.Rollback();
                            _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not update sync status on failed entry creation", false, err);
                        }
                    }
                    _auditProvider.LogToRealm(AuditType.SyncEntryFailed, errMsg, false, e);
                }

            }

            // Company absences are posted the same way, with their own failure text.
            var companyAbsenceEntries = realm.All<CompanyAbsenceEntry>().Where(entry => entry._SyncAction == (int)SyncAction.Create);
            _auditProvider.Log("SYNC", $"Posting {companyAbsenceEntries.Count()} company absence entries to Galbemex");
            foreach (var entry in companyAbsenceEntries)
            {
                try
                {
                    AbsenceActionRequest absenceRequest = new AbsenceActionRequest().CopyFrom(_session.HrEmployeeId, entry, realtimeBalances);
                    AbsenceGroupDto absenceGroup = await _absenceService.PostAbsence(_session.OrganisationId, _session.HrEmployeeId, absenceRequest, _session.JwtToken, _session.IsBgUser, _session.HrUserId);

                    using (var transaction = realm.BeginWrite())
                    {
                        try
                        {
                            realm.Remove(entry);
                            WriteAbsencesToRealm(realm, absenceGroup);
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            transaction.Rollback();
                            throw e;
                        }
                    }
                    ok = true;
                }
                catch (TaskCanceledException) { throw; }
                catch (Exception e)
                {
                    var defaultErrorMessage = _translationProvider.TokenToText("ServiceDispatcher.PushRegistrations.CompanyAbsence", "Kunne ikke postere firma fravær");
                    var errMsg = GetErrorMessageFromJson(e.Message, defaultErrorMessage);
                    using (var transaction = realm.BeginWrite())
                    {
                        try
                        {
                            entry.SetSyncStatus(SyncStatus.SyncFailed, errMsg);
                            transaction.Commit();
                        }
                        catch (Exception err)
                        {
                            transaction.Rollback();
                            _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not update sync status on failed entry creation", false, err);
                        }
                    }
                    _auditProvider.LogToRealm(AuditType.SyncEntryFailed, errMsg, false, e);
                }
            }

            // Salary entries go through PushPendingSalaryEntry, after PushPendingFile when an
            // attachment is set.
            var SalaryEntries = realm.All<SalaryEntry>().Where(entry => entry._SyncAction == (int)SyncAction.Create);
            _auditProvider.Log("SYNC", $"Posting {SalaryEntries.Count()} salary entries to Galbemex");
            foreach (var entry in SalaryEntries)
            {
                try
                {
                    int? fileId = null;
                    if (entry.AttachmentId != null)
                    {
                        // ok is set from the file step before the post, so an entry whose upload
                        // succeeds but whose post throws still counts as a success for the method.
                        var (isOk, apiFileId) = await PushPendingFile(realm, entry.AttachmentId.Value, entry);
                        fileId = apiFileId;
                        ok |= isOk;
                        if (isOk)
                        {
                            ok |= await PushPendingSalaryEntry(realm, entry, fileId);
                        }
                    }
                    else
                    {
                        ok |= await PushPendingSalaryEntry(realm, entry, fileId);
                    }
                }
                catch (TaskCanceledException) { throw; }
                catch (Exception e)
                {
                    // The exception text is stored when it is not empty, otherwise a fixed Danish
                    // message; the entry is then marked SyncFailed in its own transaction.
                    string errMsg = e.Message != "" ? e.Message : "Kunne ikke gemme registering";                    
                    _auditProvider.LogToRealm(AuditType.SyncEntryFailed, errMsg, false, e);
                    UpdateSyncStatusISyncableEntry(realm, entry, errMsg);
                }
            }

            return ok;
        }

        /// <summary>
        /// Posts one salary entry, with the uploaded file's id when there is one, and swaps the
        /// local entry for the first registration in the response. It returns true only when
        /// nothing threw; an empty response makes First() throw, which the caller records as a
        /// failed entry.
        /// </summary>
        private async Task<bool> PushPendingSalaryEntry(Realm realm, SalaryEntry entry, int? fileId)
        {
            PostSalaryRegistration postSalary = entry.CopyFrom(fileId);
            SalaryRegistration updated = await _hrService.PostSalary(_session.OrganisationId, _session.HrEmployeeId, _session.JwtToken, postSalary, _session.IsBgUser);
            OnSalaryEntryPushed(realm, entry, updated.Data.First().Attributes);

            return true;
        }

        /// <summary>
        /// Uploads the attachment stored under attachmentId and returns the server's id for it. If
        /// no such local file exists, the local id is returned unchanged as the file id and
        /// reported as success. Upload errors are not caught here and reach the caller's per-entry
        /// handler.
        /// </summary>
        private async Task<(bool, int?)> PushPendingFile(Realm realm, int attachmentId, SalaryEntry parent)
        {
            var file = realm.Find<FileAttachment>(attachmentId);

            if (file == null)
            {
                return (true, attachmentId);
            }

            PostFileAttachment postFile = file.CopyFrom(_session);
            int fileId = await _hrService.PostFile(_session.OrganisationId, _session.JwtToken, postFile, _session.IsBgUser);
            // Rekeys the local file under the server id through UpdateRealmFile.
            UpdateRealmFile(file, fileId);

            return (true, fileId);
        }

        /// <summary>
        /// Begins its own transaction, so it must not be called inside one. Removal of the old
        /// entry and the write of the server's version commit together; if the returned
        /// registration is rejected by createSalaryEntryFromAttributes, the old entry is still
        /// removed and nothing takes its place.
        /// </summary>
        void OnSalaryEntryPushed(Realm realm, SalaryEntry old, SalaryRegistrationDTO updated)
        {
            using (var transaction = realm.BeginWrite())
            {
                try
                {
                    realm.Remove(old);
                    WriteSalariesToRealm(realm, updated);
                    transaction.Commit();
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    throw e;
                }
            }
        }

        /// <summary>
        /// Deletes one object in its own transaction and logs its type after the commit; a failed
        /// delete is rolled back and logged, and the caller continues with the next object.
        /// </summary>
        void partialRealmWipe<T>(Realm realm, T entry) where T : RealmObject
        {
            using (var transaction = realm.BeginWrite())
            {
                try
                {
                    realm.Remove(entry);

                    transaction.Commit();

                    _auditProvider.Log("Realm.HealthCheck", $"Removed {typeof(T)} entry from Realm DB as it was erroneous.", false);
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    _auditProvider.LogToRealm(AuditType.SyncFailure, "Could not remove absence from realm", false, e);
                }
            }
        }

        /// <summary>
        /// Removes local entries whose required type link is null: absence entries without an
        /// AbsenceType and salary entries without a SalaryType. Returns true when the scan finishes
        /// without an exception; any exception is written to the console and returns false, which
        /// makes PushSyncRegistrations report false.
        /// </summary>
        bool PerformRealmHealthCheck(Realm realm)
        {
            bool ok = false;
            try
            {
                // Each delete runs in its own transaction while this query is being iterated.
                IQueryable<SickLeaveEntry> sickLeaveToWipe = realm.All<SickLeaveEntry>().Where(e => e.AbsenceType == null);
                foreach (var entry in sickLeaveToWipe)
                {
                    partialRealmWipe(realm, entry);
                }

                 IQueryable<VacationEntry> vacationToWipe = realm.All<VacationEntry>().Where(e => e.AbsenceType == null);
                foreach (var entry in vacationToWipe)
                {
                    partialRealmWipe(realm, entry);
                }

                 IQueryable<CompanyAbsenceEntry> absenceToWipe = realm.All<CompanyAbsenceEntry>().Where(e => e.AbsenceType == null);
                foreach (var entry in absenceToWipe)
                {
                    partialRealmWipe(realm, entry);
                }

                 IQueryable<SalaryEntry> salaryEntryToWipe = realm.All<SalaryEntry>().Where(e => e.SalaryType == null);
                foreach (var entry in salaryEntryToWipe)
                {
                    partialRealmWipe(realm, entry);
                }

                ok = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                ok = false;
            }

            return ok;
        }



        /// <summary>
        /// Replaces a local file with a copy keyed by the server's id and marked SyncAction None; a
        /// new object is needed because Realm does not allow the primary key of a managed object to
        /// change. It opens its own realm from RealmFactory and rethrows after rollback, so
        /// PushPendingFile fails for that entry.
        /// </summary>
        private static void UpdateRealmFile(FileAttachment old, int apiId)
        {
            using (var realm = RealmFactory.GetRealm())
            {
                using (var transaction = realm.BeginWrite())
                {
                    try
                    {
                        var newFile = new FileAttachment
                        {
                            SyncAction = SyncAction.None,
                            Id = apiId,
                            FileName = old.FileName,
                            FileData = old.FileData,
                            LastUpdated = old.LastUpdated
                        };

                        // Removal and insert share one transaction, so a failed Add also restores
                        // the old row.
                        realm.Remove(old);

                        realm.Add(newFile, false);

                        transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        transaction.Rollback();
                        throw e;
                    }
                }
            }
        }

        /// <summary>
        /// Returns defaultMessage as given; the json argument does not affect the result.
        /// </summary>
        private string GetErrorMessageFromJson(string json, string defaultMessage)
        {
            return defaultMessage;
        }
    }
}
