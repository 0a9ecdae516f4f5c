// Stand-in for the outside services the app calls (sign-in, HR API, absence API, survey service,
// address and route service, and the ping address): one ASP.NET Core app on loopback.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace FenraLin.Servers
{
    public static class StandIn
    {
        public static void Main(string[] args)
        {
            var byArgs = args.Any(a => a.StartsWith("--urls")) || Environment.GetEnvironmentVariable("ASPNETCORE_URLS") != null;
            Build(args, byArgs ? null : DefaultUrl()).Run();
        }

        /// <summary>Starts the servers on the given address (port 0 picks a free one) and returns the running app.</summary>
        public static WebApplication Start(string url)
        {
            var app = Build(new string[0], url);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>http://127.0.0.1 on the port of the settings file's LocalUrl.</summary>
        private static string DefaultUrl()
        {
            var settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Configuration.config.json")));
            return $"http://127.0.0.1:{new Uri(settings.RootElement.GetProperty("LocalUrl").GetString()).Port}";
        }

        private static WebApplication Build(string[] args, string url)
        {
            var folder = Path.GetDirectoryName(typeof(StandIn).Assembly.Location);
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = folder });
            builder.Logging.ClearProviders();
            if (url != null) builder.WebHost.UseUrls(url);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull);
            builder.Services.AddSingleton(new State(Seed.Load(Path.Combine(folder, "seed.json"))));

            var app = builder.Build();
            var state = app.Services.GetRequiredService<State>();
            app.Lifetime.ApplicationStarted.Register(() =>
                Console.WriteLine($"FenraLin stand-in servers (a stand-in, not the real services) on {string.Join(", ", app.Urls)}"));
            app.Use(async (context, next) =>
            {
                try
                {
                    await next();
                }
                finally
                {
                    Console.WriteLine($"{context.Request.Method} {context.Request.Path} {context.Response.StatusCode}");
                }
            });
            // The HR and absence APIs want a bearer token this sign-in service issued and that has not expired.
            app.Use(async (context, next) =>
            {
                var path = context.Request.Path;
                if ((path.StartsWithSegments("/hr") || path.StartsWithSegments("/absence")) && !path.StartsWithSegments("/hr/ping"))
                {
                    var user = state.Caller(context);
                    if (user == null)
                    {
                        context.Response.StatusCode = 401;
                        return;
                    }
                    context.Items["user"] = user;
                }
                await next();
            });

            app.MapGet("/ping", () => "pong");
            app.MapGet("/hr/ping", () => "pong");
            SsoApi.Map(app);
            AbsenceApi.Map(app);
            HrApi.Map(app);
            SurveyApi.Map(app);
            MapApi.Map(app);
            return app;
        }
    }
}
