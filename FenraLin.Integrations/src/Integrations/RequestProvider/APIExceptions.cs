/*
 * Defines the exceptions raised around HTTP calls; HandleResponse throws TokenExpiredException,
 * AuthorizationException and HttpRequestExceptionEx, and the others carry only a message.
 */
using System;
using System.Net;
using System.Net.Http;

namespace FenraLin.Integrations.RequestProvider
{
    public class AuthorizationException : Exception {
        public AuthorizationException(string message) : base(message) { }
    }

    public class TokenExpiredException : Exception {
        public TokenExpiredException(string message) : base(message) { }
    }

    /// <summary>
    /// Extends HttpRequestException with the HTTP status code; the one-argument constructor passes
    /// a null message, so Message falls back to the default text.
    /// </summary>
    public class HttpRequestExceptionEx : HttpRequestException
    {
        public HttpStatusCode HttpCode { get; }
        public HttpRequestExceptionEx(HttpStatusCode code) : this(code, null, null) { }
        public HttpRequestExceptionEx(HttpStatusCode code, string message) : this(code, message, null) { }
        public HttpRequestExceptionEx(HttpStatusCode code, string message, Exception inner) : base(message, inner) { HttpCode = code; }
    }
 
    public class UnexpectedInvokationException : Exception {
        public UnexpectedInvokationException(string message) : base(message) { }
    }

    /// <summary>
    /// This and InvalidAuthTokenException derive from NullReferenceException, so a catch for
    /// NullReferenceException also catches them.
    /// </summary>
    public class InvalidRefreshTokenException : NullReferenceException {
        public InvalidRefreshTokenException(string message) : base(message) { }
    }

    public class InvalidAuthTokenException : NullReferenceException {
        public InvalidAuthTokenException(string message) : base(message) { }
    }

    public class DuplicateRefreshTokenException : Exception {
        public DuplicateRefreshTokenException(string message) : base(message) { }
    }

}
