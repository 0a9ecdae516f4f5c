namespace FenraLin.Views
{
    public enum LoginState
    {
        /// <summary>
        /// The login flow moves between these states through the Transition values below.
        /// </summary>
        FirstStep,
        TwoFacStep,
        ErrorStep
    }

    public enum Transition
    {
        ToTwoFac,
        ToDefault,
        ToErrorStep
    }
}
