/*
 * Keeps validation rules and error messages per property name for a view model and reports them
 * through INotifyDataErrorInfo. Derived classes register rules in LoadAllRules, which the
 * constructor calls before running every rule once. Re-running a property's rules also re-checks
 * every other property that shares one of those rules. ErrorsChanged is raised per checked
 * property, and a HasErrors change is raised after each run.
 */
using Prism.Navigation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Essentials.Interfaces;

namespace FenraLin.ViewModels.Base
{
    public abstract class PageViewModelValidationBase : PageViewModelBase, INotifyDataErrorInfo
    {
        /// <summary>
        /// Maps a property name to the messages of its currently failing rules.
        /// </summary>
        readonly IDictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();
        protected abstract void LoadAllRules();

        /// <summary>
        /// Maps a property name to its rules; one rule may be listed under several properties.
        /// </summary>
        IDictionary<string, List<ValidationRule>> _rules = new Dictionary<string, List<ValidationRule>>();

        /// <summary>
        /// True only when at least one property has a non-empty message list.
        /// </summary>
        public bool HasErrors => _errors?.Any(x => x.Value?.Any() == true) == true;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public PageViewModelValidationBase(IConnectivity connectivity) : base(connectivity)
        {
            LoadAllRules();
            ExecuteAllRules();
        }

        public void ExecuteAllRules()
        {
            foreach (var rule in _rules)
            {
                ExecuteAllRulesOnProperty(rule.Key);
            }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // A null or blank name returns the messages of every property, flattened.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                return _errors.SelectMany(x => x.Value);
            }

            if (_errors.ContainsKey(propertyName) && _errors[propertyName].Any())
            {
                return _errors[propertyName];
            }

            return new List<string>();
        }

        public bool PropertyHasError(string propertyName)
        {
            return GetErrors(propertyName).Cast<string>().Any();
        }

        protected void ExecuteAllRulesOnProperty(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                // Clears the old errors first so messages from earlier runs do not pile up.
                _errors.Remove(propertyName);

                if (string.IsNullOrEmpty(propertyName) || !_rules.ContainsKey(propertyName))
                    continue;


                foreach (var rule in _rules[propertyName])
                {
                    // Example: if rule R is on "Password" and "Confirm", re-running "Password"
                    // removes R's message from both and re-evaluates R for each, so both show R's
                    // failure together.
                    foreach (var otherProperty in _rules.Where(x => x.Value.Contains(rule)).Select(x => x.Key))
                    {
                        if (_errors.ContainsKey(otherProperty))
                        {
                            _errors[otherProperty].Remove(rule.ErrorMessage);
                        }

                        Validate(rule.Rule, rule.ErrorMessage, otherProperty);
                    }
                }
            }

            RaisePropertyChanged(nameof(HasErrors));
        }

        /// <summary>
        /// A blank property name does nothing and raises no event.
        /// </summary>
        void Validate(Func<bool> rule, string error, [CallerMemberName] string propertyName = "")
        {
            if (string.IsNullOrWhiteSpace(propertyName))
                return;

            ValidateProperty(rule, error, propertyName);

            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        void ValidateProperty(Func<bool> rule, string error, string propertyName)
        {
            // A message is added only when the rule returns false.
            if (!rule())
            {
                if (_errors.ContainsKey(propertyName))
                {
                    _errors[propertyName].Add(error);
                }
                else
                {
                    _errors.Add(propertyName, new List<string> { error });
                }
            }
        }

        public void AddRuleToProperty(string errorMessage, Func<bool> rule, params string[] propertiesToBeValidated)
        {
            AddRuleToProperty(new ValidationRule(errorMessage, rule), propertiesToBeValidated);
        }

        public void AddRuleToProperty(ValidationRule rule, params string[] propertiesToBeValidated)
        {
            foreach (var prop in propertiesToBeValidated)
            {
                // A rule already in a property's list is not added again.
                if (_rules.ContainsKey(prop) && !_rules[prop].Contains(rule))
                {
                    _rules[prop].Add(rule);
                }
                else if (!_rules.ContainsKey(prop))
                {
                    _rules.Add(prop, new List<ValidationRule> { rule });
                }
            }
        }
    }
}
