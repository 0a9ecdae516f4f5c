/*
 * Holds the rejection message for a popup and validates it with a single rule that runs again each
 * time the message is set; the message is valid only when it is neither null nor empty, so
 * whitespace-only text passes.
 */
using FenraLin.ViewModels.Base;
using Prism.Navigation;
using Xamarin.Essentials.Interfaces;

namespace FenraLin.ViewModels
{
    public class RejectReasonPopupViewModel : PageViewModelValidationBase
    {
        public RejectReasonPopupViewModel(IConnectivity connectivity) : base(connectivity)
        {
        }

        private string _message;
        public string Message
        {
            get => _message;
            set
            {
                SetProperty(ref _message, value);
                ExecuteAllRulesOnProperty(nameof(Message));
            }
        }

        protected override void LoadAllRules()
        {
            AddRuleToProperty("Rejection message must not be empty", HasMessage, nameof(Message));
        }

        /// <summary>
        /// The rule passes only for a non-empty message.
        /// </summary>
        private bool HasMessage()
        {
            return !string.IsNullOrEmpty(Message);
        }
    }
}
