using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using FenraLin.Converters;
using FenraLin.Database.Models.Enums;
using FenraLin.Models;
using FenraLin.Models.Attachments.Factory;
using FenraLin.ViewModels;
using DryIoc;
using FenraLin.Integrations.API.AbsenceApi.Entities.DTO;
using FenraLin.Integrations.API.AbsenceApi.Entities.Request;
using FenraLin.Integrations.API.AbsenceApi.Interfaces;
using FenraLin.Services;
using Xamarin.Essentials;
using Xunit;

namespace FenraLin.Tests.Jobs
{
    /// <summary>
    /// The overview, the registrations tab, the absence, salary and mileage forms, attachments and
    /// the details of a registration, typed at the screen as a user does. Mette's phone is offline
    /// after signing in, which keeps the survey away; the sync does not ask for the network.
    /// </summary>
    public class RegistrationJobsTests : IDisposable
    {
        /// <summary>
        /// Restarting first keeps registrations made by an earlier test from changing the balances
        /// this test reads.
        /// </summary>
        public RegistrationJobsTests()
        {
            RunningApp.RestartServers();
        }

        /// <summary>
        /// Random is unseeded and shared, so hours, amounts and days differ from run to run, and
        /// the created entry is found on screen by these values.
        /// </summary>
        private static readonly Random Random = new Random();

        public void Dispose()
        {
            // SignedInMette sets the network to None. Setting it back here keeps later tests from
            // starting offline.
            StandInHost.NetworkAccess = NetworkAccess.Internet;
        }

        [Fact]
        public async Task OverviewShowsBalancesWithUnitsAndSubBalancesAndRefreshes()
        {
            using var app = await RunningApp.StartAsync();
            await app.SignIn("11223344", "mette", "Sommer2026", "1234");
            var overview = await app.WaitFor("Firmafravær");
            // Holiday is counted in days and the company absence in hours. The values may be
            // negative or have a decimal point.
            Assert.Matches(@"\| Ferie \|.*\| -?[\d.]+ \| dage", overview);
            Assert.Matches(@"\| Firmafravær \|.*\| -?[\d.]+ \| timer", overview);

            await app.Tap("| Ferie |");
            await app.WaitFor("Betalte feriedage i år");
            await app.WaitFor("Ferie indeværende år");
            // While the current-year part is not negative, the prepaid explanation is absent.
            Assert.DoesNotContain("forudlønnet", app.Screen.Render());

            // More holiday taken this year than the months passed have earned: the current year's
            // part goes below zero, and the overview explains why after a refresh.
            var session = App.AppContainer.Resolve<Session>();
            // One more day than the elapsed months accrue at 25 a year. For example, in April 25 *
            // 3 / 12 is 6 by integer division, plus 1 gives 7 days. In January it gives 0 + 1 = 1
            // day.
            var days = 25 * (DateTime.Today.Month - 1) / 12 + 1;
            var start = new DateTime(DateTime.Today.Year, 1, 1);
            // Posted straight to the absence server with the session's ids and token, bypassing
            // the form, with type code "10". A single registration spans the whole group, from 1
            // January for the counted days.
            await App.AppContainer.Resolve<IAbsenceService>().PostAbsence(session.OrganisationId, session.HrEmployeeId, new AbsenceActionRequest
            {
                EmployeeId = session.HrEmployeeId,
                Absence = new AbsenceGroupDto
                {
                    Type = new AbsenceTypeDto { Code = "10" }, StartDate = start, EndDate = start.AddDays(days), Duration = days,
                    Registrations = { new AbsenceRegistrationDto { StartDate = start, EndDate = start.AddDays(days), Duration = days } }
                }
            }, session.JwtToken, false, session.HrUserId);
            await app.Tap("(pull to refresh)");
            // The expected value assumes the seed balance is 25 days with nothing else taken.
            // After the refresh the overview shows 25 minus the posted days.
            await app.WaitFor($"| Ferie | (img down_arrow) | {25 - days} | dage");
            await app.Tap("| Ferie |");
            // The explanation appears now that the current-year part is below zero.
            await app.WaitFor("forudlønnet");
        }

