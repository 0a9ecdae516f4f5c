// Stand-in for the survey service (Wootric): client-credential tokens, end users, eligibility,
// and the responses and declines it is sent, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;

namespace FenraLin.Servers
{
    public class SurveyUser
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public Dictionary<string, string> Properties { get; set; }
    }

    public class SurveyAnswer
    {
        public int Id { get; set; }
        public int EndUserId { get; set; }
        public int? Score { get; set; }
        public string Text { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
    }

    public class SurveyState
    {
        public Dictionary<string, DateTimeOffset> Tokens { get; } = new Dictionary<string, DateTimeOffset>();
        public List<SurveyUser> Users { get; } = new List<SurveyUser>();
        public List<SurveyAnswer> Responses { get; } = new List<SurveyAnswer>();
        public List<SurveyAnswer> Declines { get; } = new List<SurveyAnswer>();
        public int NextId;

        public bool Authorized(HttpContext context)
        {
            var header = context.Request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ") && Tokens.TryGetValue(header.Substring(7), out var expires) && expires > DateTimeOffset.UtcNow;
        }

        public object View(SurveyUser user)
        {
            var last = Responses.LastOrDefault(r => r.EndUserId == user.Id);
            return new
            {
                id = user.Id,
                created_at = user.CreatedAt,
                updated_at = user.CreatedAt,
                email = user.Email,
                external_created_at = user.CreatedAt.ToUnixTimeSeconds(),
                last_seen_at = DateTimeOffset.Now,
                last_response = last == null ? null : new { id = last.Id, score = last.Score, text = last.Text, survey = new { channel = "mobile" } },
                properties = user.Properties,
                settings = new { email_nps = false, mobile_nps = true, web_nps = false }
            };
        }
    }

    public static class SurveyApi
    {
        public static void Map(WebApplication app)
        {
            // Any POST here gets a fresh two-hour token without the client id and secret being
            // read, whereas an OAuth client-credentials token endpoint rejects a request that
            // lacks valid ones.
            app.MapPost("/oauth/token", (State state) =>
            {
                var token = Base64UrlTextEncoder.Encode(RandomNumberGenerator.GetBytes(24));
                var now = DateTimeOffset.UtcNow;
                lock (state.Survey) state.Survey.Tokens[token] = now.AddHours(2);
                return Results.Json(new { access_token = token, token_type = "Bearer", expires_in = 7200, created_at = now.ToUnixTimeSeconds() });
            });

            app.MapGet("/wootric/api/v1/end_users", (HttpContext context, State state, string email) =>
            {
                lock (state.Survey)
                    return !state.Survey.Authorized(context) ? Results.Unauthorized()
                        : Results.Json(state.Survey.Users.Where(u => u.Email == email).Select(state.Survey.View).ToList());
            });

            app.MapPost("/wootric/api/v1/end_users", (HttpContext context, State state, string email) =>
            {
                lock (state.Survey)
                {
                    if (!state.Survey.Authorized(context)) return Results.Unauthorized();
                    var user = new SurveyUser
                    {
                        Id = ++state.Survey.NextId,
                        Email = email,
                        CreatedAt = DateTimeOffset.Now,
                        Properties = context.Request.Query.Where(q => q.Key.StartsWith("properties[") && q.Key.EndsWith("]"))
                            .ToDictionary(q => q.Key.Substring(11, q.Key.Length - 12), q => q.Value.ToString())
                    };
                    state.Survey.Users.Add(user);
                    return Results.Json(state.Survey.View(user));
                }
            });

            app.MapPost("/wootric/api/v1/end_users/{id:int}/responses", (HttpContext context, State state, int id, int score, string text) =>
                Answer(context, state, state.Survey.Responses, id, score, text));

            app.MapPost("/wootric/api/v1/end_users/{id:int}/declines", (HttpContext context, State state, int id) =>
                Answer(context, state, state.Survey.Declines, id, null, null));

            // Eligible once known to the service, until the user has answered or declined.
            app.MapGet("/wootric-eligibility/eligible.json", (State state, string email) =>
            {
                lock (state.Survey)
                {
                    var user = state.Survey.Users.FirstOrDefault(u => u.Email == email);
                    var answered = user != null && (state.Survey.Responses.Concat(state.Survey.Declines)).Any(a => a.EndUserId == user.Id);
                    var why = user == null ? "unknown end user" : answered ? "already answered or declined" : "eligible";
                    return Results.Json(new { eligible = user != null && !answered, details = new { code = user != null && !answered ? "1" : "0", why } });
                }
            });
        }

        private static IResult Answer(HttpContext context, State state, List<SurveyAnswer> answers, int endUserId, int? score, string text)
        {
            lock (state.Survey)
            {
                if (!state.Survey.Authorized(context)) return Results.Unauthorized();
                if (state.Survey.Users.All(u => u.Id != endUserId)) return State.Problem(404, "No such end user");
                var answer = new SurveyAnswer { Id = ++state.Survey.NextId, EndUserId = endUserId, Score = score, Text = text, CreatedAt = DateTimeOffset.Now };
                answers.Add(answer);
                return Results.Json(new { id = answer.Id, end_user_id = endUserId, score, text, created_at = answer.CreatedAt });
            }
        }
    }
}
