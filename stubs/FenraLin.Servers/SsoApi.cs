// Stand-in for the sign-in service (SSO): two-factor login (credentials, then the pin), refresh
// tokens it remembers, and auth tokens that are real HS256 JWTs signed with a secret held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;

namespace FenraLin.Servers
{
    public class SsoState
    {
        private readonly byte[] _secret = RandomNumberGenerator.GetBytes(32);
        private readonly Dictionary<string, (SeedUser User, DateTime Expires)> _stepTokens = new Dictionary<string, (SeedUser, DateTime)>();
        private readonly Dictionary<string, SeedUser> _refreshTokens = new Dictionary<string, SeedUser>();
        public static readonly TimeSpan Lifetime = TimeSpan.FromMinutes(60);

        public string StartLogin(SeedUser user)
        {
            var token = RandomToken();
            lock (_stepTokens) _stepTokens[token] = (user, DateTime.UtcNow.AddMinutes(10));
            return token;
        }

        /// <summary>The user of a step-one token still valid, or null.</summary>
        public SeedUser PendingLogin(string token)
        {
            lock (_stepTokens)
                return token != null && _stepTokens.TryGetValue(token, out var step) && step.Expires > DateTime.UtcNow ? step.User : null;
        }

        public void EndLogin(string token)
        {
            lock (_stepTokens) _stepTokens.Remove(token);
        }

        /// <summary>Takes a refresh token out of use and gives its user, or null when unknown.</summary>
        public SeedUser UseRefreshToken(string token)
        {
            lock (_refreshTokens)
                return token != null && _refreshTokens.Remove(token, out var user) ? user : null;
        }

        public object IssueTokens(SeedUser user)
        {
            var refresh = RandomToken();
            lock (_refreshTokens) _refreshTokens[refresh] = user;
            return new { accessToken = Jwt(user), refreshToken = refresh, status = "Success" };
        }

        private string Jwt(SeedUser user)
        {
            var claims = new Dictionary<string, object>
            {
                ["sso_id"] = user.SsoId,
                ["cvr"] = user.Cvr,
                ["given_name"] = user.GivenName,
                ["family_name"] = user.FamilyName,
                ["email"] = user.Email,
                ["mobile"] = user.Mobile,
                ["exp"] = DateTimeOffset.UtcNow.Add(Lifetime).ToUnixTimeSeconds()
            };
            var unsigned = Base64(JsonSerializer.SerializeToUtf8Bytes(new { alg = "HS256", typ = "JWT" })) + "." + Base64(JsonSerializer.SerializeToUtf8Bytes(claims));
            return unsigned + "." + Base64(HMACSHA256.HashData(_secret, Encoding.ASCII.GetBytes(unsigned)));
        }

        /// <summary>The sso_id of a JWT this server signed that has not expired, or null.</summary>
        public string Validate(string jwt)
        {
            var parts = jwt?.Split('.');
            if (parts == null || parts.Length != 3) return null;
            try
            {
                var signature = HMACSHA256.HashData(_secret, Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]));
                if (!CryptographicOperations.FixedTimeEquals(signature, Base64UrlTextEncoder.Decode(parts[2]))) return null;
                var claims = JsonDocument.Parse(Base64UrlTextEncoder.Decode(parts[1])).RootElement;
                if (claims.GetProperty("exp").GetInt64() <= DateTimeOffset.UtcNow.ToUnixTimeSeconds()) return null;
                return claims.GetProperty("sso_id").GetString();
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static string RandomToken() => Base64(RandomNumberGenerator.GetBytes(32));

        private static string Base64(byte[] data) => Base64UrlTextEncoder.Encode(data);
    }

    public static class SsoApi
    {
        public class CredentialsBody
        {
            public string Cvr { get; set; }
            public string Username { get; set; }
            public string Password { get; set; }
        }

        public class TokenBody
        {
            public string Token { get; set; }
            public string Pin { get; set; }
        }

        public static void Map(WebApplication app)
        {
            app.MapPost("/sso/api/LoginTwoFactorStep1", (State state, CredentialsBody body) =>
            {
                var user = state.Seed.Users.FirstOrDefault(u => u.Cvr == body.Cvr
                    && string.Equals(u.UserName, body.Username, StringComparison.OrdinalIgnoreCase) && u.Password == body.Password);
                if (user == null) return Results.Json(new { status = "InvalidLogin" }, statusCode: 401);
                // The pin is only written to the console; the real sign-in service sends it by
                // SMS.
                Console.WriteLine($"  sso: pin for {user.UserName} sent by sms to {user.Mobile}");
                return Results.Json(new { status = "Success", token = state.Sso.StartLogin(user) });
            });

            app.MapPost("/sso/api/LoginTwoFactorStep2", (State state, TokenBody body) =>
            {
                var user = state.Sso.PendingLogin(body.Token);
                if (user == null) return Results.Json(new { status = "InvalidToken" }, statusCode: 401);
                if (user.Pin != body.Pin) return Results.Json(new { status = "InvalidCode" }, statusCode: 401);
                state.Sso.EndLogin(body.Token);
                return Results.Json(state.Sso.IssueTokens(user));
            });

            app.MapPost("/sso/api/LoginRefreshToken", (State state, TokenBody body) =>
            {
                var user = state.Sso.UseRefreshToken(body.Token);
                return user == null ? Results.Json(new { status = "InvalidToken" }, statusCode: 401) : Results.Json(state.Sso.IssueTokens(user));
            });
        }
    }
}
