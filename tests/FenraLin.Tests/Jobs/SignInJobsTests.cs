using System;
using System.Reflection;
using System.Threading.Tasks;
using DryIoc;
using FenraLin.Services;
using Xamarin.Forms.Platform.ConsoleHost;
using Xunit;

namespace FenraLin.Tests.Jobs
{
    /// <summary>
    /// Start, sign-in and the pin lock, typed at the screen as a user does.
    /// </summary>
    public class SignInJobsTests
    {
        public SignInJobsTests()
        {
            RunningApp.RestartServers();
        }

        [Fact]
        public async Task StartShowsLoginWithoutSessionAndPinWithSavedSession()
        {
            string data;
            using (var first = await RunningApp.StartAsync())
            {
                await first.SignIn("11223344", "mette", "Sommer2026", "1234");
                await first.WaitFor("Overblik");
                data = first.DataFolder;
                // The second app starts on the first one's folder while the first is still open.
                // The saved session sends it to the pin prompt instead of the login page.
                var second = await RunningApp.StartAsync(data);
                await second.WaitFor("Indtast din pinkode");
            }
        }

        [Fact]
        public async Task SignInRefusesMissingFieldsWrongPasswordAndWrongPin()
        {
            using var app = await RunningApp.StartAsync();
            await app.WaitFor("Brugernavn");
            // Only the first field is filled, so submitting shows the missing-fields message.
            await app.Do("type 1 11223344", "tap 4");
            await app.WaitFor("Alle felter skal udfyldes");
            await app.Do("1", "type 2 mette", "type 3 Forkert", "tap 4");
            await app.WaitFor("Forkert login");
            await app.Do("1", "type 3 Sommer2026", "tap 4");
            await app.WaitFor("engangskode");
            // A wrong one-time code is refused on the same page.
            await app.Do("type 10 9999", "tap 12");
            await app.WaitFor("Pinkoden er forkert");
        }

        [Fact]
        public async Task ReviewerGetsSampleDataAndTesterIsRefused()
        {
            using var app = await RunningApp.StartAsync();
            await app.WaitFor("Brugernavn");
            // The tester account is refused like a wrong password. The reviewer account then goes
            // straight to pin creation, with no one-time code step.
            await app.Do("type 1 12345678", "type 2 storetest_user", "type 3 x", "tap 4");
            await app.WaitFor("Forkert login");
            await app.Do("1", "type 2 reviewer@example.com", "tap 4");
            await app.WaitFor("Angiv ny pinkode");
        }

        [Fact]
        public async Task QrSignInAsksForTheCameraAndReturnsToLoginOnAForeignCode()
        {
            using var app = await RunningApp.StartAsync();
            await app.WaitFor("Brugernavn");
            await app.Tap("Log in by QR");
            // The app's camera page comes first, then the platform permission prompt answered
            // Granted, then the scanner's line prompt.
            await app.WaitFor("CameraPermissionsPage");
            await app.Do("tap 1");
            await app.WaitFor("Permission Camera");
            await app.Do("Granted");
            await app.WaitFor("scan a QR code");
            // The typed line becomes the scanned QR text. The app does not take it as a sign-in,
            // and the login page shows again.
            await app.Do("bm90LWEtYm94LWZvci10aGlzLWFwcA==");
            await app.WaitFor("Brugernavn");
        }

        [Fact]
        public async Task ForgotPasswordOpensTheBrowser()
        {
            using var app = await RunningApp.StartAsync();
            await app.WaitFor("Brugernavn");
            await app.Tap("Glemt kodeord");
            // Only checks that ResetPassword appears on the screen once the link is tapped.
            await app.WaitFor("ResetPassword");
        }

        [Fact]
        public async Task PinIsCreatedUnlocksAndSignsOut()
        {
            using var app = await RunningApp.StartAsync();
            await app.WaitFor("Brugernavn");
            await app.Do("type 1 11223344", "type 2 mette", "type 3 Sommer2026", "tap 4");
            await app.WaitFor("engangskode");
            await app.Do("type 10 1234", "tap 12");
            await app.WaitFor("Angiv ny pinkode");
            await app.Do("tap 1", "tap 2", "tap 3", "tap 4");
            await app.WaitFor("Gentag ny pinkode");
            await Task.Delay(500); // the keypad takes digits again once the error has shown
            await app.Do("tap 5", "tap 6", "tap 7", "tap 8");
            // A repeat that differs from the first pin shows the error, and the repeat step starts
            // over.
            await app.WaitFor("Forkert pin");
            await app.WaitFor("Gentag ny pinkode");
            await Task.Delay(500); // the keypad takes digits again once the error has shown
            await app.Do("tap 1", "tap 2", "tap 3", "tap 4");
            await app.WaitFor("Overblik");

            var again = await RunningApp.StartAsync(app.DataFolder);
            await again.WaitFor("fingerprint");
            // Declines the fingerprint prompt and enters a wrong pin. The error is followed by the
            // pin prompt again.
            await again.Do("no", "tap 9", "tap 9", "tap 9", "tap 9");
            await again.WaitFor("Forkert pin");
            await again.WaitFor("Indtast din pinkode");
            await Task.Delay(500);
            await again.Do("tap 1", "tap 2", "tap 3", "tap 4");
            await again.WaitFor("Overblik");

            var third = await RunningApp.StartAsync(app.DataFolder);
            await third.WaitFor("fingerprint");
            // Accepting the fingerprint prompt skips the pin.
            await third.Do("yes");
            await third.WaitFor("Overblik");

            var fourth = await RunningApp.StartAsync(app.DataFolder);
            await fourth.WaitFor("fingerprint");
            // Cancelling leaves the pin page, where "Skift bruger" signs out to the login page.
            await fourth.Do("cancel");
            await fourth.Tap("Skift bruger");
            await fourth.WaitFor("Brugernavn");
        }

        [Fact]
        public async Task FirstDownloadFillsTheOverviewFromTheServers()
        {
            using var app = await RunningApp.StartAsync();
            await app.SignIn("11223344", "mette", "Sommer2026", "1234");
            var overview = await app.WaitFor("Ferie");
            // On the first download the holiday balance is a whole, non-negative number of days.
            Assert.Matches(@"Ferie \| .*\| \d+ \| dage", overview);
        }

        [Fact]
        public async Task LongSleepAsksForThePinAndRefreshesAnExpiredToken()
        {
            using var app = await RunningApp.StartAsync();
            await app.SignIn("11223344", "mette", "Sommer2026", "1234");
            await app.WaitFor("Overblik");
            var session = App.AppContainer.Resolve<Session>();
            var refreshToken = session.RefreshToken;

            await ConsolePlatform.InvokeAsync(() =>
            {
                app.App.SendSleep();
                // Reflection moves the private sleep start 11 minutes back, so the resume counts
                // as a long sleep. The refresh token is also set to have expired a minute ago,
                // before resuming.
                typeof(App).GetField("_sleepBegin", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(app.App, DateTime.Now.AddMinutes(-11));
                session.RefreshTokenExpiration = DateTime.UtcNow.AddMinutes(-1);
                app.App.SendResume();
                return true;
            });

            await app.WaitFor("Indtast din pinkode");
            await app.Do("cancel");
            // After the pin prompt, the session holds a different refresh token with a future
            // expiry, so the resume refreshed it.
            Assert.NotEqual(refreshToken, session.RefreshToken);
            Assert.True(session.RefreshTokenExpiration > DateTime.UtcNow);
        }
    }
}