        [Fact]
        public async Task AbsenceIsRefusedUntilValidThenSentAndShownInItsMonth()
        {
            using var app = await SignedInMette();
            await app.Do("tab 2");
            await app.Tap("(img arrow)");
            // The first day of the next month, which the arrow tap should show.
            var day = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1);
            await app.WaitFor($"date: {day:dd MMM yyyy}");
            await app.Tap("[ + ]");
            await app.Tap("] Ferie");
            await app.WaitFor("Tilføj ferie / fri");
            // Save stays hidden until the form is valid.
            Assert.DoesNotContain("] Gem", app.Screen.Render());

            await app.Tap("Vælg type");
            await app.Tap("] Ferie");
            await app.WaitFor("Type | Ferie");
            // The second date handle from the top is the end date. An end one day before the first
            // of the month keeps Save hidden.
            var stop = app.Handles("date:")[1];
            await app.Do($"pick {stop} {day.AddDays(-1):yyyy-MM-dd}");
            Assert.DoesNotContain("] Gem", app.Screen.Render());
            // An end one day after the start and a duration of 2 make the form valid.
            await app.Do($"pick {stop} {day.AddDays(1):yyyy-MM-dd}", $"type {app.HandleOf("entry:")} 2");
            await app.Tap("] Gem");

            await app.WaitFor("Ferie | 2 dage | (img status_pending)");
            await app.Tap("(img left_arrow)");
            await app.WaitFor($"date: {DateTime.Today:dd MMM yyyy}");
            // The entry shows only in its own month. Going back to today's month hides it, and
            // going forward again brings it back.
            Assert.DoesNotContain("Ferie | 2 dage", app.Screen.Render());
            await app.Tap("(img arrow)");
            await app.WaitFor("Ferie | 2 dage | (img status_pending)");
        }

        [Fact]
        public async Task DetailsShowAnAbsenceThatIsEditedAndDeletedOnTheServer()
        {
            using var app = await SignedInMette();
            // Reads the current holiday balance so that each later expectation is relative to it,
            // whatever earlier steps left.
            var before = int.Parse(Regex.Match(app.Screen.Render(), @"\| Ferie \|.*\| (-?\d+) \| dage").Groups[1].Value);
            // An offset of 0 to 329 days from 1 January, so the day always falls in the current
            // year.
            var day = new DateTime(DateTime.Today.Year, 1, 1).AddDays(Random.Next(0, 330));
            await NewRegistration(app, day, "Ferie");
            await app.Tap("Vælg type");
            await app.Tap("] Ferie");
            await app.WaitFor("Type | Ferie");
            // The end the day after, a duration of 2 and a note that the details page must show.
            await app.Do($"pick {app.Handles("date:")[1]} {day.AddDays(1):yyyy-MM-dd}", $"type {app.HandleOf("entry:")} 2",
                $"type {app.HandleOf("editor:")} Sommerhus");
            await app.Tap("] Gem");
            await app.Tap("Ferie | 2 dage | (img status_pending)");
            await app.WaitFor($"{day:dd.MM.yyyy} - {day.AddDays(1):dd.MM.yyyy}");
            await app.WaitFor("Sommerhus");
            await app.Do("back");
            // The server's count drops by the 2 days registered.
            await RefreshedOverview(app, $"| Ferie | (img down_arrow) | {before - 2} | dage");

            await app.Do("tab 2");
            await app.Tap("Ferie | 2 dage | (img status_pending)");
            await app.Tap("] Rediger");
            await app.WaitFor("Redigér ferie / fri");
            // Editing the duration to 1 gives one day back.
            await app.Do($"type {app.HandleOf("entry:")} 1");
            await app.Tap("] Gem");
            await app.WaitFor("Ferie | 1 dage | (img status_pending)");
            await RefreshedOverview(app, $"| Ferie | (img down_arrow) | {before - 1} | dage");

            await app.Do("tab 2");
            await app.Tap("Ferie | 1 dage");
            await app.Tap("] Slet");
            await app.WaitFor("Ønsker du at fortsætte?");
            // Answers the confirmation dialog. After the delete the day is empty and the balance
            // returns to its starting value.
            await app.Do("Ja");
            await app.WaitFor("Ingen registreringer denne dag");
            await RefreshedOverview(app, $"| Ferie | (img down_arrow) | {before} | dage");
        }

