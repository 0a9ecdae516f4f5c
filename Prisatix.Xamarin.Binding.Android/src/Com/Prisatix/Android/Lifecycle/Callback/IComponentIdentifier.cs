using System;
using Android.Runtime;
using Java.Lang;

namespace Com.Prisatix.Android.Lifecycle.Callback
{
	/// <summary>
	/// <para>Obtains a ComponentIdentity from a Component such as an Activity or a Fragment.</para>
	/// </summary>
	/// <java-name>com/prisatix/android/lifecycle/callback/ComponentIdentifier</java-name>
	[global::Android.Runtime.Register("com/prisatix/android/lifecycle/callback/ComponentIdentifier", "", "Com.Prisatix.Android.Lifecycle.Callback.IComponentIdentifierInvoker")]
	[global::Java.Interop.JavaTypeParameters(new string[] {"T"})]
	public partial interface IComponentIdentifier : global::Android.Runtime.IJavaObject
	{

		/// <summary>
		/// <para>Parses the passed component and returns the Identifier container.</para>
		/// </summary>
		/// <java-name>obtainIdentity</java-name>
		[global::Android.Runtime.Register("obtainIdentity", "(Ljava/lang/Object;)Lcom/prisatix/android/lifecycle/callback/ComponentIdentity;", "GetObtainIdentity_Ljava_lang_Object_Handler:Com.Prisatix.Android.Lifecycle.Callback.IComponentIdentifierInvoker, Prisatix.Xamarin.Binding.Android")]
		global::Com.Prisatix.Android.Lifecycle.Callback.ComponentIdentity ObtainIdentity(global::Java.Lang.Object p0);
	}
}
