/*
 * Realm-stored model for one input element, holding a JSON-serialized required flag, data type,
 * sequence number and name.
 */
using System;
using Newtonsoft.Json;
using Realms;

namespace FenraLin.Database.Models
{
    public class ElementInput : RealmObject
    {
        [JsonProperty]
        [PrimaryKey]
        public string Id { get; set; }
        [JsonProperty]
        public string IsRequired { get; set; }
        [JsonProperty]
        public string DataType { get; set; }
        [JsonProperty]
        public int SequenceId { get; set; }
        [JsonProperty]
        public string Name { get; set; }

        public ElementInput()
        {
            // Each new instance gets a unique GUID key; JSON deserialization assigns Id afterwards
            // when the payload contains it.
            Id = Guid.NewGuid().ToString();
        }
    }
}
