/*
 * Loads the settings JSON embedded in the configuration assembly and deserializes it into
 * Configuration. It then checks that every public property of that type parses as an absolute URI
 * whose host is a loopback address, so every service address in the settings points at this
 * machine.
 */
using System;
using System.IO;
using System.Reflection;
using FenraLin.Configuration;
using Newtonsoft.Json;
using Xunit;

namespace FenraLin.Tests.Integrations
{
    public class ConfigurationFileTests
    {
        [Fact]
        public void EmbeddedSettingsPointEveryServiceAtThisMachine()
        {
            // Read as App.RegisterConfiguration reads it.
            var assembly = Assembly.GetAssembly(typeof(IConfiguration));
            using var reader = new StreamReader(assembly.GetManifestResourceStream("FenraLin.Configurations.Configuration.config.json"));
            var config = JsonConvert.DeserializeObject<FenraLin.Configuration.Configuration>(reader.ReadToEnd());

            foreach (var property in typeof(FenraLin.Configuration.Configuration).GetProperties())
            {
                // The cast and the Uri constructor throw on a property that is not a string, is
                // null or is a relative address, so each of these fails the test as well.
                var address = new Uri((string)property.GetValue(config));
                Assert.True(address.IsLoopback, property.Name);
            }
        }
    }
}
