/*
 * Logs the user in from a scanned QR code, or from a token passed in place of a scan. The payload
 * is decrypted with a key pair and exchanged through the login service. Success leads to creating
 * a new pincode, while a missing scan, a refused login or any exception goes back to the root
 * page.
 */
using FenraLin.Helpers;
using FenraLin.Interfaces;
using FenraLin.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZXing;

namespace FenraLin.ViewModels
{
    public class QrScannerPageViewModel
       
    {
        private readonly NavigationHelper _navHelper;
        private readonly LoginService _loginService;

        public QrScannerPageViewModel(NavigationHelper navHelper, LoginService loginService)
        {
            _navHelper = navHelper;
            _loginService = loginService;
        }

        /// <summary>
        /// When overrideToken is set, the scanner is skipped entirely; a null scan result with no
        /// token sends the user back to root.
        /// </summary>
        public async Task Login(string overrideToken = null)
        {
            Result qrResult = null;
            if (overrideToken == null)
            {
                qrResult = await DependencyService.Get<INativePages>().StartActivityInAndroid();
            }
            if (qrResult != null || overrideToken != null)
            {
                var loggedIn = false;
                try
                {
                    var qrPayload = overrideToken != null ? overrideToken : qrResult.Text;

                    var publicKey = "<PUBLIC_KEY>";
                    var secretKey = "<SECRET_KEY>";

                    var helper = new MyGalbemexEncryptionHelper(publicKey, secretKey);

                    // The decrypted payload is used as a refresh token, and decryption failures
                    // land in the catch below.
                    loggedIn = await _loginService.LoginWithRefreshToken(helper.Decrypt(qrPayload));
                    if (!loggedIn)
                    {
                        await _navHelper.GoBackToRootAsync();
                    }
                }
                catch (Exception ex)
                {
                    await _navHelper.GoBackToRootAsync();
                }
                finally
                {
                    if (loggedIn)
                    {
                        await _navHelper.GotoPincode(Views.PincodeMode.New);
                    }
                }
            }
            else // null
                await _navHelper.GoBackToRootAsync();
        }
    }
}
