/*
 * Turns single sign-on tokens into a filled Session. Both login paths get a token pair from the
 * SSO service and pass it to UnpackSsoTokens. That method first writes identity and token fields
 * through CreateSession. Only if that succeeds does it ask the absence service for the HR user and
 * write organisation, role and feature data through UpdateSessionWithHrUser. Inside unpacking,
 * NoValidUserException is the one failure passed on to the caller; other failures are logged and
 * end as false, or as a session without HR data. CreateFakeSession fills the same session from
 * fixed values and calls no service.
 */
using FenraLin.Exceptions;
using FenraLin.Integrations;
using FenraLin.Integrations.API.AbsenceApi;
using FenraLin.Integrations.API.AbsenceApi.Entities.DTO;
using FenraLin.Integrations.Sso;
using FenraLin.Integrations.Sso.Entities;
using System;
using System.Linq;
using System.Threading.Tasks;
using FenraLin.Models;
using System.Collections.Generic;
using FenraLin.Integrations.HrApi;
using FenraLin.Helpers;
using FenraLin.Services;

namespace FenraLin.Services
{
    public class LoginService
    {
        /// <summary>
        /// Shared session state; in this class every write to it happens inside an Update callback,
        /// so each step changes it as one batch.
        /// </summary>
        private readonly Session _session;
        private readonly ISsoService _ssoService;
        private readonly AuditProvider _auditProvider;
        private readonly HrService _hrService;
        private readonly AbsenceService _absenceService;

        public LoginService(Session session, ISsoService ssoService, AuditProvider auditProvider, HrService hrService, AbsenceService absenceService)
        {
            _session = session;
            _ssoService = ssoService;
            _auditProvider = auditProvider;
            _hrService = hrService;
            _absenceService = absenceService;
        }

        /// <summary>
        /// Only checks credentials and writes nothing to the session; a caller still needs one of
        /// the login methods afterwards.
        /// </summary>
        public async Task<ValidateCredentialsResult> ValidateCredentials(string cvr, string username, string password)
        {
            return await _ssoService.ValidateCredentials(cvr, username, password);
        }

        public async Task<bool> LoginWithTokenAndPincode(string token, string pinCode)
        {
            var ssoTokens = await _ssoService.GenerateSsoTokens(token, pinCode);
            return await UnpackSsoTokens(ssoTokens);
        }

        public async Task<bool> LoginWithRefreshToken(string overwriteToken = null)
        {
            // With no argument the refresh token stored in the session is used; a non-null
            // argument replaces it for this call only.
            var ssoTokens = await _ssoService.GetNewTokensFromRefresh(overwriteToken ?? _session.RefreshToken);
            return await UnpackSsoTokens(ssoTokens);
        }

        private async Task<bool> UnpackSsoTokens(GenerateSsoTokensResult ssoTokens)
        {
            try
            {
                // Read auth token
                var handler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();
                // ReadJwtToken only parses the token without checking its signature, and a token
                // it cannot parse throws, which the outer catch turns into false; a missing claim
                // just gives null through ?.Value.
                var authToken = handler.ReadJwtToken(ssoTokens.AuthToken);
                var ssoId = authToken.Claims.FirstOrDefault(x => x.Type == "sso_id")?.Value;
                var cvr = authToken.Claims.FirstOrDefault(x => x.Type == "cvr")?.Value;
                var email = authToken.Claims.FirstOrDefault(x => x.Type == "email")?.Value;
                var phoneNumber = authToken.Claims.FirstOrDefault(x => x.Type == "mobile")?.Value;

                var ok = await CreateSession(ssoTokens);
                try
                {
                    // Runs after CreateSession so both services get the expiry it just stored; if
                    // CreateSession returned false, they get whatever expiry the session held
                    // before.
                    _hrService.SetTokenExpiration(_session.RefreshTokenExpiration);
                    _absenceService.SetTokenExpiration(_session.RefreshTokenExpiration);
                    // If this throws anything other than NoValidUserException, ok keeps true from
                    // CreateSession, so the login still succeeds with identity fields only.
                    if (ok) ok = await UpdateSessionWithHrUser(ssoId, cvr, email, phoneNumber, ssoTokens.AuthToken);
                }
                catch (NoValidUserException ex)
                {
                    _auditProvider.Log("HrService API", "No present user or missing flexible role", false, ex);
                    // Rethrown after logging so the caller can tell a user without a valid HR
                    // account from other failures.
                    throw;
                }
                catch (Exception ex)
                {
                    _auditProvider.Log("HrService API", "Problem getting HR user values", false, ex);
                    // Never mind, we just want the data in case they exist
                }

                return ok;
            }
            catch (NoValidUserException)
            {
                // Needed so the general catch below does not swallow the exception and return
                // false.
                throw;
            }
            catch (Exception ex)
            {
                _auditProvider.Log("UnpackSsoTokens", "Unpack token problem", false, ex);
                return false;
            }
        }