        [Fact]
        public async Task SalaryTakesTheAmountOfItsTypeAndAProjectAndIsSent()
        {
            using var app = await SignedInMette();
            // Whole hours from 10 to 98. The ",5" typed below adds half an hour.
            var hours = Random.Next(10, 99);
            await NewRegistration(app, DateTime.Today, "Arbejde");
            await app.Tap("] Overarbejde (timer)");
            await app.WaitFor("Tilføj Arbejde");
            // Typed with a comma decimal, the value is listed with a point. With 42, "42,5" shows
            // as "42.5 timer".
            await app.Do($"type {app.HandleOf("entry: (Skriv her)")} {hours},5");
            await app.Tap("Vælg projekt");
            await app.Tap("] Intern udvikling");
            await app.WaitFor("Projekt | Intern udvikling");
            await app.Tap("] Gem");

            await app.Tap($"Overarbejde (timer) | {hours}.5 timer | (img status_pending)");
            await app.WaitFor("Intern udvikling");

            // A form of another type opened in between leaves the entry its project when edited.
            await app.Do("back");
            // The menu is still flagged open from the first form, so the first tap closes it.
            await app.Do($"tap {app.HandleOf("[ + ]")}", $"tap {app.HandleOf("[ + ]")}");
            await app.Tap("] Arbejde");
            await app.Tap("] Udlæg (kr.)");
            // A form of another type is opened and cancelled before the first entry is edited.
            await app.Tap("(img cancel)");
            await app.Tap($"Overarbejde (timer) | {hours}.5 timer");
            await app.Tap("] Rediger");
            await app.WaitFor("Projekt | Intern udvikling");
            await app.Tap("(img cancel)");
            await app.WaitFor($"Overarbejde (timer) | {hours}.5 timer");
        }

        [Fact]
        public async Task AttachmentsArePickedOpenedRemovedAndUploadedWithTheSalary()
        {
            // A unique temp folder holds a minimal PDF text and 600 generated bytes for the photo.
            // The folder is deleted at the end.
            var files = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fenralin-files-" + Guid.NewGuid().ToString("N"))).FullName;
            var pdf = Path.Combine(files, "kvittering.pdf");
            var photo = Path.Combine(files, "foto.png");
            File.WriteAllText(pdf, "%PDF-1.4\n%%EOF\n");
            File.WriteAllBytes(photo, Enumerable.Range(0, 600).Select(i => (byte)i).ToArray());
            var kroner = Random.Next(100, 999);

            using var app = await SignedInMette();
            await NewRegistration(app, DateTime.Today, "Arbejde");
            await app.Tap("] Udlæg (kr.)");
            await app.WaitFor("Tilføj Arbejde");
            await app.Do($"type {app.HandleOf("entry: (Skriv her)")} {kroner},50");
            await app.Tap("Vedhæft fil");
            // Two lines answer the prompts in order: the source chosen, then the path of the file
            // to attach.
            await app.Do("Vælg fil fra mappe", pdf);
            await app.WaitFor("(img pdf)");
            await app.Tap("kvittering.pdf");
            await app.WaitFor("Launcher: open file");
            // Taps the last cancel icon on the screen, which removes the PDF before the photo is
            // attached. Only the photo is checked later.
            await app.Do($"tap {app.Handles("(img cancel)").Last()}");
            await app.Tap("Vedhæft fil");
            await app.Do("Vælg billede fra bibliotek", photo);
            await app.WaitFor("foto.png");
            await app.Tap("] Gem");
            await app.WaitFor($"Udlæg (kr.) | {kroner},50 kr. | (img status_pending)");

            // A second app on a fresh data folder signs in and lists the expense, so the
            // registration came from the server. Opening the photo writes it to that folder's
            // cache, where its bytes must equal the original.
            using var phone = await SignedInMette();
            await phone.Do("tab 2");
            await phone.Tap($"Udlæg (kr.) | {kroner},50 kr.");
            await phone.Tap("foto.png");
            await phone.WaitFor("Launcher: open file");
            Assert.Equal(File.ReadAllBytes(photo), File.ReadAllBytes(Path.Combine(phone.DataFolder, "cache", "foto.png")));
            Directory.Delete(files, true);
        }

