/*
 * Fixes the generic stream to SalaryType entries read through SalaryTypeQuery; all behaviour,
 * including Initialize at construction, comes from Stream.
 */
using Realms;
using FenraLin.Database.Queries;
using System.Reactive.Subjects;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;

namespace FenraLin.Database
{
    public class SalaryTypeStream : Stream<SalaryType, SalaryTypeQuery>
    {
        public SalaryTypeStream(RealmProvider realmProvider, SalaryTypeQuery query) : base(realmProvider, query)
        {
        }
    }
}
