/*
 * Asks for camera permission when the user chooses to open the camera, then continues to the QR
 * scanner if permission was granted and navigates back otherwise.
 */
using System;
using FenraLin.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FenraLin.ViewModels
{
    public class CameraPermissionsPageViewModel
    {
        private readonly NavigationHelper _navHelper;

        public System.Windows.Input.ICommand OpenCameraCommand { get; set; }
        public System.Windows.Input.ICommand GoBackCommand { get; set; }

        public CameraPermissionsPageViewModel(NavigationHelper helper)
        {
            _navHelper = helper;
            GoBackCommand = new Command(GoBack);
            OpenCameraCommand = new Command(GotoQRScanner);
        }

        private async void GotoQRScanner()
        {
            var status = await Permissions.RequestAsync<Permissions.Camera>();
            // Every denial-like status, Unknown included, leads back; only Granted opens the
            // scanner, and a status outside these cases throws.
            switch (status)
            {
                case PermissionStatus.Unknown:
                case PermissionStatus.Denied:
                case PermissionStatus.Disabled:
                case PermissionStatus.Restricted:
                    await _navHelper.GoBackAsync();
                    break;
                case PermissionStatus.Granted:
                    await _navHelper.GoToQR();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        private async void GoBack()
        {
            await _navHelper.GoBackAsync();
        }
    }
}
