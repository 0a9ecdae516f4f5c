/*
 * Drives the login screen's two-factor PIN dialog through a small state machine and animates the
 * logo margin when entry fields gain or lose focus. The state is static, so every LoginPage
 * instance shares it, and each new page replays it in its constructor. Transitions come from the
 * cancel tap or from LoginPageViewModel messages. DoTransition looks up a handler by state and
 * transition, runs it, and stores the state that handler returns.
 */
using System;
using FenraLin.UserControls;
using FenraLin.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : StyledPage
    {
        /// <summary>
        /// Static, so it outlives a single page instance and is seen by every page.
        /// </summary>
        private static LoginState currentState;
        private readonly Func<LoginState>[,] _transitionTable = null;

        static LoginPage()
        {
            currentState = LoginState.FirstStep;
        }

        public LoginPage() 
        {
            InitializeComponent();
            // The key is the current LoginState's enum int as a row and the transition as a column in the _transitionTable
            _transitionTable = new Func<LoginState>[2, 2];
            _transitionTable[(int)LoginState.FirstStep, (int)Transition.ToDefault] = Hide2FacAuthentication;
            _transitionTable[(int)LoginState.FirstStep, (int)Transition.ToTwoFac] = Show2FacAuthentication;
            _transitionTable[(int)LoginState.TwoFacStep, (int)Transition.ToDefault] = Hide2FacAuthentication;
            _transitionTable[(int)LoginState.TwoFacStep, (int)Transition.ToTwoFac] = Show2FacAuthentication;

            // Replays the stored state, so a page created while two-factor was open shows the
            // dialog again. ErrorStep leaves the dialog as the XAML sets it.
            switch (currentState)
            {
                case LoginState.FirstStep:
                    DoTransition(Transition.ToDefault);
                    break;
                case LoginState.TwoFacStep:
                    DoTransition(Transition.ToTwoFac);
                    break;
                case LoginState.ErrorStep:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Pressing return in one field moves focus on, in the order CVR, username, then
            // password.
            CvrEntry.Completed += (s, e) => { UsernameEntry.Focus(); };
            UsernameEntry.Completed += (s, e) => { PasswordEntry.Focus(); };

            CvrEntry.Focused += CompressLayout;
            UsernameEntry.Focused += CompressLayout;
            PasswordEntry.Focused += CompressLayout;
            CvrEntry.Unfocused += DecompressLayout;
            UsernameEntry.Unfocused += DecompressLayout;
            PasswordEntry.Unfocused += DecompressLayout;

            // OpenPinCodePopup shows the dialog; "Accept Two Factor" and ClosePinCodePopup both
            // hide it.
            MessagingCenter.Subscribe<LoginPageViewModel>(this, "OpenPinCodePopup", OpenPopup);
            MessagingCenter.Subscribe<LoginPageViewModel>(this, "Accept Two Factor", ToDefault);
            MessagingCenter.Subscribe<LoginPageViewModel>(this, "ClosePinCodePopup", ToDefault);
        }

        private void CancelButton_OnTapped(object sender, EventArgs e)
        {
             DoTransition(Transition.ToDefault);
        }

        private void OpenPopup(LoginPageViewModel sender)
        {
            DoTransition(Transition.ToTwoFac);
        }

        private void ToDefault(LoginPageViewModel sender)
        {
            DoTransition(Transition.ToDefault);
        }

        private void DoTransition(Transition transition)
        {
            // The enum ints are the indexes. For example, TwoFacStep (1) with ToDefault (1) runs
            // Hide2FacAuthentication, which returns FirstStep.
            Func<LoginState> func = _transitionTable[(int) currentState, (int) transition];
            currentState = func.Invoke();
        }

        private void CompressLayout(object o, FocusEventArgs f)
        {
            // The margin is always set as Thickness(0, value), which gives equal top and bottom. A
            // margin of 40 has VerticalThickness 80, so halving gives 40 again.
            var current = Logo.Margin.VerticalThickness/2;
            var animation = new Animation(value => Logo.Margin = new Thickness(0, value), current, AnimationData.LoginPage.CompressedThickness);

            animation.Commit(this, "CompressAnimation", AnimationData.FrameRate, AnimationData.LoginPage.CompressionDuration, Easing.CubicInOut);
            // Stops any running decompression so that only this animation changes the margin.
            this.AbortAnimation("DecompressAnimation");
        }

        private void DecompressLayout(object o, FocusEventArgs f)
        {
            var current = Logo.Margin.VerticalThickness/2;
            var animation = new Animation(value => Logo.Margin = new Thickness(0, value), current, AnimationData.LoginPage.DecompressedThickness);
   
            // Reuses the compression duration, so shrinking and restoring take the same time.
            animation.Commit(this, "DecompressAnimation", AnimationData.FrameRate, AnimationData.LoginPage.CompressionDuration, Easing.CubicInOut);
        }

        LoginState Show2FacAuthentication()
        {
            TwoFacAuthenticationDialog.IsVisible = true;
            TwoFacAuthenticationDialog.IsEnabled = true;
            TwoFacAuthenticationBackground.IsVisible = true;
            TwoFacAuthenticationBackground.IsEnabled = true;
            PinCodeEntry.Focus();

            // Resets the offset before each animation, so the dialog drops in from the same start
            // every time it opens.
            TwoFacAuthenticationDialog.TranslationY = AnimationData.LoginPage.StartPositionY;
            TwoFacAuthenticationDialog.TranslateTo(AnimationData.LoginPage.EndPositionXy, AnimationData.LoginPage.EndPositionXy, AnimationData.LoginPage.DropDownDuration, Easing.SpringOut);

            return LoginState.TwoFacStep;
        }

        LoginState Hide2FacAuthentication()
        {
            TwoFacAuthenticationDialog.IsEnabled = false;
            TwoFacAuthenticationDialog.IsVisible = false;
            TwoFacAuthenticationBackground.IsVisible = false;
            TwoFacAuthenticationBackground.IsEnabled = false;
            // Clears the PIN so the next opening starts empty.
            PinCodeEntry.Text = "";

            return LoginState.FirstStep;
        }
        
    }

    /// <summary>
    /// Member order matters because each value's int is a row index in the transition table.
    /// </summary>
    public enum LoginState
    {
        FirstStep,
        TwoFacStep,
        ErrorStep
    }

    /// <summary>
    /// Each value's int is a column index in the transition table.
    /// </summary>
    public enum Transition
    {
        ToTwoFac,
        ToDefault,
        ToErrorStep
    }
}
