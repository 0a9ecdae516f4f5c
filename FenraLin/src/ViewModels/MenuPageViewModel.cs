/*
 * Builds the side menu from three parts: the signed-in user's name, the build number and a list of
 * buttons that each wrap an action in a command. Help, log out and feedback are always present. A
 * role swap button is added only for leaders, to switch to employee view, or for employees with
 * leader rights, to switch to leader view. Both swap actions rewrite the session's login type
 * before asking the navigation helper to rebuild the main app with that session.
 */
using FenraLin.Database;
using FenraLin.Helpers;
using FenraLin.Interfaces;
using FenraLin.Services;
using FenraLin.ViewModels.Base;
using Newtonsoft.Json;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;
using static FenraLin.ViewModels.Base.TranslationViewModelBase;
using FenraLin.Models;
using FenraLin.Views;

namespace FenraLin.ViewModels
{
    public class MenuPageViewModel : PageViewModelBase
    {
        private readonly NavigationHelper _navigationHelper;
        private readonly ITranslationProvider _translationProvider;
        private bool _isPayingCustomer;

        public string UserName { get; private set; }
        public string Version { get; private set; }
        public List<MenuButton> MenuButtons { get; set; }

        public bool IsPayingCustomer
        {
            get => _isPayingCustomer;
            set => SetProperty(ref _isPayingCustomer, value);
        }

        /// <summary>
        /// Kept so the swap actions can change the login type on the same session object they
        /// navigate with.
        /// </summary>
        public Session _session { get; }

        public MenuPageViewModel(NavigationHelper navigationHelper,
            ITranslationProvider translationProvider,
            Session session,
            IConnectivity connectivity)
            : base(connectivity)
        {
            _navigationHelper = navigationHelper;
            _translationProvider = translationProvider;
            _session = session;
            UserName = session.GivenName + " " + session.SurName;
            Version = $"Build: {Assembly.GetExecutingAssembly().GetName().Version.Build}";
            IsPayingCustomer = session.IsPayingCustomer; 
            

            // Each title comes from its translation token, with the second argument passed as the
            // default text.
            MenuButtons = new List<MenuButton>
            {
                new MenuButton(DoHelp,
                    "help",
                    translationProvider.TokenToText("System.Help", "Hjælp"),
                    "HelpLabel"),
                new MenuButton(DoLogOut,
                    "logout",
                    translationProvider.TokenToText("System.Logout", "Log ud"),
                    "LogoutButton"),
                new MenuButton(DoSendAppFeedback,
                    "feedback",
                    translationProvider.TokenToText("App.feedback", "App feedback"),
                    "FeedbackButton")
            };



            // The two checks test different values of one login type, so at most one swap button
            // is added and other login types get none.
            if (session.LoginType == LoginType.Leader)
            {

                MenuButtons.Add(new MenuButton(DoChangeToEmployee,
                                    "role_swap",
                                    translationProvider.TokenToText("System.ChangeToEmployee", "Skift til medarbejder visning"),
                                    "ChangeToEmployee"));
            }
            if (session.LoginType == LoginType.EmployeeWithLeaderPrivillige)
            {

                MenuButtons.Add(new MenuButton(DoChangeToLeaderView,
                                    "role_swap",
                                    translationProvider.TokenToText("System.ChangeToLeaderView", "Skift til leder visning"),
                                    "ChangeToLeader"));
            }
        }

        private async void DoLogOut()
        {
            // Logging out goes to the pincode page in default mode; nothing in the session is
            // cleared here.
            await _navigationHelper.GotoPincode(PincodeMode.Default);
        }

        private async void DoChangeToLeaderView()
        {
            // The role is set first so that GotoMainApp receives the session with the new login
            // type.
            _session.LoginType = LoginType.Leader;
            await _navigationHelper.GotoMainApp(_session, true);
        }

        private async void DoChangeToEmployee()
        {
            // Mirrors DoChangeToLeaderView, returning to the employee view while keeping leader
            // rights in the login type.
            _session.LoginType = LoginType.EmployeeWithLeaderPrivillige;
            await _navigationHelper.GotoMainApp(_session, true);
        }

        private async void DoSendAppFeedback()
        {
            // Any failure to open the mail composer, including on devices without email support,
            // is swallowed, so the button then does nothing visible.
            try
            {
                var message = new EmailMessage
                {
                    Subject = "My Galbemex feedback",
                    Body = _translationProvider.TokenToText("App.FeedbackBody", "Help us improve - and provide some feedback"),
                    To = new List<string> { "feedback@support.example" }
                };
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // Email is not supported on this device
            }
            catch (Exception)
            {
                // Some other exception occurred
            }
        }

        private async void DoHelp()
        {
            // Opens the help page in the browser the system prefers.
            await Browser.OpenAsync("https://help.example/app/", BrowserLaunchMode.SystemPreferred);
        }

        /// <summary>
        /// Represents a Menu-button to be shown on it's page
        /// </summary>
        public class MenuButton
        {
            /// <summary>
            /// Creates a new menu button instance
            /// </summary>
            /// <param name="func">The action to be invoked when this menu button is pressed</param>
            /// <param name="imageSource">The image to show on the menu button</param>
            /// <param name="title">The title of the button</param>
            /// <param name="label">Automation-id for this button</param>
            public MenuButton(Action func, string imageSource, string title, string label)
            {
                // The action is wrapped in a Xamarin.Forms Command so the menu view can bind to
                // Func directly.
                Func = new Command(func);
                ImageSource = imageSource;
                Title = title;
                Label = label;
            }

            /// <summary>
            /// The Function to call when the button is pressed
            /// </summary>
            public ICommand Func { get; set; }

            /// <summary>
            /// The image to show on the button
            /// </summary>
            public string ImageSource { get; set; }

            /// <summary>
            /// The title of the button
            /// </summary>
            public string Title { get; set; }

            /// <summary>
            /// Automation id, set from the label argument.
            /// </summary>
            public string Label { get; set; }
        }
    }
}
