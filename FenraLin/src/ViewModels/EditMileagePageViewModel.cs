/*
 * Backs the page where a user records a driven trip as a salary entry, collecting the date, type,
 * licence plate, purpose, start, destination and kilometres. Start and destination come either
 * from an address lookup page or from the device's current position reverse-geocoded through the
 * address logic; once both are set, a route is computed and its length fills the distance. Each
 * text property re-runs its validation rule on every change, and saving builds a salary entry
 * whose remark packs the trip details into labelled lines. A non-blocking signal lets only one
 * save run at a time, and the last used plate is kept in secure storage to prefill the next entry.
 */
using FenraLin.Database.Actions;
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using FenraLin.Extensions;
using FenraLin.Helpers;
using FenraLin.Interfaces;
using FenraLin.Integrations.MapBox.Model;
using FenraLin.Services;
using static FenraLin.Services.Model.MapboxRouteResult;
using FenraLin.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace FenraLin.ViewModels
{
    public class EditMileagePageViewModel : PageViewModelValidationBase
    {
        /// <summary>
        /// Starts signalled, so the first save passes; OnSave takes it without waiting and sets it
        /// again only at the very end, so a second tap during a save is dropped.
        /// </summary>
        private readonly AutoResetEvent _signal = new AutoResetEvent(true);

        private readonly SalaryEntryAction _salaryEntryAction;
        private readonly NavigationHelper _navigationHelper;
        private readonly ITranslationProvider _translationProvider;
        private readonly ISecureStorage _storage;
        private readonly IAddressLogic<AddressCompletionFeature, AddressRoute> _addressLogic;
        private readonly INumbersToString _numberConverter;
        private readonly IGeolocation _geolocationProvider;
        private readonly AuditProvider _auditProvider;
        /// <summary>
        /// Secure-storage key under which the plate of the last saved trip is kept and read back
        /// when the page opens.
        /// </summary>
        private const string _licensePlateKey = "license-key-cached";

        public ICommand SaveCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand SelectTypeCommand { get; private set; }
        public ICommand SetStartDestinationCommand { get; private set; }
        public ICommand SetStartDestinationCommandFromLocation { get; private set; }
        public ICommand SetEndDestinationCommand { get; private set; }
        public ICommand SetEndDestinationCommandFromLocation { get; private set; }

        #region Fields

        private DateTime _selectedDate = DateTime.MinValue;
        public DateTime SelectedDate { get => _selectedDate; set => SetProperty(ref _selectedDate, value); }

        private string _title = string.Empty;
        public string Title { get => _title; set => SetProperty(ref _title, value); }

        private int _selectedTypeCode = -1;
        public int SelectedTypeCode { get => _selectedTypeCode; set => SetProperty(ref _selectedTypeCode, value); }

        private string _selectedTypeName;
        public string SelectedTypeName { get => _selectedTypeName; set => SetProperty(ref _selectedTypeName, value); }

        private string _licenceplate = string.Empty;
        /// <summary>
        /// Setting the plate, including the value restored from storage, immediately re-evaluates
        /// its validation rule.
        /// </summary>
        public string Licenceplate { get => _licenceplate; set { SetProperty(ref _licenceplate, value); ExecuteAllRulesOnProperty(nameof(Licenceplate)); } }

        private AddressCompletionFeature _startAddressFeature;
        public AddressCompletionFeature StartAddressFeature
        {
            get => _startAddressFeature;
            set
            {
                SetProperty(ref _startAddressFeature, value);
            }
        }
        private AddressCompletionFeature _endDestinationFeature;
        public AddressCompletionFeature EndDestinationFeature
        {
            get => _endDestinationFeature;
            set
            {
                SetProperty(ref _endDestinationFeature, value);
            }
        }

        private string _startDestination = string.Empty;
        public string StartDestination { get => _startDestination; set { SetProperty(ref _startDestination, value); ExecuteAllRulesOnProperty(nameof(StartDestination)); } }

        private string _endDestination = string.Empty;
        public string EndDestination { get => _endDestination; set { SetProperty(ref _endDestination, value); ExecuteAllRulesOnProperty(nameof(EndDestination)); } }

        private string _totalDistance = string.Empty;
        public string TotalDistance
        {
            get => _totalDistance;
            set
            {
                SetProperty(ref _totalDistance, value);
                ExecuteAllRulesOnProperty(nameof(TotalDistance));
            }
        }
        private string _purpose = string.Empty;
        public string Purpose
        {
            get => _purpose;
            set
            {
                SetProperty(ref _purpose, value);
                ExecuteAllRulesOnProperty(nameof(Purpose));
            }
        }
        #endregion

        public EditMileagePageViewModel(
            NavigationHelper navigationHelper,
            SalaryEntryAction salaryEntryAction,
            ITranslationProvider translationProvider,
            IAddressLogic<AddressCompletionFeature, AddressRoute> service,
            INumbersToString numberConverter,
            IGeolocation geolocationProvider,
            ISecureStorage storage,
            IConnectivity connectivity,
            AuditProvider auditProvider
            ) : base(connectivity)
        {
            _navigationHelper = navigationHelper;
            _salaryEntryAction = salaryEntryAction;
            _translationProvider = translationProvider;
            _addressLogic = service;
            _numberConverter = numberConverter;
            _geolocationProvider = geolocationProvider;
            _auditProvider = auditProvider;
            _storage = storage;
            // Save is enabled only while no validation rule fails; the other commands have no
            // guard.
            SaveCommand = new DelegateCommand(OnSave, () => !HasErrors);
            CancelCommand = new DelegateCommand(GoBack);
            SelectTypeCommand = new DelegateCommand(SelectType);
            SetStartDestinationCommand = new DelegateCommand(SetStartDestination);
            SetStartDestinationCommandFromLocation = new DelegateCommand(SetStartDestinationFromSignal);
            SetEndDestinationCommand = new DelegateCommand(SetEndDestinationFromSearch);
            SetEndDestinationCommandFromLocation = new DelegateCommand(SetEndDestinationFromSignal);
            Title = _translationProvider.TokenToText("EditMileage.Title", "Tilføj kørsel");

            // Not awaited: the cached plate arrives after construction, and its setter then runs
            // the plate rule.
            SetAsyncCacheResults();
        }

        /// <summary>
        /// Reads the cached plate and assigns it even when storage returns null, which leaves the
        /// plate rule failing. Any storage exception is swallowed so the page still opens.
        /// </summary>
        private async Task SetAsyncCacheResults()
        {
            try
            {
                var storedLicensePlate = await _storage.GetAsync(_licensePlateKey);
                Licenceplate = storedLicensePlate;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Reads the three keys that Create puts into the navigation parameters. The casts unbox,
        /// so the stored values must be exactly DateTime, int and string or they throw.
        /// </summary>
        public override void Initialize(INavigationParameters parameters)
        {
            SelectedDate = (DateTime)parameters["SelectedDate"];
            SelectedTypeCode = (int)parameters["SelectedTypeCode"];
            SelectedTypeName = (string)parameters["SelectedTypeName"];
        }

        /// <summary>
        /// Runs the save at most once at a time. It maps the form to a new entry and saves it; only
        /// on success are the plate cached and the audit logged, with errors there ignored. Either
        /// way it returns to the root page, closes the Prisatix action, and then releases the
        /// signal for the next save.
        /// </summary>
        private async void OnSave()
        {
            // A zero timeout only tests and takes the signal; false means a save is already in
            // progress.
            var signal = _signal.WaitOne(0);
            if (!signal)
            {
                return;
            }
            var prisatix = DependencyService.Get<Prisatix.Xamarin.IPrisatix>();
            var action = prisatix.EnterAction("Create salary registration");
            var transientSalaryEntry = MapInputToSalaryEntry();
            var success = _salaryEntryAction.Save(transientSalaryEntry);
            if (success)
            {
                try
                {
                    await _storage.SetAsync(_licensePlateKey, Licenceplate);
                    _auditProvider.Log("Mileage registration", "Created");
                }
                catch (Exception) { }
            }

            // Runs even when saving failed, so the user always leaves the page after tapping save.
            await _navigationHelper.GoBackToRootAsync();
            action.LeaveAction();
            _signal.Set(); // Release the signal
        }

        private async void GoBack()
        {
            await _navigationHelper.GoBackToRootAsync();
        }

        /// <summary>
        /// Goes back one page rather than to the root, handing the current type name back to the
        /// previous page.
        /// </summary>
        private async void SelectType()
        {
            await _navigationHelper.GoBackAsync(new NavigationParameters {
                {"SelectedTypeName", SelectedTypeName }
            });
        }
        /// <summary>
        /// Stops a location request that is still pending when the page is disposed, unless it was
        /// already cancelled.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (cts != null && !cts.IsCancellationRequested)
            {
                cts.Cancel();
            }
        }
        /// <summary>
        /// Holds the token source of the latest location request only; each call to
        /// GetCurrentLocation replaces it.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Asks for a medium-accuracy position with a ten-second timeout and returns it, or null
        /// after showing an alert. A permission failure gets its own alert; every other failure
        /// shows the connection alert.
        /// </summary>
        private async Task<Location> GetCurrentLocation()
        {
            try
            {
                var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));
                cts = new CancellationTokenSource();
                var location = await _geolocationProvider.GetLocationAsync(request, cts.Token);
                return location;
            }

            // Catch one of the following exceptions:
            //   FeatureNotSupportedException
            //   FeatureNotEnabledException
            //   PermissionException
            //   Exception
            catch (FeatureNotSupportedException)
            {
                ErrorOnLocation();
            }
            catch (FeatureNotEnabledException)
            {
                ErrorOnLocation();
            }
            catch (PermissionException)
            {
                // Alerts are marshalled to the main thread because the failure may surface off the
                // UI thread.
                Device.BeginInvokeOnMainThread(async () =>
                 {
                     await Application.Current.MainPage.DisplayAlert(_translationProvider.TokenToText("MileagePage.MissingPermissionTitle", "Manglende tilladelse"), _translationProvider.TokenToText("MileagePage.MissingPermissionDesc", "Vi mangler tilladelse til at bruge din lokation. Du kan ændre din holdning i din telefons indstillinger."), "Ok");
                 });
            }
            catch (Exception)
            {
                ErrorOnLocation();
            }
            // Reached only after one of the catch blocks, so callers treat null as already
            // reported to the user.
            return null;
        }
        /// <summary>
        /// Opens the address lookup page; a null result leaves the current start untouched.
        /// </summary>
        private async void SetStartDestination()
        {
            var address = await AddressLookupPageViewModel.LookupAddress(_navigationHelper);
            if (address != null)
            {
                await SetStartNameFromFeature(address);
            }
        }
        public async void SetStartDestinationFromSignal()
        {
            var location = await GetCurrentLocation();
            if (location != null)
            {
                // The lookup takes longitude first, then latitude. A null address is ignored
                // silently.
                var address = await _addressLogic.LookupCoordinates(location.Longitude, location.Latitude);
                if (address != null)
                {
                    await SetStartNameFromFeature(address);
                }
            }
        }
        /// <summary>
        /// Stores the chosen feature and shows its Danish place name as the start text, then
        /// recomputes the route. Setting the text also runs the start rule.
        /// </summary>
        private async Task SetStartNameFromFeature(AddressCompletionFeature feature)
        {
            StartAddressFeature = feature;
            StartDestination = feature?.place_name_da;
            await AutoCalculateTotalDistanceOfRoute();
        }
        /// <summary>
        /// Needs both start and end features; while either is missing, nothing happens. The
        /// distance comes from the first route returned. An empty route list leaves TotalDistance
        /// as it was, while any successful route overwrites a value the user typed by hand.
        /// </summary>
        private async Task AutoCalculateTotalDistanceOfRoute()
        {
            if (StartAddressFeature != null)
            {
                if (EndDestinationFeature != null)
                {
                    var route = await _addressLogic.ComputeRoute(StartAddressFeature, EndDestinationFeature);
                    if (route.routes != null && route.routes.Any())
                    {
                        // For example a first route of 12.5 km is written back as text by the
                        // number converter, and the distance rule then checks that it parses as a
                        // float.
                        TotalDistance = _numberConverter.LocalityToString(route.routes[0].DistanceInKilometers());
                    }
                }
            }
        }
        public async void SetEndDestinationFromSignal()
        {
            var location = await GetCurrentLocation();
            if (location != null)
            {
                var address = await _addressLogic.LookupCoordinates(location.Longitude, location.Latitude);
                if (address != null)
                {
                    await SetEndDestination(address);
                }
            }
        }
        private async void SetEndDestinationFromSearch()
        {
            var address = await AddressLookupPageViewModel.LookupAddress(_navigationHelper);
            if (address != null)
            {
                await SetEndDestination(address);
            }
        }
        /// <summary>
        /// Mirror of SetStartNameFromFeature for the destination: stores the feature and its Danish
        /// name, then tries the route again.
        /// </summary>
        private async Task SetEndDestination(AddressCompletionFeature address)
        {
            EndDestinationFeature = address;
            EndDestination = address?.place_name_da;
            await AutoCalculateTotalDistanceOfRoute();
        }

        #region Utility

        /// <summary>
        /// Shared alert for location failures other than missing permission; titles and text are
        /// translated with Danish fallbacks.
        /// </summary>
        private void ErrorOnLocation() => Device.BeginInvokeOnMainThread(async () =>
        {
            await Application.Current.MainPage.DisplayAlert(_translationProvider.TokenToText("MileagePage.ErrorConnectionTitle", "Problemer i forbindelsen"), _translationProvider.TokenToText("MileagePage.ErrorConnectionDesc", "Det er ikke muligt at hente din lokation. Kontroller venligst om telefonen er forbundet til internettet."), "Ok");
        });

        /// <summary>
        /// Turns the form into an entry to be created: start and end are the same date with time
        /// removed, and the value is the kilometre text parsed as a float. Parsing uses the current
        /// culture, as the distance rule does, so a value that passed that rule parses here too.
        /// </summary>
        private SalaryEntry MapInputToSalaryEntry()
        {
            var result = new SalaryEntry
            {
                FromDate = SelectedDate.Date,
                ToDate = SelectedDate.Date,
                Value = float.Parse(TotalDistance),
                Remark = FormatPurposeForLegacyUse(),
                SalaryId = SelectedTypeCode,
                SyncAction = SyncAction.Create,
                Updated = DateTimeOffset.Now,
                Name = SelectedTypeName
            };

            return result;
        }
        /// <summary>
        /// Packs the trip details into the remark as labelled lines, with a blank line after the
        /// purpose. With untranslated labels, purpose "Meeting", plate "AB12345", start "A" and
        /// destination "B" give "Formål: Meeting", an empty line, "Registreringsnummer: AB12345",
        /// "Start: A", "Destination: B", each line ending in a newline.
        /// </summary>
        private string FormatPurposeForLegacyUse()
        {
            StringBuilder builder = new StringBuilder();
            var labelPurpose = _translationProvider.TokenToText("Mileage.Purpose", "Formål");
            var labelPlate = _translationProvider.TokenToText("Mileage.Licenseplate", "Registreringsnummer");
            var labelStart = _translationProvider.TokenToText("Mileage.Start", "Start");
            var labelEnd = _translationProvider.TokenToText("Mileage.Destination", "Destination");

            builder.AppendLine($"{labelPurpose}: {Purpose}");
            builder.AppendLine();
            builder.AppendLine($"{labelPlate}: {Licenceplate}");
            builder.AppendLine($"{labelStart}: {StartDestination}");
            builder.AppendLine($"{labelEnd}: {EndDestination}");
            return builder.ToString();
        }

        /// <summary>
        /// Binds one rule to each validated property; the property setters call
        /// ExecuteAllRulesOnProperty with the same names, so a renamed property must change in both
        /// places.
        /// </summary>
        protected override void LoadAllRules()
        {
            AddRuleToProperty("License plate not filled", ValidateLicensePlate, nameof(Licenceplate));
            AddRuleToProperty("Purpose not filled", ValidatePurpose, nameof(Purpose));
            AddRuleToProperty("Start not filled", ValidateStart, nameof(StartDestination));
            AddRuleToProperty("Destination not filled", ValidateDestination, nameof(EndDestination));
            AddRuleToProperty("Kilometers not filled", ValidateTotalDistance, nameof(TotalDistance));
        }

        private bool ValidateLicensePlate()
        {
            return !string.IsNullOrEmpty(Licenceplate);
        }
        private bool ValidatePurpose()
        {
            return !string.IsNullOrEmpty(Purpose);
        }
        private bool ValidateStart()
        {
            return !string.IsNullOrEmpty(StartDestination);
        }
        private bool ValidateDestination()
        {
            return !string.IsNullOrEmpty(EndDestination);
        }
        /// <summary>
        /// The empty check comes first; the parse then rejects text such as "abc". The parsed
        /// number is not used, so zero or negative values still pass.
        /// </summary>
        private bool ValidateTotalDistance()
        {
            return !string.IsNullOrEmpty(TotalDistance) && float.TryParse(TotalDistance, out var number);
        }

        /// <summary>
        /// Static entry point that opens this page. The keys here must match those read in
        /// Initialize, and TypeCode must be a boxed int for the cast there to succeed.
        /// </summary>
        public static async Task Create(NavigationHelper navigationHelper, DateTime selectedDate, TypeSelection selectedType)
        {
            var parms = new NavigationParameters
            {
                { "SelectedDate", selectedDate },
                {"SelectedTypeCode", selectedType.TypeCode },
                {"SelectedTypeName", selectedType.Name }
            };

            await navigationHelper.SafeNavigateAsync("EditMileagePage", parms);
        }


        #endregion
    }
}
