/*
 * Runs a four-digit PIN entry screen that either checks an existing PIN or sets a new one by
 * asking for it twice, and can skip the PIN by biometrics. Button taps add or remove digits, and
 * each tap re-runs validation and redraws the four dot indicators. A fourth digit triggers the
 * next step: move from New to Repeat, or show an animation and go to the main app, saving the
 * session first after a repeated new PIN. The handlers share the current mode, the typed digits
 * and the first entry of a new PIN. The buttons are wired only when ConfigurePage runs during
 * navigation initialization.
 */
namespace FenraLin.Views {
    using System;
    using System.Threading.Tasks;
    using FenraLin.Helpers;
    using FenraLin.Interfaces;
    using FenraLin.Services;
    using FenraLin.UserControls;
    using Prism.Navigation;
    using Xamarin.Forms;

    public partial class PincodePage : StyledPage, IInitialize, INavigatedAware {
        private readonly NavigationHelper _navigationHelper;
        private readonly Session _session;
        private readonly IBiometricService _biometricService;
        private readonly ILifeCycle _lifeCycle;
        private readonly ITranslationProvider _translationProvider;
        /// <summary>
        /// Drives validation, titles and next steps; NextStep and ClearDigits change it while the
        /// page is open.
        /// </summary>
        private PincodeMode _pinPageMode;
        private string _pincode = "";
        /// <summary>
        /// Time of the last accepted digit tap, used by AddDigit to drop taps that come within 50
        /// ms of it.
        /// </summary>
        private DateTime _lastInvoke = DateTime.MinValue;

        public string UserName { get; set; }

        /// <summary>
        /// Holds the first entry while the page waits for the repeat entry in Repeat mode.
        /// </summary>
        public string NewPincode { get; set; }

        /// <summary>
        /// True only at exactly four digits; AddDigit refuses more, and this is what moves the flow
        /// to NextStep.
        /// </summary>
        public bool Is4DigitsInPin => _pincode.Length == 4;

        public PincodePage(NavigationHelper navigationHelper, Session session, IBiometricService biometricService, ILifeCycle lifeCycle, ITranslationProvider translationProvider) {
            _navigationHelper = navigationHelper;
            _session = session;
            _biometricService = biometricService;
            _lifeCycle = lifeCycle;
            _translationProvider = translationProvider;
            // With both name parts empty this becomes a single space.
            UserName = _session.GivenName + " " + _session.SurName;
            InitializeComponent();
        }

        public void Initialize(INavigationParameters parameters) {
            ConfigurePage((PincodeMode)parameters["PincodeMode"]);
        }

        public void OnNavigatedFrom(INavigationParameters parameters) {
        }

        public void OnNavigatedTo(INavigationParameters parameters) {
            // Biometrics are tried every time the page is shown, but AuthenticateWithBiometrics
            // itself returns unless the mode is the enum's default value.
            AuthenticateWithBiometrics();
        }

        public async void AuthenticateWithBiometrics() {
            if (_pinPageMode != default(PincodeMode))
                return;

            switch (await _biometricService.Authenticate())
            {
                case BiometricResult.Fail:
                    // On Fail the lifecycle flag is still set and the page stays open for manual
                    // PIN entry.
                    _lifeCycle.PerformingBiometricsAuthentication = true;
                    break;
                case BiometricResult.Success:
                    _lifeCycle.PerformingBiometricsAuthentication = true;
                    // Four placeholder characters make ToggleDigits fill all four dots, and the
                    // short delay lets that redraw show before navigation.
                    _pincode = "****";
                    ToggleDigits();
                    await Task.Delay(100);
                    await _navigationHelper.GotoMainApp(_session, false);
                    break;
                case BiometricResult.None:
                    break;
            }
        }

        public void ConfigurePage(PincodeMode pinPageMode) {
            _pinPageMode = pinPageMode;
            SetTitle();
            // Handlers are added here, so the keypad does nothing until Initialize has supplied a
            // mode.
            WireUpEvents();
        }

        private async Task OnEveryTap() {
            ToggleDigits();
            bool valid = IsValid();
            // SetStatus only plays the error animation once four digits are entered, so partial
            // entries just refresh the title.
            await SetStatus(valid);
            if (Is4DigitsInPin)
            {
                await Task.Delay(100);
                await NextStep(valid);
                // NextStep may have cleared or reset _pincode, so the dots are redrawn to match
                // it.
                ToggleDigits();
            }
            SetTitle();
        }

        public bool IsValid() {
            switch (_pinPageMode)
            {
                case PincodeMode.New:
                    return _session.IsValidPin(_pincode);
                case PincodeMode.Repeat:
                    // Runs on every tap in Repeat mode, including partial entries; only the result
                    // at four digits leads anywhere.
                    return _session.SetPin(NewPincode, _pincode);
                default:
                    return _session.ComparePin(_pincode);
            }
        }

        public async Task NextStep(bool valid) {
            if (!valid)
            {
                // Every mode clears the entry on failure; in New mode no error animation is shown,
                // so the dots simply empty.
                _pincode = "";
                return;
            }

            switch (_pinPageMode)
            {
                case PincodeMode.New:
                    // The first entry is kept and the user types it again; the title switches
                    // because OnEveryTap calls SetTitle afterwards.
                    _pinPageMode = PincodeMode.Repeat;
                    NewPincode = _pincode;
                    _pincode = "";
                    break;
                case PincodeMode.Repeat:
                    await DoValidLoginAnimation();
                    await Session.Save();
                    await _navigationHelper.GotoMainApp(_session, false);
                    break;
                default:
                    await DoValidLoginAnimation();
                    await _navigationHelper.GotoMainApp(_session, false);
                    break;
            }
        }

