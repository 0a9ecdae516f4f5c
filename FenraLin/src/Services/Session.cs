/*
 * Holds the signed-in user's session: tokens, pin hash, identity, organisation and HR ids, and
 * features. The session is saved as JSON in secure storage. Clear and Update share one
 * AutoResetEvent so only one of them runs at a time; each waits on a thread-pool thread and
 * releases the event in finally. Save and Load are static and always act on the Session resolved
 * from the app container, so callers mutate that instance and then persist it. Clear can be vetoed
 * by a main-thread handler, and its listeners are notified on the main thread afterwards.
 */
using DryIoc;
using Microsoft.AppCenter;
using FenraLin.Database;
using FenraLin.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace FenraLin.Services
{

    public class Session
    {
        /// <summary>
        /// Created signaled so the first waiter passes at once, and it resets itself after letting
        /// one waiter through. It is not reentrant: calling Clear or Update from inside an Update
        /// action would wait forever.
        /// </summary>
        private AutoResetEvent _signal { get; } = new AutoResetEvent(true);

        /// <summary>
        /// The two sync timestamps are not serialized and not copied by CopyFrom. Only Clear resets
        /// them, so they survive Load unchanged.
        /// </summary>
        [JsonIgnore]
        public DateTimeOffset lastSyncAt { get; set; } = DateTimeOffset.MinValue;
        [JsonIgnore]
        public DateTimeOffset lastRTSSyncAt { get; set; } = DateTimeOffset.MinValue;

        public bool IsCheatLogin { get; set; }
        public string PincodeHash { get; set; }

        public ulong LastInitializationAt { get; set; }

        public string GivenName { get; set; }

        public string SurName { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string JwtToken { get; set; }
        /// <summary>
        /// Only checks that the string has JWT form; the signature and expiry are not examined.
        /// </summary>
        public bool HasLegitToken => !string.IsNullOrEmpty(JwtToken) && new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler().CanReadToken(JwtToken);
        public string RefreshToken { get; set; }
        public DateTime RefreshTokenExpiration { get; set; }
        /// <summary>
        /// Depends on the refresh token or IsCheatLogin, not on JwtToken.
        /// </summary>
        public bool IsLoggedIn => !string.IsNullOrEmpty(RefreshToken) || IsCheatLogin;
        public string SsoId { get; set; }
        public string Cvr { get; set; }
        public int OrganisationId { get; set; }
        public int HrUserId { get; set; }
        public int HrEmployeeId { get; set; }
        public bool IsFinance { get; set; }
        public bool IsBgUser { get; set; }
        public LoginType LoginType { get; set; }

        public bool IsPayingCustomer { get; set; }

        public bool IsAppEnabled { get; set; }
        public List<Feature> Features { get; set; }

        public bool isAllowedToApprove()
        {
            return LoginType == LoginType.Leader || LoginType == LoginType.EmployeeWithLeaderPrivillige;
        }

        /// <summary>
        /// Copies every serialized property. The Features list is shared by reference, not cloned.
        /// </summary>
        public void CopyFrom(Session session)
        {
            this.PincodeHash = session.PincodeHash;
            this.GivenName = session.GivenName;
            this.SurName = session.SurName;
            this.JwtToken = session.JwtToken;
            this.RefreshToken = session.RefreshToken;
            this.RefreshTokenExpiration = session.RefreshTokenExpiration;
            this.OrganisationId = session.OrganisationId;
            this.HrUserId = session.HrUserId;
            this.HrEmployeeId = session.HrEmployeeId;
            this.LoginType = session.LoginType;
            this.IsCheatLogin = session.IsCheatLogin;
            this.IsFinance = session.IsFinance;
            this.IsBgUser = session.IsBgUser;
            this.Cvr = session.Cvr;
            this.SsoId = session.SsoId;
            this.LastInitializationAt = session.LastInitializationAt;
            this.IsPayingCustomer = session.IsPayingCustomer;
            this.IsAppEnabled = session.IsAppEnabled;
            this.Features = session.Features;
            this.Email = session.Email;
            this.Phone = session.Phone;
        }

        private bool WaitForSignalForever()
        {
            // -1 means an infinite timeout.
            return _signal.WaitOne(-1);
        }

        private bool SetSignal()
        {
            return _signal.Set();
        }

        public async Task<bool> Clear(bool withDelete, bool withNotification)
        {
            // The blocking wait runs on the thread pool so the calling thread, possibly the UI
            // thread, is not held.
            await Task.Run(() => WaitForSignalForever());
            try
            {
                if (withNotification)
                {
                    var _tsk = new TaskCompletionSource<bool>();
                    // The handler must run on the main thread. If it returns true, clearing is
                    // cancelled and Clear returns false, but finally still releases the signal.
                    // With no handler, clearing proceeds.
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        if (withNotification && OnSessionClearHandled != null && await OnSessionClearHandled.Invoke())
                        {
                            _tsk.TrySetResult(false);
                            return;
                        }
                        else _tsk.TrySetResult(true);
                    });

                    if (!await _tsk.Task)
                        return false;
                }

                this.PincodeHash = string.Empty;
                this.GivenName = string.Empty;
                this.SurName = string.Empty;
                this.JwtToken = string.Empty;
                this.RefreshToken = string.Empty;
                this.RefreshTokenExpiration = DateTime.MinValue;
                this.OrganisationId = 0;
                this.HrUserId = 0;
                this.HrEmployeeId = 0;
                // Employee is the reset role, so isAllowedToApprove becomes false.
                this.LoginType = LoginType.Employee;
                this.lastSyncAt = DateTimeOffset.MinValue;
                this.lastRTSSyncAt = DateTimeOffset.MinValue;
                this.IsCheatLogin = false;
                this.LastInitializationAt = 0;
                this.IsPayingCustomer = false;
                this.IsAppEnabled = false;
                this.Features = new List<Feature>();
                this.Email = string.Empty;
                this.Phone = string.Empty;
                this.Cvr = string.Empty;
                this.SsoId = string.Empty;
                this.IsFinance = false;
                this.IsBgUser = false;

                // Without withDelete the stored copy remains. A later Save will not overwrite it,
                // because the pin hash is now empty and Save returns early.
                if (withDelete)
                    Delete();

                // Posted and not awaited, so listeners may run after the signal has been released.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    OnSessionCleared?.Invoke();
                });

                return true;
            }
            finally
            {
                SetSignal();
            }
        }

        public async Task Update(Action action)
        {
            await Task.Run(() => WaitForSignalForever());
            try
            {
                // A null action saves nothing, but the signal is still released.
                if (action != null)
                {
                    action();
                    await Save();
                    // For example, HrEmployeeId 42 with names "A" and "B" gives "42 - A B".
                    AppCenter.SetUserId($"{this.HrEmployeeId} - {this.GivenName} {this.SurName}");
                }
            }
            finally
            {
                SetSignal();
            }
        }
        /// <summary>
        /// Only sets the hash in memory; the caller must Save, for example through Update.
        /// </summary>
        public bool SetPin(string newPincode, string repeatPincode)
        {
            if (!IsValidPin(newPincode)) return false;
            if (newPincode != repeatPincode) return false;
            PincodeHash = GetHash(newPincode);
            return true;
        }

        public async Task<bool> SetLastSchemaInitialization(ulong newVersionNumber)
        {
            LastInitializationAt = newVersionNumber;
            await Save();
            return true;
        }

        public bool IsValidPin(string pincode)
        {
            // A length of 4 passes and "123" fails; a null pincode throws here.
            if (pincode.Length < 4) return false;
            return true;
        }

        /// <summary>
        /// When no pin is set, the empty or null hash never equals a 64-character hash, so this
        /// returns false.
        /// </summary>
        public bool ComparePin(string pincode)
        {
            return PincodeHash == GetHash(pincode);
        }

        public bool HasPin() => !string.IsNullOrEmpty(PincodeHash);

        /// <summary>
        /// SHA-256 of the UTF-8 bytes; the 32 bytes become 64 lowercase hex characters via "x2".
        /// </summary>
        private static string GetHash(string input)
        {
            var provider = SHA256.Create();
            var bytes = provider.ComputeHash(Encoding.UTF8.GetBytes(input));

            var stringBuilder = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                stringBuilder.Append(bytes[i].ToString("x2"));
            }
            return stringBuilder.ToString();
        }

        private static readonly string Keyname = "myvismasession"; // Keyname for secure storage

        /// <summary>
        /// Serializes the container instance, not the caller, and stores nothing until a pin hash
        /// exists.
        /// </summary>
        public static async Task Save()
        {
            Session instance = App.AppContainer.Resolve<Session>();
            var sessionAsText = JsonConvert.SerializeObject(instance);

            if (!instance.HasPin())
                return;

            try
            {
                await SecureStorage.SetAsync(Keyname, sessionAsText);
            }
            catch (Exception ex)
            {
                // The session holds the tokens and the pin hash, so it is not kept outside secure
                // storage.
                System.Console.WriteLine("Problem saving session key in secure storage: " + ex.Message);
            }
        }

        public bool RequiresInitialization()
        {
            // LastInitializationAt is 0 after Clear, so initialization is required again unless
            // the schema version is 0.
            return LastInitializationAt != RealmFactory.CommonRealmSchemaVersion;
        }

        /// <summary>
        /// Copies the stored data into the container instance and returns that same object, so
        /// existing references stay valid.
        /// </summary>
        public static async Task<Session> Load()
        {
            string sessionAsText;

            try
            {
                // GetAsync gives null for a missing key, which leaves the instance untouched.
                sessionAsText = await SecureStorage.GetAsync(Keyname);
            }
            catch (Exception e)
            {
                // If secure storage throws, the Preferences entry under the same key is read
                // instead, or null when absent.
                sessionAsText = Preferences.ContainsKey(Keyname) ? Preferences.Get(Keyname, string.Empty) : null;
            }

            Session session = App.AppContainer.Resolve<Session>();
            if (sessionAsText != null) session.CopyFrom(JsonConvert.DeserializeObject<Session>(sessionAsText));

            return session;
        }

        /// <summary>
        /// Removes the key from Preferences and from secure storage; errors from secure storage are
        /// swallowed.
        /// </summary>
        private static void Delete()
        {
            if (Preferences.ContainsKey(Keyname))
                Preferences.Remove(Keyname);

            try
            {
                SecureStorage.Remove(Keyname);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Subscribers return true to stop the session from being cleared.
        /// </summary>
        public delegate Task<bool> OnSessionHandledEvent();
        public event OnSessionHandledEvent OnSessionClearHandled;

        public delegate void OnSessionEvent();
        /// <summary>
        /// Raised on the main thread after a clear that was not vetoed.
        /// </summary>
        public event OnSessionEvent OnSessionCleared;
    }
}
