/*
 * Sets up a Prism Xamarin.Forms app on a DryIoc container and decides which screen the user sees
 * each time the app starts or resumes. RegisterTypes registers configuration, session, pages,
 * database and services, then keeps the container in a static property that the lifecycle handlers
 * resolve from. OnStart and OnResume both feed one shared handler, OnAppActivated. That handler
 * loads or reuses the Session, refreshes the login when needed, triggers the service dispatcher,
 * and routes to the pincode or login page. OnSleep records the time so that a long enough sleep
 * clears popups and asks for the pincode again.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DryIoc;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using FenraLin.Database;
using FenraLin.Database.Actions;
using FenraLin.Database.Models;
using FenraLin.Database.Queries;
using FenraLin.Helpers;
using FenraLin.Integrations.HrApi;
using FenraLin.Integrations.HrApi.Interfaces;
using FenraLin.Integrations.MapBox;
using FenraLin.Integrations.MapBox.Model;
using FenraLin.Integrations.API.AbsenceApi;
using FenraLin.Integrations.Sso;
using FenraLin.Integrations.Wootric;
using FenraLin.Interfaces;
using FenraLin.Models;
using FenraLin.Services;
using static FenraLin.Services.Model.MapboxRouteResult;
using FenraLin.Views;
using Newtonsoft.Json;
using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials.Interfaces;
using Xamarin.Essentials.Implementation;
using FenraLin.Integrations.API.AbsenceApi.Interfaces;
using FenraLin.ViewModels;
using Rg.Plugins.Popup.Services;
using FenraLin.UserControls;
using FenraLin.Configuration;
using FenraLin.Extensions;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace FenraLin
{
    public partial class App : PrismApplication
    {
        public static string AzureBackendUrl =
            Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android ? "http://10.0.2.2:5000" : "http://localhost:5000";

        /// <summary>
        /// Delegates to the main constructor with no platform initializer.
        /// </summary>
        public App() : this(null)
        {
        }

        /// <summary>
        /// Stays true until the first OnStart has passed it to OnAppActivated. This means only that
        /// first call shows the splash page, loads the session and attaches its handlers.
        /// </summary>
        private bool _isNotStarted = true;
        /// <summary>
        /// Set on each OnSleep. OnResume subtracts it from the current time, so if a resume came
        /// with no sleep before it, the gap from MinValue would be far over ten minutes.
        /// </summary>
        private DateTime _sleepBegin = DateTime.MinValue;
        /// <summary>
        /// Minutes spent asleep before the last resume, read later by OnAppActivated. It stays 0
        /// until the first resume, so on start the pincode depends only on the SplashPage check.
        /// </summary>
        private double _sleeptForMin;

        /// <summary>
        /// Filled in by RegisterTypes. OnAppActivated and confirmSessionClear resolve everything
        /// through it, so it must be set before OnStart runs.
        /// </summary>
        public static IContainer AppContainer { get; set; }

        public App(IPlatformInitializer initializer) : base(initializer)
        {
        }

        /// <summary>
        /// The Syncfusion license is registered before InitializeComponent loads the XAML that may
        /// use its controls.
        /// </summary>
        protected override void OnInitialized()
        {
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");

            InitializeComponent();
        }

        /// <summary>
        /// By default DryIoc throws when a disposable type is registered as transient. This rule
        /// lets the plain Register calls below go through whatever their types are.
        /// </summary>
        protected override DryIoc.Rules CreateContainerRules() =>
            base.CreateContainerRules().WithoutThrowOnRegisteringDisposableTransient();

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Taken first so the eager Resolve calls at the end can use it.
            AppContainer = containerRegistry.GetContainer();

            // Order matters: RegisterSystem adds configuration and Session before the services
            // that may depend on them.
            RegisterSystem(containerRegistry);
            RegisterNavigation(containerRegistry);
            RegisterDatabase(containerRegistry);
            RegisterServices(containerRegistry);

            // Instantiate these singletons at app level
            AppContainer.Resolve<ServiceDispatcher>();
            // These calls must come after RegisterServices, where both types are registered;
            // resolving them earlier would find no registration.
            AppContainer.Resolve<WootricHandler>();
        }

        private void RegisterSystem(IContainerRegistry containerRegistry)
        {
            // If the embedded file is missing, or its JSON is null or fails to parse, no
            // IConfiguration is registered at all.
            RegisterConfiguration(containerRegistry);
            containerRegistry.RegisterSingleton<Session>();
            // A singleton, so a PerformingBiometricsAuthentication flag set elsewhere is the same
            // one OnAppActivated reads and resets.
            containerRegistry.RegisterSingleton<ILifeCycle, LifeCycle>();
        }

        private void RegisterNavigation(IContainerRegistry containerRegistry)
        {
            // Each page is registered under its type name, which is the segment used in navigation
            // URIs such as "/SplashPage". Pages given a second type are bound to that view model.
            containerRegistry.RegisterForNavigation<MenuPage, MenuPageViewModel>();
            containerRegistry.RegisterForNavigation<MainTabbedPage>();
            containerRegistry.RegisterForNavigation<StyledNavigationPage>();
            containerRegistry.RegisterForNavigation<OverviewPage>();
            containerRegistry.RegisterForNavigation<SplashPage>();
            containerRegistry.RegisterForNavigation<RegistrationsPage>();
            containerRegistry.RegisterForNavigation<StreamExamplePage>();
            containerRegistry.RegisterForNavigation<RegistrationsPage, RegistrationsPageViewModel>();
            containerRegistry.RegisterForNavigation<OverviewPage, OverviewPageViewModel>();
            containerRegistry.RegisterForNavigation<PancakeExamples, PancakeExamplesViewModel>();
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<MainTabbedPage, MainTabbedPageViewModel>();
            containerRegistry.RegisterForNavigation<StubPage>();
            containerRegistry.RegisterForNavigation<EditAbsencePage>();
            containerRegistry.RegisterForNavigation<EditSalaryPage>();
            containerRegistry.RegisterForNavigation<EditMileagePage>();
            containerRegistry.RegisterForNavigation<LookupAbsenceTypePage>();
            containerRegistry.RegisterForNavigation<LookupAbsenceProjectPage>();
            containerRegistry.RegisterForNavigation<LookupSalaryProjectPage>();
            containerRegistry.RegisterForNavigation<DetailAbsencePage>();
            containerRegistry.RegisterForNavigation<LoginPage, LoginPageViewModel>();
            containerRegistry.RegisterForNavigation<PincodePage>();
            containerRegistry.RegisterForNavigation<DetailAbsencePage>();
            containerRegistry.RegisterForNavigation<DetailSalaryPage>();
            containerRegistry.RegisterForNavigation<InitializationPage>();
            containerRegistry.RegisterForNavigation<ApprovalPage>();
            containerRegistry.RegisterForNavigation<ApprovalPageCategoryPage>();
            containerRegistry.RegisterForNavigation<DetailApprovalPage>();
            containerRegistry.RegisterForNavigation<ApprovalPage, ApprovalPageViewModel>();
            containerRegistry.RegisterForNavigation<AddressLookupPage, AddressLookupPageViewModel>();
            containerRegistry.RegisterForNavigation<DetailApprovalPage, DetailApprovalPageViewModel>();
            containerRegistry.RegisterForNavigation<ApprovalPageCategoryPage, ApprovalPageCategoryPageViewModel>();
            containerRegistry.RegisterForNavigation<SalarySelectionPage, SalaryTypeSelectionViewModel>();
            containerRegistry.RegisterForNavigation<CameraPermissionsPage, CameraPermissionsPageViewModel>();
            containerRegistry.RegisterForNavigation<QRScannerPage, QrScannerPageViewModel>();
        }

        /// <summary>
        /// One database connection for the whole app, so the dispatcher hears every change the
        /// actions write; the rest of the database classes are made as they are asked for.
        /// </summary>
        private void RegisterDatabase(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<RealmProvider>();
            // Transient: each resolve of this Stream type builds a new SalaryTypeStream.
            containerRegistry.Register<Stream<SalaryType, SalaryTypeQuery>, SalaryTypeStream>();
        }

        private void RegisterServices(IContainerRegistry containerRegistry)
        {
            // Register gives a new instance per resolve, while RegisterSingleton shares one
            // instance across the app.
            containerRegistry.Register<IWootricService, WootricService>();
            containerRegistry.Register<AuditProvider>();

            // New integration approach
            containerRegistry.RegisterSingleton<ISsoService, SsoService>();
            containerRegistry.RegisterSingleton<IHrService, FenraLin.Integrations.HrApi.HrService>();
            containerRegistry.RegisterSingleton<IAbsenceService, AbsenceService>();
            containerRegistry.RegisterSingleton<IAddressService<AddressCompletionFeature>, AddressCompletionProvider>();
            containerRegistry.RegisterSingleton<IRouteService<AddressCompletionFeature, AddressRoute>, RouteProvider>();
            containerRegistry.RegisterSingleton<LoginService>();
            containerRegistry.RegisterSingleton<IAddressLogic<AddressCompletionFeature, AddressRoute>, AddressLogic<AddressCompletionFeature, AddressRoute>>();
            containerRegistry.RegisterSingleton<HRServicesStatus>();

            containerRegistry.RegisterSingleton<INumbersToString, NumbersToString>();

            // Essentials
            containerRegistry.RegisterSingleton<IAppInfo, AppInfoImplementation>();
            containerRegistry.RegisterSingleton<ISecureStorage, SecureStorageImplementation>();
            containerRegistry.RegisterSingleton<IGeolocation, GeolocationImplementation>();
            containerRegistry.RegisterSingleton<IConnectivity, ConnectivityImplementation>();

            // Both are resolved eagerly at the end of RegisterTypes, so their single instances
            // exist from startup.
            containerRegistry.RegisterSingleton<ServiceDispatcher>();
            containerRegistry.RegisterSingleton<WootricHandler>();
            containerRegistry.RegisterSingleton<AppInitialization>();

            // Helpers
            containerRegistry.Register<NavigationHelper>();
        }

        protected override void OnStart()
        {
            // The Configured check means App Center starts only once per process, even if OnStart
            // runs again.
            if (!AppCenter.Configured)
            {
                AppCenter.Start("ios=<ios-app-secret>;" + "android=<android-app-secret>",
                                  typeof(Analytics), typeof(Crashes));
                // The handler marks unobserved task exceptions as observed and reports their first
                // inner exception to Crashes.
                TaskScheduler.UnobservedTaskException += (_, e) =>
                {
                    e.SetObserved();
                    var ex = e.Exception.InnerException;
                    Crashes.TrackError(ex);
                };
            }
            // The flag is passed before being cleared, so only the first OnStart counts as an app
            // start.
            OnAppActivated(_isNotStarted);
            _isNotStarted = false;
        }

        protected override void OnSleep()
        {
            _sleepBegin = DateTime.Now;
        }

        protected override void OnResume()
        {
            // Example: sleep at 12:00 and resume at 12:15 gives 15 minutes. Popups are closed
            // here, and OnAppActivated later shows the pincode because 15 > 10. At exactly 10.0
            // the popups close (>=) but the pincode is not forced (>10).
            _sleeptForMin = (DateTime.Now - _sleepBegin).TotalMinutes;
            if (_sleeptForMin >= 10 && PopupNavigation.Instance.PopupStack.Any())
            {
                // Not awaited, so OnAppActivated runs while the popups are still closing.
                PopupNavigation.Instance.PopAllAsync(true);
            }
            OnAppActivated(false);
        }

        /// <summary>
        /// async void because the lifecycle overrides cannot await it. Apart from the lifecycle
        /// check, everything runs inside the try.
        /// </summary>
        private async void OnAppActivated(bool appStart)
        {
            var lifeCycle = AppContainer.Resolve<ILifeCycle>();
            // The flag survives only on an iOS resume; a start or another platform clears it. A
            // resume seen while it is still set is used up once: the flag is reset and nothing
            // else happens.
            lifeCycle.PerformingBiometricsAuthentication &= !appStart && isiOS();
            if (lifeCycle.PerformingBiometricsAuthentication)
            {
                lifeCycle.PerformingBiometricsAuthentication = false;
                return;
            }

            try
            {
                var navigationHelper = AppContainer.Resolve<NavigationHelper>();

                Session session;
                // Only on start: the splash page is shown first, then the session is loaded and
                // its two handlers are attached, so they are attached once.
                if (appStart)
                {
                    await navigationHelper.SafeNavigateAsync("/SplashPage");
                    session = await Session.Load();
                    session.OnSessionClearHandled += confirmSessionClear;
                    session.OnSessionCleared += async () => await gotoLoginPage();
                }
                else
                {
                    session = AppContainer.Resolve<Session>();
                }

                // Checked before IsLoggedIn. This path goes to the pincode and shows the feedback
                // popup without refreshing the token or triggering the dispatcher.
                if (session.IsCheatLogin)
                {
                    await navigationHelper.GotoPincode(PincodeMode.Default);
                    var handler = AppContainer.Resolve<WootricHandler>();
                    handler.DisplayFeedbackPopup.Execute();
                }
                else if (session.IsLoggedIn)
                {
                    if (session.RefreshTokenExpiration == DateTime.MinValue)
                    {
                        // This shouldn't happen at all. But if it does, this will
                        // put the user back to login.
                        await gotoLoginPage();
                        return;
                    }

                    // Decide if we'll refresh the access token in case of long app inactivity.
                    bool isTokenExpired = DateTime.UtcNow > session.RefreshTokenExpiration.AddMinutes(-10);
                    // && binds before ||. On start, an expired token alone does not refresh; only
                    // RequiresInitialization does. On resume, either condition triggers the
                    // refresh.
                    if (isTokenExpired && !appStart || session.RequiresInitialization())
                    {
                        var auditProvider = AppContainer.Resolve<AuditProvider>();
                        // A failed refresh is only logged, and the flow goes on to the dispatcher
                        // and the pincode check.
                        try
                        {
                            var loginService = AppContainer.Resolve<LoginService>();
                            await loginService.LoginWithRefreshToken();

                            auditProvider.Log("AppResume", $"Got new token", false);
                        }
                        catch (Exception ex)
                        {
                            auditProvider.Log("AppResume", $"Error trying to login after resume", false, ex);
                        }
                    }

                    // Trigger service dispatcher
                    var serviceDispatcher = AppContainer.Resolve<ServiceDispatcher>();
                    // The request name tells the dispatcher whether this was a start or a resume.
                    serviceDispatcher.OnRequest(appStart ? "App.Start" : "App.Resume");

                    // On start, MainPage is still the SplashPage navigated to above, so the
                    // pincode is shown then as well as after a sleep of more than ten minutes.
                    if (_sleeptForMin > 10 || MainPage is SplashPage)
                    {
                        await navigationHelper.GotoPincode(PincodeMode.Default);
                    }
                }
                else
                {
                    await gotoLoginPage();
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Returns false when there is no MainPage or Clean(false) succeeds. Otherwise the user is
        /// asked to confirm. It returns true if they decline or if Clean(true) then fails.
        /// MuteProviderRequests is set before cleaning and is not reset here.
        /// </summary>
        private static async Task<bool> confirmSessionClear()
        {
            if (Current.MainPage != null)
            {
                var databaseAction = AppContainer.Resolve<DatabaseAction>();
                var translationProvider = AppContainer.Resolve<ITranslationProvider>();
                databaseAction.MuteProviderRequests = true;
                if (!databaseAction.Clean(false))
                {
                    bool proceed = await Current.MainPage.DisplayAlert(
                        translationProvider.TokenToText("System.Warning", "Advarsel"),
                        translationProvider.TokenToText("App.RemainingRegistrationsWarning", "Du har registreringer som endnu ikke er blevet overført til Galbemex. De vil blive slettet hvis du skifter bruger. Ønsker du at fortsætte?"),
                        translationProvider.TokenToText("System.Yes", "Ja"),
                        translationProvider.TokenToText("System.No", "Nej"));
                    // || short-circuits, so Clean(true) runs only after the user has said yes.
                    if (!proceed || !databaseAction.Clean(true))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shared by the cleared-session handler, a missing token expiry and the logged-out path.
        /// </summary>
        private async Task gotoLoginPage()
        {
            var navigationHelper = AppContainer.Resolve<NavigationHelper>();
            await navigationHelper.GotoLogin();
        }

        private void RegisterConfiguration(IContainerRegistry containerRegistry) {
            // The resource is looked up in the assembly that holds IConfiguration, and the name
            // must match its embedded resource path exactly.
            var assembly = Assembly.GetAssembly(typeof(IConfiguration));
            var stream = assembly.GetManifestResourceStream("FenraLin.Configurations.Configuration.config.json");
            if (stream == null) return;

            using (StreamReader reader = new StreamReader(stream)) {
                var json = reader.ReadToEnd();
                try {
                    var config = JsonConvert.DeserializeObject<Configuration.Configuration>(json);
                    // DeserializeObject returns null for JSON that is just null, and that case
                    // also leaves IConfiguration unregistered.
                    if (config == null) {
                        return;
                    }

                    containerRegistry.RegisterInstance<IConfiguration>(config);
                }
                catch (Exception e) {
                }
            }
        }

        /// <summary>
        /// Compared against Device.iOS to decide whether the biometrics flag may survive a resume.
        /// </summary>
        private bool isiOS() {
            return Device.RuntimePlatform == Device.iOS;
        }
    }
}
