/*
 * Exposes a Java cloud event as read-only properties. Each getter is registered against its Java
 * getter and JNI signature, so every read goes into the Java object. Five attributes come in
 * pairs, a HasX flag and an X value, matched by name. Id, Source, SpecVersion and Type have no
 * flag. Extension attributes arrive as a list of name and value entries.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Prisatix.Android.Internal.Api.Cloudevents.V1
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.prisatix.android.internal.api.cloudevents.v1']/interface[@name='CloudEvent']"
	[Register("com/prisatix/android/internal/api/cloudevents/v1/CloudEvent", "", "Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker")]
	public partial interface ICloudEvent : IJavaObject
	{

		/// <summary>
		/// Paired by name with HasDataContentType. The descriptor ()Ljava/lang/String; means no
		/// arguments and a Java String result, which is surfaced here as a C# string.
		/// </summary>
		string DataContentType {
			[global::Android.Runtime.Register("getDataContentType", "()Ljava/lang/String;", "GetGetDataContentTypeHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		string DataSchema {
			[global::Android.Runtime.Register("getDataSchema", "()Ljava/lang/String;", "GetGetDataSchemaHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		string EventData {
			[global::Android.Runtime.Register("getEventData", "()Ljava/lang/String;", "GetGetEventDataHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		/// <summary>
		/// The Java signature returns a raw java.util.List because JNI descriptors carry no generic
		/// element type. The binding declares the elements as ICloudEventExtensionContextAttribute,
		/// so entries are exposed through that interface.
		/// </summary>
		global::System.Collections.Generic.IList<global::Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventExtensionContextAttribute> ExtensionContextAttributes {
			[global::Android.Runtime.Register("getExtensionContextAttributes", "()Ljava/util/List;", "GetGetExtensionContextAttributesHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		/// <summary>
		/// The Has* flags use the descriptor ()Z, a Java boolean mapped to a C# bool.
		/// </summary>
		bool HasDataContentType {
			[global::Android.Runtime.Register("hasDataContentType", "()Z", "GetHasDataContentTypeHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		bool HasDataSchema {
			[global::Android.Runtime.Register("hasDataSchema", "()Z", "GetHasDataSchemaHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		bool HasEventData {
			[global::Android.Runtime.Register("hasEventData", "()Z", "GetHasEventDataHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		bool HasSubject {
			[global::Android.Runtime.Register("hasSubject", "()Z", "GetHasSubjectHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		bool HasTime {
			[global::Android.Runtime.Register("hasTime", "()Z", "GetHasTimeHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		/// <summary>
		/// Id, Source, SpecVersion and Type have no Has* companion in this interface.
		/// </summary>
		string Id {
			[global::Android.Runtime.Register("getId", "()Ljava/lang/String;", "GetGetIdHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		string Source {
			[global::Android.Runtime.Register("getSource", "()Ljava/lang/String;", "GetGetSourceHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		string SpecVersion {
			[global::Android.Runtime.Register("getSpecVersion", "()Ljava/lang/String;", "GetGetSpecVersionHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		string Subject {
			[global::Android.Runtime.Register("getSubject", "()Ljava/lang/String;", "GetGetSubjectHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		/// <summary>
		/// Time is exposed as a string rather than a date type, so any parsing into a DateTime is
		/// left to the caller.
		/// </summary>
		string Time {
			[global::Android.Runtime.Register("getTime", "()Ljava/lang/String;", "GetGetTimeHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		string Type {
			[global::Android.Runtime.Register("getType", "()Ljava/lang/String;", "GetGetTypeHandler:Com.Prisatix.Android.Internal.Api.Cloudevents.V1.ICloudEventInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}
	}
}
