/*
 * Exposes the read-only state of a Java user action: its finalized flag, server id, session and
 * tag id. It also offers one void call tied to its timer.
 */
using Android.Runtime;

namespace Com.Prisatix.Android.Useraction
{
	/// <java-name>com/prisatix/android/useraction/UserAction</java-name>
	[global::Android.Runtime.Register("com/prisatix/android/useraction/UserAction", "", "Com.Prisatix.Android.Useraction.IUserActionInvoker")]
	public partial interface IUserAction : global::Android.Runtime.IJavaObject
	{

		/// <summary>
		/// The Java method isFinalized, with descriptor ()Z, becomes a bool property rather than a
		/// method.
		/// </summary>
		bool IsFinalized {
			[global::Android.Runtime.Register("isFinalized", "()Z", "GetIsFinalizedHandler:Com.Prisatix.Android.Useraction.IUserActionInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		int ServerId {
			[global::Android.Runtime.Register("getServerId", "()I", "GetGetServerIdHandler:Com.Prisatix.Android.Useraction.IUserActionInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		global::Prisatix.Xamarin.Binding.Android.Data.Session Session {
			[global::Android.Runtime.Register("getSession", "()Lcom/prisatix/android/agent/data/Session;", "GetGetSessionHandler:Com.Prisatix.Android.Useraction.IUserActionInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		long TagId {
			[global::Android.Runtime.Register("getTagId", "()J", "GetGetTagIdHandler:Com.Prisatix.Android.Useraction.IUserActionInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		/// <summary>
		/// Descriptor ()V takes no arguments and returns nothing, so the caller cannot tell from
		/// the result whether a timer was started.
		/// </summary>
		[global::Android.Runtime.Register("startTimerIfNeeded", "()V", "GetStartTimerIfNeededHandler:Com.Prisatix.Android.Useraction.IUserActionInvoker, Prisatix.Xamarin.Binding.Android")]
		void StartTimerIfNeeded();
	}
}
