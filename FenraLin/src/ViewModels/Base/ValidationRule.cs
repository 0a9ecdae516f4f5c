/*
 * Pairs an error message with a bool-returning delegate, storing both without ever invoking the
 * delegate.
 */
using System;

namespace FenraLin.ViewModels.Base
{
    public struct ValidationRule {
        internal string ErrorMessage { get; }
        /// <summary>
        /// As a delegate, its result reflects state at the moment a caller invokes it.
        /// </summary>
        internal Func<bool> Rule { get; }
        public ValidationRule(string errorMessage, Func<bool> rule) {
            ErrorMessage = errorMessage;
            Rule = rule;
        }
    }
}
