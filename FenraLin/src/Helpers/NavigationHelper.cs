using System;
using System.Linq;
using System.Threading.Tasks;
using FenraLin.Models;
using FenraLin.Services;
using FenraLin.ViewModels;
using FenraLin.Views;
using Prism.Navigation;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FenraLin.Helpers
{
    /// <summary>
    /// The app's ways between its pages, over Prism's navigation service. A failed navigation is
    /// logged rather than thrown, so a view model's command never crashes on it.
    /// </summary>
    public class NavigationHelper
    {
        /// <summary>
        /// The salary code of mileage allowance, which is registered on its own page.
        /// </summary>
        private const int MileageSalaryCode = 9011;

        private readonly INavigationService _navigationService;
        private readonly AuditProvider _auditProvider;

        public NavigationHelper(INavigationService navigationService, AuditProvider auditProvider)
        {
            _navigationService = navigationService;
            _auditProvider = auditProvider;
        }

        public async Task GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null)
        {
            Check(await _navigationService.GoBackAsync(parameters, useModalNavigation), "back");
        }

        /// <summary>
        /// Back to the first page: the root of the navigation page shown, or, when pages are shown
        /// modally over the main page (the type selection, the salary forms), the main page, by
        /// closing them top first. Popups are not pages of the way back and stay open.
        /// </summary>
        public async Task GoBackToRootAsync()
        {
            var modals = Application.Current?.MainPage?.Navigation.ModalStack.Count(page => !(page is PopupPage)) ?? 0;
            if (modals > 0)
            {
                for (; modals > 0; modals--)
                {
                    await GoBackAsync(null, true);
                }
                return;
            }
            Check(await _navigationService.GoBackToRootAsync(), "back to root");
        }

        /// <summary>
        /// Navigates unless the page asked for is already the one shown; forceReload opens it
        /// again anyway.
        /// </summary>
        public async Task SafeNavigateAsync(string path, INavigationParameters parameters = null, bool? useModalNavigation = null, bool forceReload = false)
        {
            var target = path.Split('/').Last().Split('?')[0];
            if (!forceReload && CurrentPage()?.GetType().Name == target)
            {
                return;
            }
            Check(await _navigationService.NavigateAsync(path, parameters, useModalNavigation), path);
        }

        public Task GotoLogin()
        {
            return SafeNavigateAsync("/StyledNavigationPage/LoginPage", forceReload: true);
        }

        public Task GotoPincode(PincodeMode mode)
        {
            return SafeNavigateAsync("/PincodePage", new NavigationParameters { { "PincodeMode", mode } }, forceReload: true);
        }

        /// <summary>
        /// Opens the main tabs for the session's login type, after the first download when the
        /// database still needs it. Without forceReload the tabs already shown are kept.
        /// </summary>
        public Task GotoMainApp(Session session, bool forceReload = false)
        {
            if (session.RequiresInitialization())
            {
                return SafeNavigateAsync("/InitializationPage", forceReload: true);
            }
            var tabs = session.LoginType == LoginType.Leader
                ? new[] { nameof(ApprovalPage), nameof(MenuPage) }
                : new[] { nameof(OverviewPage), nameof(RegistrationsPage), nameof(MenuPage) };
            var path = "/" + nameof(MainTabbedPage) + "?" + string.Join("&", tabs.Select(tab => "createTab=" + tab));
            return SafeNavigateAsync(path, forceReload: forceReload);
        }

        /// <summary>
        /// The scanner opens once the camera may be used; until then the page that asks for it.
        /// </summary>
        public async Task GoToQR()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
            await SafeNavigateAsync(status == PermissionStatus.Granted ? nameof(QRScannerPage) : nameof(CameraPermissionsPage));
        }

        public Task GoToSalaryRegistration(TypeSelection selection, DateTime selectedDate)
        {
            return selection.TypeCode == MileageSalaryCode
                ? EditMileagePageViewModel.Create(this, selectedDate, selection)
                : EditSalaryPageViewModel.Create(this, selectedDate, selection);
        }

        private void Check(INavigationResult result, string where)
        {
            if (!result.Success)
            {
                _auditProvider.Log("Navigation", $"Could not navigate: {where}", false, result.Exception);
            }
        }

        /// <summary>
        /// The page the user sees: the top modal page or the main page, followed through
        /// navigation and tabbed pages.
        /// </summary>
        private static Page CurrentPage()
        {
            var mainPage = Application.Current?.MainPage;
            var page = mainPage?.Navigation.ModalStack.LastOrDefault() ?? mainPage;
            while (page is IPageContainer<Page> container && container.CurrentPage != null)
            {
                page = container.CurrentPage;
            }
            return page;
        }
    }
}
