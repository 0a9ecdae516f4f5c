/*
 * Holds a Realm record with a RemainingSalaryPart integer, keyed by a GUID string that the
 * constructor generates.
 */
using Realms;
using System;

namespace FenraLin.Database.Models
{
    public class RealTimeSetupSubCategory : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; }

        public int RemainingSalaryPart { get; set; }

        public RealTimeSetupSubCategory()
        {
            this.Id = Guid.NewGuid().ToString();
        }

    }
}
