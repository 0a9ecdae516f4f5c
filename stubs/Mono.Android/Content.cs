// Stand-in for the Android SDK's Mono.Android: the Android head imports Android.Content, which this
// machine cannot have. Only the namespace is needed; nothing here is called.
namespace Android.Content
{
    /// <summary>
    /// Placeholder for Android's application context.
    /// </summary>
    public abstract class Context
    {
    }
}
