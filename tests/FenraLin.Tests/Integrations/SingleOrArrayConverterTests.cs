/*
 * Checks that SalaryRegistration's Data list deserializes from either one object or an array. It
 * also checks that a one-item list is written back as a bare object, while a two-item list is
 * written as an array.
 */
using FenraLin.Integrations.HrApi.Entities.API;
using Newtonsoft.Json;
using Xunit;

namespace FenraLin.Tests.Integrations
{
    public class SingleOrArrayConverterTests
    {
        [Fact]
        public void SalaryAnswerReadsOneItemOrAnArrayAndWritesOneItemBare()
        {
            var single = JsonConvert.DeserializeObject<SalaryRegistration>("{\"Data\":{\"Id\":\"a\"}}");
            var many = JsonConvert.DeserializeObject<SalaryRegistration>("{\"Data\":[{\"Id\":\"a\"},{\"Id\":\"b\"}]}");

            // Assert.Single fails unless the single object became a list of exactly one entry.
            Assert.Equal("a", Assert.Single(single.Data).Id);
            Assert.Equal(new[] { "a", "b" }, many.Data.ConvertAll(d => d.Id));
            Assert.StartsWith("{\"Data\":{\"Id\":\"a\"", JsonConvert.SerializeObject(single));
            Assert.StartsWith("{\"Data\":[{", JsonConvert.SerializeObject(many));
        }
    }
}
