/*
 * Drives the login screen: it collects CVR, username, password and pin code, validates that each
 * is filled in, and routes a submitted login along one of three paths. Two fixed CVR/username
 * pairs from CredentialsLookup are intercepted: the reviewer pair gets a fake session with mock
 * data, and the tester pair is checked against the server and then signed in with a stored refresh
 * token. Any other pair is validated by LoginService, which yields a token kept in Token and opens
 * a pin-code popup through MessagingCenter. Submitting the pin then combines Token and PinCode for
 * the second step. Every successful path ends by navigating to the pin-code page in New mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FenraLin.Database;
using FenraLin.Exceptions;
using FenraLin.Helpers;
using FenraLin.Interfaces;
using FenraLin.Integrations.Sso.Entities;
using FenraLin.Integrations.Sso.Enums;
using FenraLin.Models;
using FenraLin.Services;
using FenraLin.ViewModels.Base;
using FenraLin.Views;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace FenraLin.ViewModels
{
    public class LoginPageViewModel : PageViewModelValidationBase
    {
        private readonly LoginService _loginService;
        private readonly AuditProvider _auditProvider;
        private readonly MockDataProvider _mockDataProvider;
        private readonly NavigationHelper _navigationHelper;
        private readonly ITranslationProvider _translationProvider;

        private string _selectedLoginType;
        private string _selectedPayingType;
        private string _pincode;
        private string _cvr;
        private string _username;
        private string _password;

        /// <summary>
        /// Null until DoTypicalLogin gets an OK validation, and read later by
        /// DoTwoWayAuthentication, so the credentials step must succeed before the pin step can
        /// work.
        /// </summary>
        public string Token { get; set; }
        public ICommand SubmitCredentials { get; set; }
        public ICommand SubmitPinCode { get; set; }
        public ICommand ForgotPassword { get; set; }
        public ICommand CheatLogin { get; set; }
        public ICommand QRLogin { get; set; }
        public string SelectedLoginType
        {
            get => _selectedLoginType;
            set => SetProperty(ref _selectedLoginType, value);
        }
        /// <summary>
        /// Lists every LoginType name except those containing "Undefined". DoCheatLogin parses the
        /// selected name back into the enum.
        /// </summary>
        public List<string> LoginTypes => Enum.GetNames(typeof(LoginType)).Where(x => !x.Contains("Undefined")).ToList();
        public string SelectedPayingType
        {
            get => _selectedPayingType;
            set => SetProperty(ref _selectedPayingType, value);
        }
        /// <summary>
        /// All PayingType names are offered with no filtering, and DoCheatLogin parses the chosen
        /// one back.
        /// </summary>
        public List<string> PayingType => Enum.GetNames(typeof(PayingType)).ToList();

        public LoginPageViewModel(LoginService loginService, AuditProvider auditProvider, MockDataProvider mockDataProvider, NavigationHelper navigationHelper, ITranslationProvider translationProvider, IConnectivity connectivity) : base(connectivity)
        {
            _loginService = loginService;
            _auditProvider = auditProvider;
            _mockDataProvider = mockDataProvider;
            _navigationHelper = navigationHelper;
            _translationProvider = translationProvider;

            // Each can-execute check reads the current validation errors, which the property
            // setters keep up to date.
            SubmitCredentials = new Command(DoCredentialsValidation, CanSubmitCredentials);
            SubmitPinCode = new Command(DoTwoWayAuthentication, CanSubmitPincode);
            ForgotPassword = new Command(DoForgotPasswordRedirect);

            CheatLogin = new Command(async() => await DoCheatLogin());
            QRLogin = new DelegateCommand(GoToQrLogin);

            // These defaults must match enum member names exactly, because Enum.Parse in
            // DoCheatLogin throws on an unknown name.
            SelectedLoginType = "Employee";
            SelectedPayingType = "Paying";
        }

        protected async void GoToQrLogin()
        {
            await _navigationHelper.GoToQR();
        }

        /// <summary>
        /// Each rule is registered under the property's nameof name. The setters and the
        /// can-execute checks look errors up by that same name, so a renamed property needs the
        /// string literals in CanSubmitCredentials and CanSubmitPincode changed too.
        /// </summary>
        protected override void LoadAllRules()
        {
            AddRuleToProperty("Password not entered", () => !string.IsNullOrEmpty(Password), nameof(Password));
            AddRuleToProperty("Username not entered", () => !string.IsNullOrEmpty(Username), nameof(Username));
            AddRuleToProperty("CVR not entered", () => !string.IsNullOrEmpty(Cvr), nameof(Cvr));
            AddRuleToProperty("Pincode not entered", () => !string.IsNullOrEmpty(PinCode), nameof(PinCode));
        }

        /// <summary>
        /// Returns false if any of the three credential fields currently has a rule error, and also
        /// shows a missing-fields alert. The alert call is not awaited, so it opens while the
        /// method returns.
        /// </summary>
        private bool CanSubmitCredentials()
        {
            if (PropertyHasError("Cvr") || PropertyHasError("Username") || PropertyHasError("Password"))
            {
               Application.Current.MainPage.DisplayAlert(_translationProvider.TokenToText("LoginPage.MissingFields", "Alle felter skal udfyldes"), _translationProvider.TokenToText("LoginPage.MissingFieldsPrompt", "Bemærk at alle felter skal være udfyldt for at komme videre"), _translationProvider.TokenToText("System.Ok", "OK"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same pattern as CanSubmitCredentials, but only for PinCode. The literal "PinCode"
        /// matches nameof(PinCode) used in LoadAllRules.
        /// </summary>
        private bool CanSubmitPincode()
        {
            if (PropertyHasError("PinCode"))
            {
                Application.Current.MainPage.DisplayAlert(_translationProvider.TokenToText("LoginPage.MissingPin", "Pinkode skal udfyldes"), _translationProvider.TokenToText("LoginPage.MissingPinPrompt", "Bemærk at pinkoden skal være udfyldt for at komme videre"), _translationProvider.TokenToText("System.Ok", "Ok"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The reviewer check is made first, so a pair matching both lookups takes the cheat path.
        /// For example, a reviewer CVR and username skip all server calls and go straight to
        /// DoCheatLogin.
        /// </summary>
        private async void DoCredentialsValidation()
        {
            var isReviewer = this.IsReviewerAccount();
            var isTester = this.IsTestAccount();
            Func<Task> loginAction = isReviewer ? (Func<Task>)this.DoCheatLogin
                : isTester ? (Func<Task>)this.DoTestLogin
                : this.DoTypicalLogin;
            await loginAction();
        }

        /// <summary>
        /// Stores the returned token and asks the view to open the pin popup. Any status other than
        /// Status0K shows the wrong-login alert and leaves Token unchanged.
        /// </summary>
        private async Task DoTypicalLogin()
        {
            var validateCredentials = await _loginService.ValidateCredentials(Cvr, Username, Password);
            if (validateCredentials.Status == SsoStatusCodes.Status0K)
            {
                Token = validateCredentials.Token;
                MessagingCenter.Send(this, "OpenPinCodePopup");
            }
            else
            {
                await DisplayLoginError();
            }
        }

        /// <summary>
        /// Checks the typed credentials with the server first. On success it ignores the returned
        /// token and logs in with the tester's stored refresh token, so the pin popup is never
        /// shown.
        /// </summary>
        private async Task DoTestLogin()
        {
            try
            {
                var validateCredentials = await _loginService.ValidateCredentials(Cvr, Username, Password);
                if (validateCredentials.Status != SsoStatusCodes.Status0K)
                {
                    await DisplayLoginError();
                    return;
                }

                var success = await _loginService.LoginWithRefreshToken(CredentialsLookup.Tester.RefreshToken);
                if (success)
                {
                    await _navigationHelper.GotoPincode(PincodeMode.New);
                }
                else
                {
                    await DisplayLoginError();
                }
            }
            catch (NoValidUserException)
            {
                await DisplayNoValidUserLoginError();
            }
            catch (Exception)
            {
                await DisplayLoginError();
            }
        }

        private async Task DisplayNoValidUserLoginError()
        {
            await Application.Current.MainPage
                .DisplayAlert(_translationProvider.TokenToText("LoginPage.NoValidUserTitle", "Fejl i opsætning"), _translationProvider.TokenToText("LoginPage.NoValidUserMessage", "Opsætningen på din konto er mangelfuld. Kontakt din HR-afdeling."),  _translationProvider.TokenToText("System.Ok", "Ok"));
        }

        private async Task DisplayLoginError()
        {
            await Application.Current.MainPage
                .DisplayAlert(_translationProvider.TokenToText("LoginPage.WrongLogin", "Forkert login"), _translationProvider.TokenToText("LoginPage.WrongLoginPrompt", "Der kunne ikke findes en bruger med de indtastede værdier, prøv igen."),  _translationProvider.TokenToText("System.Ok", "Ok"));
        }
        
        /// <summary>
        /// Compares both CVR and Username exactly; the password plays no part in choosing this
        /// path.
        /// </summary>
        private bool IsTestAccount()
        {                                             
            return Cvr == CredentialsLookup.Tester.Cvr && Username == CredentialsLookup.Tester.User;
        }

        private bool IsReviewerAccount()
        {
            return Cvr == CredentialsLookup.Reviewer.Cvr && Username == CredentialsLookup.Reviewer.User;
        }

        /// <summary>
        /// Second login step. It sends the token saved by DoTypicalLogin together with the entered
        /// pin. Every failure branch closes the popup, so the user has to submit the credentials
        /// again to get a fresh token.
        /// </summary>
        private async void DoTwoWayAuthentication()
        {
            try
            {
                var success = await _loginService.LoginWithTokenAndPincode(Token, PinCode);

                if (success)
                {
                    // Tells subscribers the two-factor step passed before navigation leaves this
                    // page.
                    MessagingCenter.Send(this, "Accept Two Factor");

                    await _navigationHelper.GotoPincode(Views.PincodeMode.New);
                }
                else
                {
                    // A false result is treated as incomplete account setup rather than a wrong
                    // pin. Only an exception that is not a NoValidUserException leads to the
                    // wrong-pin alert below.
                    await Application.Current.MainPage.DisplayAlert(_translationProvider.TokenToText("LoginPage.WrongInformation", "Manglende oplysninger på brugeren"), _translationProvider.TokenToText("LoginPage.WrongInformationPrompt", "Din bruger er ikke rigtig sat op, tjek med din HR afdeling."),  _translationProvider.TokenToText("System.Ok", "Ok"));

                    MessagingCenter.Send(this, "ClosePinCodePopup");
                }
            }
            catch (NoValidUserException ex)
            {
                // Failures are audited with the exception before the user is told, in both catch
                // branches.
                _auditProvider.Log("Login", "No Valid User", false, ex);
                await DisplayNoValidUserLoginError();
                MessagingCenter.Send(this, "ClosePinCodePopup");
            }
            catch (Exception ex)
            {
                _auditProvider.Log("Login", nameof(DoTwoWayAuthentication), false, ex);

                await Application.Current.MainPage.DisplayAlert(_translationProvider.TokenToText("LoginPage.WrongPin", "Pinkoden er forkert"), _translationProvider.TokenToText("LoginPage.WrongPinPrompt", "Den indtastede pinkode er forkert, prøv igen."), _translationProvider.TokenToText("System.Ok", "Ok"));
                MessagingCenter.Send(this, "ClosePinCodePopup");
            }
        }

        /// <summary>
        /// Opens the password-reset page in the system's preferred browser and does not wait for
        /// the user to return.
        /// </summary>
        private async void DoForgotPasswordRedirect()
        {
            await Browser.OpenAsync("https://logon.example/Login/ResetPassword?cvr=&userName=&applicationName=PayrollProd", BrowserLaunchMode.SystemPreferred);
        }

        /// <summary>
        /// Builds a local session from the selected login and paying types instead of checking
        /// anything with the server. For example, "Employee" with "Paying" gives LoginType.Employee
        /// with isPaying true.
        /// </summary>
        private async Task DoCheatLogin()
        {
            var loginType = Enum.Parse<LoginType>(SelectedLoginType);
            var payingType = Enum.Parse<PayingType>(SelectedPayingType);
            var isPaying = payingType == Models.PayingType.Paying;
            // Passed to CreateFakeSession as true on every call.
            var isAppEnabled = true;
            var success = await _loginService.CreateFakeSession(loginType, isPaying, isAppEnabled);

            if (success)
            {
                // Mock data is populated only after the fake session is created and before
                // navigation, so the next page has data to show. If CreateFakeSession returns
                // false, nothing happens and no alert is shown.
                _mockDataProvider.Populate();
                await _navigationHelper.GotoPincode(PincodeMode.New);
            }
        }

        public string PinCode
        {
            get { return _pincode; }
            set
            {
                // Each of these setters runs the property's rules right after the value changes,
                // so PropertyHasError in the can-execute checks reflects the latest input.
                SetProperty(ref _pincode, value);
                ExecuteAllRulesOnProperty(nameof(PinCode));
            }
        }

        public string Cvr
        {
            get { return _cvr; }
            set
            {
                SetProperty(ref _cvr, value);
                ExecuteAllRulesOnProperty(nameof(Cvr));
            }
        }

        public string Username
        {
            get { return _username; }
            set
            {
                SetProperty(ref _username, value);
                ExecuteAllRulesOnProperty(nameof(Username));
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                SetProperty(ref _password, value);
                ExecuteAllRulesOnProperty(nameof(Password));
            }
        }
    }
}
