using System;

namespace FenraLin.Exceptions
{
    /// <summary>
    /// The signed-in person has no user in the HR system that the app can work for.
    /// </summary>
    public class NoValidUserException : Exception
    {
        public NoValidUserException(string message) : base(message) { }
    }
}
