/*
 * Drives the running app through its console screen as a user would: approvals, the menu, the
 * feedback survey, background sync and the choice of registration types. A nested employee client
 * posts and reads data through the app's own service classes. Each test restarts the servers in
 * the constructor, starts the app and signs in, then alternates between screen actions and
 * polling. WaitGone waits for text to leave the screen, Eventually polls a server read until a
 * condition holds, and BackToApprovals returns to the approval list. Tests that switch the host
 * network off rely on Dispose to turn it back on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using DryIoc;
using FenraLin.Configuration;
using FenraLin.Database.Queries;
using FenraLin.Integrations.API.AbsenceApi;
using FenraLin.Integrations.API.AbsenceApi.Entities.DTO;
using FenraLin.Integrations.API.AbsenceApi.Entities.Request;
using FenraLin.Integrations.HrApi;
using FenraLin.Integrations.HrApi.Entities.API;
using FenraLin.Integrations.Sso;
using FenraLin.Integrations.Wootric;
using FenraLin.Services;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms.Platform.ConsoleHost;
using Xunit;

namespace FenraLin.Tests.Jobs
{
    /// <summary>
    /// The leader's approvals, the menu, the feedback survey, the background sync and the pages the
    /// app leads to, typed at the screen as a user does. Mette's registrations that Lars decides on
    /// are posted through the app's own clients, as her phone would.
    /// </summary>
    public class ApprovalsMenuSurveySyncJobsTests : IDisposable
    {
        public ApprovalsMenuSurveySyncJobsTests()
        {
            // Runs before every test, since xUnit creates a new instance of the class for each
            // test.
            RunningApp.RestartServers();
        }

        /// <summary>
        /// Random values set the amount and the day a test posts and then finds on screen by that
        /// value.
        /// </summary>
        private static readonly Random Random = new Random();

        /// <summary>
        /// The survey asks only while the phone is online; the tests that go offline to keep it out
        /// put the network back.
        /// </summary>
        public void Dispose()
        {
            StandInHost.NetworkAccess = NetworkAccess.Internet;
        }

        [Fact]
        public async Task LeaderApprovesAndRejectsWithAReasonAndTheListUpdates()
        {
            using var app = await RunningApp.StartAsync();
            var mette = await Mette.SignIn();
            // Next(400, 900) returns 400 to 899, which the screen shows in the "<amount>,00 kr."
            // form tapped below.
            var amount = Random.Next(400, 900);
            var salary = await mette.PostSalary(amount);
            // Between 200 and 329 days ahead, which the screen shows in dd.MM.yyyy form.
            var day = DateTime.Today.AddDays(Random.Next(200, 330));
            var absence = await mette.PostAbsence(day);

            // The four values fill the Cvr, Username, Password and PinCode fields of the login
            // page, in that order.
            await app.SignIn("11223344", "lars", "Vinter2026", "4321");
            await app.Tap("registreringer til godkendelse");
            await app.WaitFor("Vælg den type du ønsker at tage stilling til");
            // From here on the host reports no network; the approval still reaches the server
            // below, and Dispose turns the network back on.
            StandInHost.NetworkAccess = NetworkAccess.None;

            await app.Tap("| Udlæg (kr.) |");
            // Taps the row by its amount, then waits for the posted comment to confirm that the
            // detail page is open.
            await app.Tap($"{amount},00 kr.");
            await app.WaitFor("Taxa til kunde");
            await app.Tap("] Godkend");
            await WaitGone(app, $"{amount},00 kr.");
            // Eventually returns the last status even on timeout, so Assert.Equal then reports the
            // status actually read.
            Assert.Equal((uint?)1, await Eventually(() => mette.SalaryStatus(salary), status => status == 1));

            await BackToApprovals(app);
            await app.Tap("| Ferie |");
            await app.Tap(day.ToString("dd.MM.yyyy"));
            await app.WaitFor("Godkend registrering");
            await app.Tap("] Afvis");
            await app.WaitFor("Skriv hvorfor registreringen afvises");
            // At this step the test expects HandleOf to throw for the reject button's text; the
            // reason is typed into the editor handle next.
            Assert.Throws<InvalidOperationException>(() => app.HandleOf("Afvis"));
            await app.Do($"type {app.HandleOf("editor:")} Der er lukket den uge");
            await app.Tap("] Afvis");
            await WaitGone(app, day.ToString("dd.MM.yyyy"));
            // Polls the server until the group reads Rejected, then checks that the reason typed
            // on screen is the rejection comment stored there.
            var decided = await Eventually(() => mette.Absence(absence), group => group.Status == "Rejected");
            Assert.Equal(("Rejected", "Der er lukket den uge"), (decided.Status, decided.RejectionComment));
        }

        [Fact]
        public async Task MenuHelpsTakesFeedbackSwitchesViewAndLogsOutAndReleaseNotesShowAfterAnUpdate()
        {
            using var app = await RunningApp.StartAsync();
            await app.SignIn("11223344", "lars", "Vinter2026", "4321");
            await app.WaitFor("Overblik");
            // Tab 3 holds the menu entries used below: help, feedback, the view switch and log
            // out.
            await app.Do("tab 3");
            await app.Tap("Hjælp");
            await app.WaitFor("Browser: open https://help.example/app/");
            await app.Tap("App feedback");
            await app.WaitFor("Email: to feedback@support.example");

            await app.Tap("Skift til leder visning");
            // Switching views changes the first tab, so the tab bar text tells which view is
            // active.
            await app.WaitFor("tabs: [1] Godkend");
            await app.Do("tab 2");
            await app.Tap("Skift til medarbejder visning");
            await app.WaitFor("tabs: [1] Overblik");

            // The phone comes back with a newer build than the one it last ran.
            await App.AppContainer.Resolve<ISecureStorage>().SetAsync("last-build-number-of-phone", "1100");
            await app.Do("tab 3");
            await app.Tap("Log ud");
            await app.WaitFor("fingerprint");
            // The fingerprint prompt is answered no, which leads to the pin entry.
            await app.Do("no");
            await app.WaitFor("Indtast din pinkode");
            await app.Do("tap 1", "tap 2", "tap 3", "tap 4");
            // The stored build number set above makes the release notes page follow the pin entry;
            // closing it with the cancel image returns to the employee overview tab.
            await app.WaitFor("Nyheder");
            await app.Tap("(img cancel)");
            await app.WaitFor("tabs: [1] Overblik");
        }

        [Fact]
        public async Task SurveyAsksOnlyOnlineAfterADecisionAndSendsTheRatingAndComment()
        {
            using var app = await RunningApp.StartAsync();
            var mette = await Mette.SignIn();
            // Offline amounts are 400 to 649 and online ones 650 to 899, so the two rows never
            // show the same amount.
            var offline = Random.Next(400, 650);
            var online = Random.Next(650, 900);
            var offlineSalary = await mette.PostSalary(offline);
            var onlineSalary = await mette.PostSalary(online);
            await app.SignIn("11223344", "lars", "Vinter2026", "4321");
            await app.Tap("registreringer til godkendelse");
            await app.Tap("| Udlæg (kr.) |");

            // Lars is asked until he answers, which only this test makes him do.
            StandInHost.NetworkAccess = NetworkAccess.None;
            await app.Tap($"{offline},00 kr.");
            await app.Tap("] Godkend");
            // Waiting until the server has recorded the approval, then one more second, gives the
            // survey time to appear if it were going to.
            await Eventually(() => mette.SalaryStatus(offlineSalary), status => status == 1);
            await Task.Delay(1000);
            Assert.DoesNotContain("quick question", app.Screen.Render());

            StandInHost.NetworkAccess = NetworkAccess.Internet;
            await app.Tap($"{online},00 kr.");
            await app.Tap("] Godkend");
            // With the network back, the next approval brings up the survey.
            await app.WaitFor("quick question");
            // Submitting before a rating is chosen does nothing.
            await app.Tap("Submit Feedback");
            await Task.Delay(500);
            // The early submit must leave no "unhandled" text on the screen.
            Assert.DoesNotContain("unhandled", app.Screen.Render());
            // Picks rating 9 and types the comment that the server read below must return.
            await app.Tap("] 9");
            await app.Do($"type {app.HandleOf("editor:")} Hurtigt at godkende");
            await app.Tap("Submit Feedback");
            await WaitGone(app, "quick question");
            // A separate service instance reads the signed-in user's last survey response, keyed
            // by the session's SSO id.
            var survey = new WootricService(new HttpClient(), App.AppContainer.Resolve<IConfiguration>());
            var answer = (await survey.GetEndUser(App.AppContainer.Resolve<Session>().SsoId)).last_response;
            Assert.Equal((9, "Hurtigt at godkende"), (answer.score, answer.text));

            // A token that could not be had is asked for again, and ids and e-mails keep their
            // reserved characters.
            var afterFailure = new WootricService(new HttpClient(new FailingOnce()), App.AppContainer.Resolve<IConfiguration>());
            // The first request fails through FailingOnce and the exception reaches the caller;
            // the calls after it use the same service and client.
            await Assert.ThrowsAnyAsync<HttpRequestException>(() => afterFailure.GetEndUser("lars"));
            var created = await afterFailure.CreateUser("lars+a&b=1", "lars+survey@example.com", true);
            // The id and e-mail contain plus, ampersand and equals signs; both come back
            // unchanged, the e-mail also as the "e-mail" property.
            Assert.Equal(("lars+a&b=1", "lars+survey@example.com"), (created.email, created.properties["e-mail"].ToString()));
            // Looking the new user up by its id finds the same record.
            Assert.Equal(created.id, (await afterFailure.GetEndUser("lars+a&b=1")).id);
            Assert.True(await afterFailure.UserIsEligibleForSurvey(created));
        }

        /// <summary>
        /// The network, down for the first request only.
        /// </summary>
        private sealed class FailingOnce : DelegatingHandler
        {
            /// <summary>
            /// Set by the first call, after which every request is passed on to the real handler.
            /// </summary>
            private bool _failed;

            public FailingOnce() : base(new HttpClientHandler()) { }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
            {
                if (_failed)
                    return base.SendAsync(request, cancellationToken);
                _failed = true;
                // The first request fails with an HttpRequestException without reaching the
                // network.
                throw new HttpRequestException("offline");
            }
        }

        [Fact]
        public async Task RefusedRegistrationIsMarkedFailedAuditedAndSentAgainOnceMended()
        {
            using var app = await RunningApp.StartAsync();
            await app.SignIn("11223344", "mette", "Sommer2026", "1234");
            await app.WaitFor("Overblik");
            // Offline keeps the survey out; the sync itself does not ask for the network.
            StandInHost.NetworkAccess = NetworkAccess.None;
            // December 1 of the current year; with AddDays(30) below the end is December 31, and
            // 26 days are entered for that span.
            var start = new DateTime(DateTime.Today.Year, 12, 1);
            // The random note picks this test's absence out among the server's absences in the
            // final check.
            var note = "Sync " + Random.Next(100000);

            // More vacation than the year holds: the absence service refuses it.
            await app.Do("tab 2");
            await app.Tap("[ + ]");
            await app.Tap("] Ferie");
            await app.Tap("Vælg type");
            await app.Tap("] Ferie");
            await app.WaitFor("Type | Ferie");
            // The two date handles are the start and end pickers, in screen order.
            var dates = app.Handles("date:");
            await app.Do($"pick {dates[0]} {start:yyyy-MM-dd}", $"pick {dates[1]} {start.AddDays(30):yyyy-MM-dd}",
                $"type {app.HandleOf("entry:")} 26", $"type {app.HandleOf("editor:")} {note}");
            await app.Tap("] Gem");
            await app.Do("tab 1");
            await app.Tap("Kunne ikke postere ferie / fridage");
            await app.WaitFor("Fejl i registrering");
            // The audit query runs through ConsolePlatform.InvokeAsync on the app's platform
            // thread, and is polled until any unhandled sync audit exists.
            var audits = await Eventually(() => ConsolePlatform.InvokeAsync(() => App.AppContainer.Resolve<AuditQuery>().AllNotHandledSyncFailed().Select(a => a.Description).ToList()),
                descriptions => descriptions.Any());
            Assert.Contains("Kunne ikke postere ferie / fridage", audits);

            await app.Tap("Rediger");
            await app.WaitFor("Redigér ferie / fri");
            // The edit sets the end date to the start date and the duration to 1, and saving sends
            // the registration again.
            await app.Do($"pick {app.Handles("date:")[1]} {start:yyyy-MM-dd}", $"type {app.HandleOf("entry:")} 1");
            await app.Tap("] Gem");
            // The failure notice disappears once the mended registration has synced.
            await WaitGone(app, "Kunne ikke postere ferie / fridage");
            var mette = await Mette.SignIn();
            var sent = await Eventually(() => mette.Absences(), groups => groups.Any(g => g.Comment == note));
            // Exactly one server absence carries the note, starting on the first day with a
            // duration of 1.
            Assert.Equal((start, 1m), sent.Where(g => g.Comment == note).Select(g => (g.StartDate, g.Duration)).Single());
        }

        [Fact]
        public async Task RegistrationsTabLeadsToTheSalaryTypesOfTheServer()
        {
            using var app = await RunningApp.StartAsync();
            await app.SignIn("11223344", "mette", "Sommer2026", "1234");
            await app.WaitFor("Overblik");
            await app.Do("tab 2");
            await app.Tap("[ + ]");
            await app.Tap("Arbejde");
            var types = await app.WaitFor("Vælg type");
            // The three types must appear in this order; (.|\n)* lets the match span the lines
            // between them.
            Assert.Matches(@"Kørselsgodtgørelse \(km\)(.|\n)*Overarbejde \(timer\)(.|\n)*Udlæg \(kr\.\)", types);
            await app.Tap("(img cancel)");
            await app.WaitFor("=== Registreringer ===");
        }

        /// <summary>
        /// Back from a category page to the approval list; a category page whose last registration
        /// was decided has gone back by itself.
        /// </summary>
        private static async Task BackToApprovals(RunningApp app)
        {
            // The half second lets a category page that has emptied go back by itself before the
            // screen is checked.
            await Task.Delay(500);
            // Back is sent only when the list is not already shown, so a page that went back by
            // itself is not left a second time.
            if (!app.Screen.Render().Contains("=== Godkend ==="))
                await app.Do("back");
            await app.WaitFor("=== Godkend ===");
        }

        private static async Task WaitGone(RunningApp app, string text)
        {
            // Polls every 50 milliseconds; after 30 seconds it throws with the current screen in
            // the message.
            var waited = Stopwatch.StartNew();
            while (app.Screen.Render().Contains(text))
            {
                if (waited.Elapsed > TimeSpan.FromSeconds(30))
                    throw new TimeoutException($"'{text}' is still shown:\n{app.Screen.Render()}");
                await Task.Delay(50);
            }
        }

        /// <summary>
        /// Reads until the value is as expected or 30 seconds have passed, and gives the last value read.
        /// </summary>
        private static async Task<T> Eventually<T>(Func<Task<T>> read, Func<T, bool> done)
        {
            var waited = Stopwatch.StartNew();
            while (true)
            {
                var value = await read();
                // The limit is checked after each read, so the read runs at least once and a
                // timeout still returns a value for the caller's assertion.
                if (done(value) || waited.Elapsed > TimeSpan.FromSeconds(30))
                    return value;
                await Task.Delay(200);
            }
        }

        /// <summary>
        /// Mette's phone talking to the servers through the app's own clients.
        /// </summary>
        private sealed class Mette
        {
            private string _jwt;
            private HrService _hr;
            private AbsenceService _absences;

            public static async Task<Mette> SignIn()
            {
                // The configuration comes from the running app's container, so these clients reach
                // the same servers as the app.
                var config = App.AppContainer.Resolve<IConfiguration>();
                var sso = new SsoService(new HttpClient(), config);
                // Signs in in two steps: the credentials first, then the step's token with the
                // pin, which yields the JWT used by every later call.
                var step = await sso.ValidateCredentials("11223344", "mette", "Sommer2026");
                return new Mette
                {
                    _jwt = (await sso.GenerateSsoTokens(step.Token, "1234")).AuthToken,
                    _hr = new HrService(new HttpClient(), config),
                    _absences = new AbsenceService(new HttpClient(), config)
                };
            }

            public async Task<string> PostSalary(int amount)
            {
                var post = new PostSalaryRegistration
                {
                    SalaryId = 4100, StartDate = DateTime.Today, EndDate = DateTime.Today, ProjectId = 7, Comment = "Taxa til kunde",
                    SalaryRegistrationElements = new List<PostSalaryRegistrationElement> { new PostSalaryRegistrationElement { SalaryRegistrationElementType = "Amount", Value = amount.ToString() } }
                };
                // Posts one registration with a single amount element and returns the id of the
                // only record in the reply.
                return (await _hr.PostSalary(42, 1001, _jwt, post, false)).Data.Single().Id;
            }

            public async Task<string> PostAbsence(DateTime day)
            {
                var request = new AbsenceActionRequest
                {
                    EmployeeId = 1001,
                    Absence = new AbsenceGroupDto
                    {
                        Type = new AbsenceTypeDto { Code = "10" }, Name = "Ferie", StartDate = day, EndDate = day, Duration = 1, Comment = "Fri",
                        Registrations = { new AbsenceRegistrationDto { StartDate = day, EndDate = day, Duration = 1 } }
                    }
                };
                // Returns the group id that Absence later uses to find this group.
                return (await _absences.PostAbsence(42, 1001, request, _jwt, false, 501)).GroupId;
            }

            public async Task<uint?> SalaryStatus(string id) =>
                (await _hr.GetSalaries(42, 1001, _jwt, false)).Data.Single(d => d.Id == id).Attributes.ApprovalStatus;

            public Task<List<AbsenceGroupDto>> Absences() => _absences.GetAbsences(42, 1001, _jwt, false, 501);

            public async Task<AbsenceGroupDto> Absence(string groupId) => (await Absences()).Single(g => g.GroupId == groupId);
        }
    }
}
