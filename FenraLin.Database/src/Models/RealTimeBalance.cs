/*
 * Holds one balance record in a Realm database, with category and unit details, customer-facing
 * labels, planned and remaining totals, an update time and its sub-balances.
 */
using System;
using System.Collections.Generic;
using Realms;

namespace FenraLin.Database.Models
{
    public class RealTimeBalance : RealmObject
    {
        [PrimaryKey]
        public string Id { get; set; }
        public int SetupCategoryId { get; set; }
        public string Icon { get; set; }
        public int BalanceUnit { get; set; }
        public string BalanceUnitName { get; set; }
        public string CustomerSpecificName { get; set; }
        public string CustomerSpecificHint { get; set; }
        public float TotalPlanned { get; set; }
        public float TotalRemaining { get; set; }
        
        public DateTimeOffset Updated { get; set; }
        
        /// <summary>
        /// The list has no setter, so sub-balances are added to or removed from the list Realm
        /// supplies.
        /// </summary>
        public IList<RealTimeSubBalance> RealTimeSubBalances { get; }

        public RealTimeBalance() 
        {
            // Each new instance gets a fresh GUID string as its key, and any Id assigned
            // afterwards replaces it.
            this.Id = Guid.NewGuid().ToString();
        }
    }
}
