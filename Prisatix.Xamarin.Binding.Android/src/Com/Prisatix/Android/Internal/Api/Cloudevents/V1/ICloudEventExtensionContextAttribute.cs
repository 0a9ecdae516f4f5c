/*
 * Exposes one extension attribute of a Java cloud event as a name and an untyped value, both read
 * through registered Java getters.
 */
using System;
using Android.Runtime;
using Java.Lang;

namespace Com.Prisatix.Android.Internal.Api.Cloudevents.V1
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.prisatix.android.internal.api.cloudevents.v1']/interface[@name='CloudEvent.ExtensionContextAttribute']"
	[Register("com/prisatix/android/internal/api/cloudevents/v1/CloudEvent$ExtensionContextAttribute", "", "Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventExtensionContextAttributeInvoker")]
	public partial interface ICloudEventExtensionContextAttribute : IJavaObject
	{

		string Name {
			[global::Android.Runtime.Register("getName", "()Ljava/lang/String;", "GetGetNameHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventExtensionContextAttributeInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		/// <summary>
		/// The descriptor ()Ljava/lang/Object; gives no concrete type, so the value arrives as
		/// Java.Lang.Object. Callers convert it themselves, for example with JavaCast or ToString,
		/// according to the type they expect.
		/// </summary>
		global::Java.Lang.Object Value {
			[global::Android.Runtime.Register("getValue", "()Ljava/lang/Object;", "GetGetValueHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventExtensionContextAttributeInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}
	}
}