        /// <summary>
        /// Returns false and leaves the session untouched when the sso_id claim, the auth token or
        /// the refresh token is empty; otherwise it stores the names, ids, both tokens and the
        /// expiry from the exp claim.
        /// </summary>
        private async Task<bool> CreateSession(GenerateSsoTokensResult ssoTokens)
        {
            // Read auth token
            var handler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();
            var authToken = handler.ReadJwtToken(ssoTokens.AuthToken);
            var ssoId = authToken.Claims.FirstOrDefault(x => x.Type == "sso_id")?.Value;
            var givenName = authToken.Claims.FirstOrDefault(x => x.Type == "given_name")?.Value;
            var surName = authToken.Claims.FirstOrDefault(x => x.Type == "family_name")?.Value;
            var exp = authToken.Claims.FirstOrDefault(x => x.Type == "exp")?.Value;
            var cvr = authToken.Claims.FirstOrDefault(x => x.Type == "cvr")?.Value;


            if (string.IsNullOrEmpty(ssoId) || string.IsNullOrEmpty(ssoTokens.AuthToken) || string.IsNullOrEmpty(ssoTokens.RefreshToken))
            {
                return false;
            }
            else
            {
                await _session.Update(() =>
                {
                    _session.GivenName = givenName;
                    _session.SurName = surName;
                    _session.SsoId = ssoId;
                    _session.Cvr = cvr;
                    _session.JwtToken = ssoTokens.AuthToken;
                    _session.RefreshToken = ssoTokens.RefreshToken;
                    _session.RefreshTokenExpiration = DateHelpers.ToDateTime(exp);
                });

                return true;

            }
        }

