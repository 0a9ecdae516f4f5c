using System;
using Android.Runtime;
using Java.Lang;

namespace Com.Prisatix.Android.Lifecycle
{
	/// <summary>
	/// <para>Returns a segment according to a specific type. </para>
	/// </summary>
	/// <java-name>com/prisatix/android/lifecycle/SegmentFactory</java-name>
	[global::Android.Runtime.Register("com/prisatix/android/lifecycle/SegmentFactory", "", "Com.Prisatix.Android.Lifecycle.ISegmentFactoryInvoker")]
	[global::Java.Interop.JavaTypeParameters(new string[] {"T", "R extends com.prisatix.android.agent.CustomSegment"})]
	public partial interface ISegmentFactory : global::Android.Runtime.IJavaObject
	{

		/// <summary>
		/// <para>Returns a segment according to a specific type. </para>
		/// </summary>
		/// <java-name>createSegment</java-name>
		[global::Android.Runtime.Register("createSegment", "(Ljava/lang/Object;Lcom/prisatix/android/agent/data/Session;I)Lcom/prisatix/android/agent/CustomSegment;", "GetCreateSegment_Ljava_lang_Object_Lcom_prisatix_android_agent_data_Session_IHandler:Com.Prisatix.Android.Lifecycle.ISegmentFactoryInvoker, Prisatix.Xamarin.Binding.Android")]
		global::Java.Lang.Object CreateSegment(global::Java.Lang.Object p0, global::Prisatix.Xamarin.Binding.Android.Data.Session p1, int p2);
	}
}