        public void SetTitle() {
            switch (_pinPageMode)
            {
                case PincodeMode.New:
                    Title = _translationProvider.TokenToText("Pincode.NewPin", "Ny pinkode");
                    descriptionLabel.Text = _translationProvider.TokenToText("Pincode.EnterNewPin", "Angiv ny pinkode");
                    break;
                case PincodeMode.Repeat:
                    Title = _translationProvider.TokenToText("Pincode.RepeatPin", "Gentag pinkode");
                    descriptionLabel.Text = _translationProvider.TokenToText("Pincode.RepeatNewPin", "Gentag ny pinkode");
                    break;
                default:
                    Title = _translationProvider.TokenToText("Pincode.code", "Pinkode");
                    descriptionLabel.Text = _translationProvider.TokenToText("Pincode.EnterPin", "Indtast din pinkode");
                    // The logout link appears only in the default mode, and OnLogoutTapped ignores
                    // taps while it is hidden.
                    logoutLabel.IsVisible = true;
                    break;
            }
        }

        public async Task SetStatus(bool valid) {
            if (!Is4DigitsInPin)
            {
                SetTitle();
                return;
            }

            // A rejected new PIN gets no red animation; NextStep clears it quietly instead.
            if (_pinPageMode != PincodeMode.New && !valid)
            {
                await DoErrorAnimation();
            }
        }

        public async Task DoErrorAnimation() {
            descriptionLabel.Text = _translationProvider.TokenToText("PinPage.WrongPin", "Forkert pin, prøv igen");
            descriptionLabel.TextColor = GetResourceColor("primary-red");
            foreach (var digit in new[] { digit1, digit2, digit3, digit4 })
            {
                digit.FillColor = GetResourceColor("primary-red");
                digit.Border.Color = GetResourceColor("primary-red");
            }
            // The keypad is disabled for the 1.5 second pause and the reset pulses, so no digits
            // are taken while the error is shown.
            mainGrid.IsEnabled = false;

            await Task.Delay(1500);

            descriptionLabel.TextColor = GetResourceColor("PrimaryTextColor");
            // Resetting runs from the last dot to the first, each with a quick grow and shrink.
            foreach (var digit in new[] { digit4, digit3, digit2, digit1 })
            {
                await digit.ScaleTo(1.4, 50, Easing.SinOut);
                digit.FillColor = GetResourceColor("BackgroundColor");
                digit.Border.Color = GetResourceColor("PrimaryColor");
                await digit.ScaleTo(1, 50, Easing.SinIn);
            }
            // SetTitle puts back the description text that the error message replaced.
            SetTitle();
            mainGrid.IsEnabled = true;
        }

        public async Task DoValidLoginAnimation() {
            foreach (var digit in new[] { digit1, digit2, digit3, digit4 })
            {
                await digit.ScaleTo(1.4, 80, Easing.SinOut);
                await digit.ScaleTo(1, 80, Easing.SinIn);
            }
        }

        private void ToggleDigits() {
            var digits = new[] { digit1, digit2, digit3, digit4 };
            // A longer entry than four characters leaves the dots as they are.
            if (_pincode.Length > digits.Length)
                return;

            for (int index = 0; index < digits.Length; index++)
            {
                // Example: with "12" entered, dots 1 and 2 get the dark fill and dots 3 and 4 the
                // background colour.
                digits[index].FillColor = index < _pincode.Length
                    ? GetResourceColor("DarkPrimaryColor")
                    : GetResourceColor("BackgroundColor");
            }
        }

        private static Color GetResourceColor(string key) {
            // A resource that is not a Color makes the cast throw.
            return (Color)Application.Current.Resources[key];
        }

        private void WireUpEvents() {
            pinBtn1.Clicked += (sender, e) => AddDigit('1');
            pinBtn2.Clicked += (sender, e) => AddDigit('2');
            pinBtn3.Clicked += (sender, e) => AddDigit('3');
            pinBtn4.Clicked += (sender, e) => AddDigit('4');
            pinBtn5.Clicked += (sender, e) => AddDigit('5');
            pinBtn6.Clicked += (sender, e) => AddDigit('6');
            pinBtn7.Clicked += (sender, e) => AddDigit('7');
            pinBtn8.Clicked += (sender, e) => AddDigit('8');
            pinBtn9.Clicked += (sender, e) => AddDigit('9');
            pinBtn0.Clicked += (sender, e) => AddDigit('0');
            pinBtnDelete.Clicked += (sender, e) => DelDigit();
            pinBtnClear.Clicked += (sender, e) => ClearDigits();
        }

        private async void AddDigit(char digit) {
            // Example: a tap 30 ms after the last accepted one is dropped; one at 60 ms is
            // accepted.
            if (DateTime.Now < _lastInvoke.AddMilliseconds(50))
                return;
            if (Is4DigitsInPin)
                return;
            if (_pincode.Length < 4)
                _pincode += digit.ToString();
            // Only accepted taps reset the debounce time.
            _lastInvoke = DateTime.Now;
            await OnEveryTap();
        }

        private async void DelDigit() {
            // Delete has no debounce, and on an empty entry it still refreshes through OnEveryTap.
            if (_pincode.Length > 0)
                _pincode = _pincode.Remove(_pincode.Length - 1);
            await OnEveryTap();
        }

        private async void ClearDigits() {
            _pincode = "";
            NewPincode = "";
            // Clearing during the repeat step drops the first entry too, so the new PIN must be
            // entered from scratch.
            if (_pinPageMode == PincodeMode.Repeat)
                _pinPageMode = PincodeMode.New;
            await OnEveryTap();
        }

        private async void OnLogoutTapped(object sender, EventArgs e) {
            if (!logoutLabel.IsVisible)
                return;
            // Ends the session when the user chooses to log out instead of entering the PIN.
            await _session.Clear(true, true);
        }
    }
}