        /// <summary>
        /// Returns false without touching the session when no usable HR user is found or its values
        /// fail the checks; NoValidUserException from the local lookup functions passes through to
        /// UnpackSsoTokens.
        /// </summary>
        private async Task<bool> UpdateSessionWithHrUser(string ssoId, string cvr, string email, string phone, string authToken)
        {
            bool isBgUser = false;

            //We do not supply a flexible role in GetUsers anymore. We just take the most recent one. If we get at valid role, we proceed.
            HrUserDto user = await GetUser(ssoId, cvr, authToken);


            //For this organisation, we also try to get more with the isBgId flag. If found, these are prioritized.
            if (cvr == "48117716" && user == null )
            {
                // Reached only for cvr 48117716 when GetUser returned null, which that cvr does
                // instead of throwing.
                user = await GetBgUser(ssoId, authToken);

                if (user != null)
                {
                    isBgUser = true;
                }
            }

            if (user == null || user.OrganisationId <= 0 || !user.EmployeeId.HasValue || user.PayrollSetupId < 0 || user.PayrollSetupId > 1) return false;


            var features = new List<Feature>();
            // Features need just one matching key each, but a login type needs both, so a user
            // with only the absence key gets features [Absence] and LoginType.Undefined.
            if (user.SecurityFunctions.CrudSecurity.Any(x => x.Key == SecurityFunctionStrings.EmployeeAbsence)) features.Add(Feature.Absence);
            if (user.SecurityFunctions.CrudSecurity.Any(x => x.Key == SecurityFunctionStrings.EmployeeSalary)) features.Add(Feature.Salary);

            LoginType loginType = LoginType.Undefined;
            if (user.SecurityFunctions.CrudSecurity.ContainsKey(SecurityFunctionStrings.EmployeeAbsence) && user.SecurityFunctions.CrudSecurity.ContainsKey(SecurityFunctionStrings.EmployeeSalary))
            {
                loginType = LoginType.Employee;
                // Both keys plus an ApproveItems boolean raise the type to
                // EmployeeWithLeaderPrivillige.
                if (user.SecurityFunctions.BooleanSecurity.ContainsKey("ApproveItems")) loginType = LoginType.EmployeeWithLeaderPrivillige;
            }

            await _session.Update(() =>
            {
                _session.OrganisationId = user.OrganisationId;
                _session.HrUserId = user.UserId;
                _session.HrEmployeeId = user.EmployeeId.Value;
                _session.LoginType = loginType;
                _session.IsFinance = Convert.ToBoolean(user.PayrollSetupId);
                _session.IsBgUser = isBgUser;
                // Counts as paying only if some module named WebModule is active.
                _session.IsPayingCustomer = user.Modules.Any(x => x.Name == "WebModule" && x.IsActive);
                _session.IsAppEnabled = user.IsAppEnabled;
                _session.Features = features;
                _session.Email = email;
                _session.Phone = phone;
            });

            return true;

            async Task<HrUserDto> GetUser(string userSsoId, string userCvr, string jwtToken)
            {
                // Among the returned users that have an EmployeeId, the one with the highest
                // UserId wins; a null list gives null.
                var users = await _absenceService.GetUsers(userSsoId, jwtToken, isBgUser = false);
                var found = users?.OrderByDescending(x => x.UserId).FirstOrDefault(x => x.EmployeeId != null);

                if (userCvr == "48117716" && found == null) return null;

                // A user whose FlexibleRole has Id 0 is rejected like a missing one; a null
                // FlexibleRole passes.
                if (found == null || (found.FlexibleRole != null && found.FlexibleRole.Id == 0)) throw new NoValidUserException($"No valid user found for SsoId {userSsoId} (Check that EmployeeId != null)");
                return found;
            }

            async Task<HrUserDto> GetBgUser(string userSsoId, string jwtToken)
            {
                var users = await _absenceService.GetUsers(userSsoId, jwtToken, isBgUser = true);
                var found = users?.OrderByDescending(x => x.UserId).FirstOrDefault(x => x.EmployeeId != null);

                // Unlike GetUser there is no role check and no null return: nothing found always
                // throws.
                if (found == null) throw new NoValidUserException($"No valid user found for SsoId {userSsoId} (Check that EmployeeId != null)");
                return found;
            }
        }

        /// <summary>
        /// Fills the session from fixed values and the given flags without calling any service.
        /// IsCheatLogin is set, the tokens are empty, and the expiry is DateTime.MaxValue, the
        /// latest representable date.
        /// </summary>
        public async Task<bool> CreateFakeSession(LoginType loginType, bool isPaying, bool isAppEnabled)
        {
            await _session.Update(() =>
            {
                _session.GivenName = "John";
                _session.SurName = "Doe";
                _session.SsoId = "48117716000613";
                _session.Cvr = "48117716";
                _session.Email = "test@test.com";
                _session.Phone = "12345678";
                _session.JwtToken = "";
                _session.RefreshToken = "";
                _session.OrganisationId = 576;
                _session.HrUserId = 10231;
                _session.HrEmployeeId = 124262;
                _session.LoginType = loginType;
                _session.IsCheatLogin = true;
                _session.RefreshTokenExpiration = DateTime.MaxValue;
                _session.IsPayingCustomer = isPaying;
                _session.IsAppEnabled = isAppEnabled;
                _session.Features = new List<Feature>() { Feature.Absence, Feature.Salary, Feature.Projects };
            });

            return true;
        }
    }
}
