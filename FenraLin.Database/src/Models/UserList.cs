/*
 * Holds a list of User records, which starts as an empty list rather than null.
 */
using System.Collections.Generic;
using FenraLin.Database.Models;

namespace FenraLin.Database.Models
{
    public class UserList
    {
        public List<User> Records;

        public UserList()
        {
            Records = new List<User>();
        }
    }
}
