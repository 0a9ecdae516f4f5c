using Android.Runtime;

namespace Com.Prisatix.Android.Lifecycle
{
	/// <java-name>com/prisatix/android/lifecycle/ActionAggregator</java-name>
	[global::Android.Runtime.Register("com/prisatix/android/lifecycle/ActionAggregator", "", "Com.Prisatix.Android.Lifecycle.IActionAggregatorInvoker")]
	public partial interface IActionAggregator : global::Android.Runtime.IJavaObject
	{
	}
}
