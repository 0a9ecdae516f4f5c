/*
 * Exposes a Java action handle to managed code. It reads the action's request tag and tag header,
 * tags an HttpURLConnection, reports events, errors and values, and leaves the action. ReportError
 * and ReportValue are overloaded, and each overload has its own JNI descriptor, so a call reaches
 * the matching Java overload.
 */
using System;
using Android.Runtime;
using Java.Lang;
using Java.Net;

namespace Prisatix.Xamarin.Binding.Android
{
	/// <summary>
	/// <para>A DTXAction represents either an auxiliary component of a Prisatix action or a standalone action that is created by call to the manual agent API.</para>
	/// </summary>
	/// <java-name>com/prisatix/android/agent/DTXAction</java-name>
	[global::Android.Runtime.Register("com/prisatix/android/agent/DTXAction", "", "Prisatix.Xamarin.Binding.Android.IDTXActionInvoker")]
	public partial interface IDTXAction : global::Android.Runtime.IJavaObject
	{

		string RequestTag {
			[global::Android.Runtime.Register("getRequestTag", "()Ljava/lang/String;", "GetGetRequestTagHandler:Prisatix.Xamarin.Binding.Android.IDTXActionInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		string RequestTagHeader {
			[global::Android.Runtime.Register("getRequestTagHeader", "()Ljava/lang/String;", "GetGetRequestTagHeaderHandler:Prisatix.Xamarin.Binding.Android.IDTXActionInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		[global::Android.Runtime.Register("leaveAction", "()V", "GetLeaveActionHandler:Prisatix.Xamarin.Binding.Android.IDTXActionInvoker, Prisatix.Xamarin.Binding.Android")]
		void LeaveAction();

		/// <summary>
		/// Descriptor (Ljava/lang/String;I)V takes an error text and a Java int. The Throwable
		/// overload below takes the same first argument.
		/// </summary>
		[global::Android.Runtime.Register("reportError", "(Ljava/lang/String;I)V", "GetReportError_Ljava_lang_String_IHandler:Prisatix.Xamarin.Binding.Android.IDTXActionInvoker, Prisatix.Xamarin.Binding.Android")]
		void ReportError(string p0, int p1);

		[global::Android.Runtime.Register("reportError", "(Ljava/lang/String;Ljava/lang/Throwable;)V", "GetReportError_Ljava_lang_String_Ljava_lang_Throwable_Handler:Prisatix.Xamarin.Binding.Android.IDTXActionInvoker, Prisatix.Xamarin.Binding.Android")]
		void ReportError(string p0, global::Java.Lang.Throwable p1);

		[global::Android.Runtime.Register("reportEvent", "(Ljava/lang/String;)V", "GetReportEvent_Ljava_lang_String_Handler:Prisatix.Xamarin.Binding.Android.IDTXActionInvoker, Prisatix.Xamarin.Binding.Android")]
		void ReportEvent(string p0);

		/// <summary>
		/// C# picks the overload from the static type of the argument. ReportValue("n", 5) goes to
		/// the int overload (I), 5L goes to the long one (J), and 5.0 goes to the double one (D),
		/// each reaching a different Java method.
		/// </summary>
		[global::Android.Runtime.Register("reportValue", "(Ljava/lang/String;D)V", "GetReportValue_Ljava_lang_String_DHandler:Prisatix.Xamarin.Binding.Android.IDTXActionInvoker, Prisatix.Xamarin.Binding.Android")]
		void ReportValue(string p0, double p1);

		[global::Android.Runtime.Register("reportValue", "(Ljava/lang/String;I)V", "GetReportValue_Ljava_lang_String_IHandler:Prisatix.Xamarin.Binding.Android.IDTXActionInvoker, Prisatix.Xamarin.Binding.Android")]
		void ReportValue(string p0, int p1);

		/// <summary>
		/// A null literal as the second argument resolves to this overload, because the other value
		/// overloads take non-nullable numeric types.
		/// </summary>
		[global::Android.Runtime.Register("reportValue", "(Ljava/lang/String;Ljava/lang/String;)V", "GetReportValue_Ljava_lang_String_Ljava_lang_String_Handler:Prisatix.Xamarin.Binding.Android.IDTXActionInvoker, Prisatix.Xamarin.Binding.Android")]
		void ReportValue(string p0, string p1);

		[global::Android.Runtime.Register("reportValue", "(Ljava/lang/String;J)V", "GetReportValue_Ljava_lang_String_JHandler:Prisatix.Xamarin.Binding.Android.IDTXActionInvoker, Prisatix.Xamarin.Binding.Android")]
		void ReportValue(string p0, long p1);

		/// <summary>
		/// Accepts only a Java.Net.HttpURLConnection, so requests made through other HTTP client
		/// types have no overload here.
		/// </summary>
		[global::Android.Runtime.Register("tagRequest", "(Ljava/net/HttpURLConnection;)V", "GetTagRequest_Ljava_net_HttpURLConnection_Handler:Prisatix.Xamarin.Binding.Android.IDTXActionInvoker, Prisatix.Xamarin.Binding.Android")]
		void TagRequest(global::Java.Net.HttpURLConnection p0);
	}
}
