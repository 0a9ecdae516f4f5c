using System;
using Android.Runtime;
using Java.Lang;

namespace Com.Prisatix.Android.Useraction
{
	/// <summary>
	/// <para>Allows to adjust or fully replace the name of any actions automatically created by the Prisatix UEM Mobile agent.</para>
	/// </summary>
	/// <java-name>com/prisatix/android/useraction/ActionNameCustomizer</java-name>
	[global::Android.Runtime.Register("com/prisatix/android/useraction/ActionNameCustomizer", "", "Com.Prisatix.Android.Useraction.IActionNameCustomizerInvoker")]
	public partial interface IActionNameCustomizer : global::Android.Runtime.IJavaObject
	{

		/// <summary>
		/// Takes the name the agent generated and returns the name to use. The string crosses JNI
		/// in both directions, and null handling is left to the Java side.
		/// </summary>
		[global::Android.Runtime.Register("customize", "(Ljava/lang/String;)Ljava/lang/String;", "GetCustomize_Ljava_lang_String_Handler:Com.Prisatix.Android.Useraction.IActionNameCustomizerInvoker, Prisatix.Xamarin.Binding.Android")]
		string Customize(string p0);
	}
}
