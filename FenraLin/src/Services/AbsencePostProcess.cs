/*
 * Holds the RealmProvider passed to its constructor; Process has an empty body, so calling it
 * reads and changes nothing.
 */
using FenraLin.Database.Models;
using FenraLin.Database;

namespace FenraLin.Services
{
    public class AbsencePostProcess
    {
        private readonly RealmProvider _realmProvider;

        public AbsencePostProcess(RealmProvider realmProvider)
        {
            _realmProvider = realmProvider;
        }

        public void Process()
        {

        }
    }
}