        [Fact]
        public async Task MileageRouteBetweenASearchedAddressAndTheLocationFillsTheKilometres()
        {
            using var app = await SignedInMette();
            await NewRegistration(app, DateTime.Today, "Arbejde");
            await app.Tap("] Kørselsgodtgørelse (km)");
            await app.WaitFor("Tilføj kørsel");
            await app.Do($"type {app.HandleOf("Bilens nummerplade")} AB12345");
            await app.Tap("Hvor starter turen fra?");
            await app.WaitFor("=== Lokation ===");
            await app.Do($"type {app.HandleOf("search:")} Flakhaven");
            await app.Tap("Flakhaven 2");
            await app.WaitFor("Start | Flakhaven 2, 5000 Odense C");
            // The second crosshair is the destination's. It asks for a location fix, which is
            // answered by the typed latitude and longitude line.
            await app.Do($"tap {app.Handles("(img Icon_Crosshair)")[1]}");
            await app.WaitFor("Location fix");
            await app.Do("57.0467,9.9187");
            await app.WaitFor("Destination | Boulevarden 13, 9000 Aalborg");
            // The kilometre field fills itself from the route. The regex takes the number, which
            // is read with a point decimal and must lie between 180 and 195.
            var km = Regex.Match(await app.WaitFor("entry: 1"), @"entry: (1[\d.]+)").Groups[1].Value;
            Assert.InRange(float.Parse(km, CultureInfo.InvariantCulture), 180, 195);
            await app.Do($"type {app.HandleOf("Hvad var turens formål?")} Kundemøde");
            await app.Tap("] Gem");
            await app.Tap($"Kørselsgodtgørelse (km) | {km} km | (img status_pending)");
            await app.Tap("] Rediger");
            // The trailing newline makes the edit form hold exactly the saved value, not a longer
            // number that begins with it.
            await app.WaitFor($"entry: {km}\n");
            // Closed, so that its view model leaves the attachment messages of later tests alone.
            await app.Tap("(img cancel)");
            await app.WaitFor($"Kørselsgodtgørelse (km) | {km} km");
        }

        [Fact]
        public void HelpTextIsForANegativeCurrentYearHolidayAndFilesGetTheirKind()
        {
            // Runs the converter on one sub-balance. In the four cases below, only current year
            // with a negative remainder and a non-zero salary part gives true, and changing any
            // one of these gives false.
            bool Help(SubBalanceType type, float remaining, int part) => (bool)new ShowHelpTextForCurrentYear().Convert(
                new OverviewPageViewModel.RealTimeSubBalance { SubBalanceType = type, TotalRemaining = remaining, SalaryPartId = part }, typeof(bool), null, CultureInfo.InvariantCulture);
            Assert.True(Help(SubBalanceType.CurrentYear, -2, 4643));
            Assert.False(Help(SubBalanceType.PreviousYear, -2, 4644));
            Assert.False(Help(SubBalanceType.CurrentYear, 0, 4643));
            Assert.False(Help(SubBalanceType.CurrentYear, -2, 0));

            // The ending picks the factory. Upper-case JPG still gives the photo factory, and an
            // unlisted ending falls back to the default one.
            var kinds = new[] { "JPG", "pdf", "docx", "xlsx", "txt" }.Select(ending => AttachmentItemFactory.FindFactory(ending).GetType());
            Assert.Equal(new[] { typeof(PhotoFactory), typeof(PdfFactory), typeof(DocsFactory), typeof(ExcelFactory), typeof(DefaultFileFactory) }, kinds);
        }

        /// <summary>
        /// Mette's phone, signed in and offline.
        /// </summary>
        private static async Task<RunningApp> SignedInMette()
        {
            var app = await RunningApp.StartAsync();
            await app.SignIn("11223344", "mette", "Sommer2026", "1234");
            await app.WaitFor("| Ferie |");
            // The network goes off only once the overview has loaded, so sign-in and the first
            // download still reach the servers.
            StandInHost.NetworkAccess = NetworkAccess.None;
            return app;
        }

        /// <summary>
        /// Picks the day on the registrations tab and chooses the kind of registration under +.
        /// </summary>
        private static async Task NewRegistration(RunningApp app, DateTime day, string kind)
        {
            await app.Do("tab 2");
            await app.WaitFor("=== Registreringer ===");
            // The date picker takes the day as yyyy-MM-dd. The kind is then matched on the button
            // line, which begins with "] ".
            await app.Do($"pick {app.HandleOf("date:")} {day:yyyy-MM-dd}");
            await app.Tap("[ + ]");
            await app.Tap("] " + kind);
        }

        /// <summary>
        /// The overview after a pull to refresh, which reads the balances the servers count.
        /// </summary>
        private static async Task RefreshedOverview(RunningApp app, string text)
        {
            await app.Do("tab 1");
            await app.Tap("(pull to refresh)");
            await app.WaitFor(text);
        }
    }
}
