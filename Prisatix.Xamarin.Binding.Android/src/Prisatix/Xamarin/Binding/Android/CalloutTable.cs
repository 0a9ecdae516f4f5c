/*
 * Lets C# build and drive a Java CalloutTable object. It is created from an int and offers a
 * boolean IsItTimeToSend query, adding and removing CustomSegment objects, a no-argument
 * addOtherEvent, a long send timeout and purge. Each member forwards to its Java method through
 * the static _members table by an ID made of the method name and its JNI signature. For each
 * overridable method, a cached cb_ delegate and an n_ static method carry calls from Java back
 * into a managed subclass's override. Object arguments stay alive with GC.KeepAlive until the Java
 * call returns.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Prisatix.Xamarin.Binding.Android
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='CalloutTable']"
	[global::Android.Runtime.Register("com/prisatix/android/agent/CalloutTable", DoNotGenerateAcw=true)]
	public class CalloutTable : global::Java.Lang.Object
	{
		/// <summary>
		/// Handle of the Java class object, taken from the peer table.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Used by the virtual-call helpers: a managed subclass gets non-virtual calls to the Java
		/// body, so its overrides can call base without looping back through the n_ callbacks.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object. transfer says how the given reference is owned.
		/// </summary>
		protected CalloutTable (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='CalloutTable']/constructor[@name='CalloutTable' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register (".ctor", "(I)V", "")]
		public unsafe CalloutTable (int p0)
			: base (
				IntPtr.Zero,
				JniHandleOwnership.DoNotTransfer)
		{
			// The handle is already set when Java built the object and the runtime is making its
			// peer, so no new Java instance is created.
			if (Handle != IntPtr.Zero)
				return;

			// (I)V is one int argument with a void return. With no object argument there is
			// nothing to keep alive, so there is no try/finally.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			var __r = _members.InstanceMethods.StartCreateInstance ("(I)V", GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(I)V", this, __args);
		}

		/// <summary>
		/// Cached delegate for isItTimeToSend, made on first request.
		/// </summary>
		static Delegate cb_isItTimeToSend;
#pragma warning disable 0169
		static Delegate GetIsItTimeToSendHandler ()
		{
			if (cb_isItTimeToSend == null)
				cb_isItTimeToSend = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsItTimeToSend);
			return cb_isItTimeToSend;
		}

		/// <summary>
		/// Called from Java with no arguments. It reads the virtual property, so a subclass that
		/// overrides the getter supplies the answer.
		/// </summary>
		static bool n_IsItTimeToSend (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Prisatix.Xamarin.Binding.Android.CalloutTable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsItTimeToSend;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='CalloutTable']/method[@name='isItTimeToSend' and count(parameter)=0]"
		public virtual unsafe bool IsItTimeToSend {
			// The Java method isItTimeToSend is bound as a read-only property, so its Register
			// attribute sits on the getter.
			[global::Android.Runtime.Register ("isItTimeToSend", "()Z", "GetIsItTimeToSendHandler")]
			get {
				const string __id = "isItTimeToSend.()Z";
				// null means no arguments, and Z gives the boolean result.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		static Delegate cb_addActionEvent_Lcom_prisatix_android_agent_CustomSegment_;
#pragma warning disable 0169
		static Delegate GetAddActionEvent_Lcom_prisatix_android_agent_CustomSegment_Handler ()
		{
			if (cb_addActionEvent_Lcom_prisatix_android_agent_CustomSegment_ == null)
				cb_addActionEvent_Lcom_prisatix_android_agent_CustomSegment_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_AddActionEvent_Lcom_prisatix_android_agent_CustomSegment_);
			return cb_addActionEvent_Lcom_prisatix_android_agent_CustomSegment_;
		}

		/// <summary>
		/// The CustomSegment argument is wrapped without taking its reference, which stays with the
		/// JNI frame.
		/// </summary>
		static void n_AddActionEvent_Lcom_prisatix_android_agent_CustomSegment_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<Prisatix.Xamarin.Binding.Android.CalloutTable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<Prisatix.Xamarin.Binding.Android.CustomSegment> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.AddActionEvent (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='CalloutTable']/method[@name='addActionEvent' and count(parameter)=1 and parameter[1][@type='com.prisatix.android.agent.CustomSegment']]"
		[global::Android.Runtime.Register ("addActionEvent", "(Lcom/prisatix/android/agent/CustomSegment;)V", "GetAddActionEvent_Lcom_prisatix_android_agent_CustomSegment_Handler")]
		public virtual unsafe void AddActionEvent (Prisatix.Xamarin.Binding.Android.CustomSegment p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null segment is sent to Java as a Java null.
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("addActionEvent.(Lcom/prisatix/android/agent/CustomSegment;)V", this, __args);
			} finally {
				// Keeps the segment reachable until Java is done with its handle.
				GC.KeepAlive (p0);
			}
		}

		static Delegate cb_addOtherEvent;
#pragma warning disable 0169
		static Delegate GetAddOtherEventHandler ()
		{
			if (cb_addOtherEvent == null)
				cb_addOtherEvent = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_AddOtherEvent);
			return cb_addOtherEvent;
		}

		/// <summary>
		/// No arguments arrive, so only the receiver is looked up.
		/// </summary>
		static void n_AddOtherEvent (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Prisatix.Xamarin.Binding.Android.CalloutTable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.AddOtherEvent ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='CalloutTable']/method[@name='addOtherEvent' and count(parameter)=0]"
		[global::Android.Runtime.Register ("addOtherEvent", "()V", "GetAddOtherEventHandler")]
		public virtual unsafe void AddOtherEvent ()
		{
			const string __id = "addOtherEvent.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		static Delegate cb_changeSendEventTimeout_J;
#pragma warning disable 0169
		static Delegate GetChangeSendEventTimeout_JHandler ()
		{
			if (cb_changeSendEventTimeout_J == null)
				cb_changeSendEventTimeout_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJ_V) n_ChangeSendEventTimeout_J);
			return cb_changeSendEventTimeout_J;
		}

		/// <summary>
		/// J is the JNI long, and it arrives as a C# long with no conversion.
		/// </summary>
		static void n_ChangeSendEventTimeout_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			var __this = global::Java.Lang.Object.GetObject<Prisatix.Xamarin.Binding.Android.CalloutTable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ChangeSendEventTimeout (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='CalloutTable']/method[@name='changeSendEventTimeout' and count(parameter)=1 and parameter[1][@type='long']]"
		[global::Android.Runtime.Register ("changeSendEventTimeout", "(J)V", "GetChangeSendEventTimeout_JHandler")]
		public virtual unsafe void ChangeSendEventTimeout (long p0)
		{
			// The timeout is passed unchanged as a Java long; no range check is done on the C#
			// side.
			const string __id = "changeSendEventTimeout.(J)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_purge;
#pragma warning disable 0169
		static Delegate GetPurgeHandler ()
		{
			if (cb_purge == null)
				cb_purge = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Purge);
			return cb_purge;
		}

		/// <summary>
		/// Forwards a Java call to purge to the managed override.
		/// </summary>
		static void n_Purge (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Prisatix.Xamarin.Binding.Android.CalloutTable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Purge ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='CalloutTable']/method[@name='purge' and count(parameter)=0]"
		[global::Android.Runtime.Register ("purge", "()V", "GetPurgeHandler")]
		public virtual unsafe void Purge ()
		{
			const string __id = "purge.()V";
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		static Delegate cb_removeActionSendEvent_Lcom_prisatix_android_agent_CustomSegment_;
#pragma warning disable 0169
		static Delegate GetRemoveActionSendEvent_Lcom_prisatix_android_agent_CustomSegment_Handler ()
		{
			if (cb_removeActionSendEvent_Lcom_prisatix_android_agent_CustomSegment_ == null)
				cb_removeActionSendEvent_Lcom_prisatix_android_agent_CustomSegment_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_RemoveActionSendEvent_Lcom_prisatix_android_agent_CustomSegment_);
			return cb_removeActionSendEvent_Lcom_prisatix_android_agent_CustomSegment_;
		}

		/// <summary>
		/// The override's bool is returned as is, and JNI passes it to Java as the boolean result.
		/// </summary>
		static bool n_RemoveActionSendEvent_Lcom_prisatix_android_agent_CustomSegment_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<Prisatix.Xamarin.Binding.Android.CalloutTable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<Prisatix.Xamarin.Binding.Android.CustomSegment> (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.RemoveActionSendEvent (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='CalloutTable']/method[@name='removeActionSendEvent' and count(parameter)=1 and parameter[1][@type='com.prisatix.android.agent.CustomSegment']]"
		[global::Android.Runtime.Register ("removeActionSendEvent", "(Lcom/prisatix/android/agent/CustomSegment;)Z", "GetRemoveActionSendEvent_Lcom_prisatix_android_agent_CustomSegment_Handler")]
		public virtual unsafe bool RemoveActionSendEvent (Prisatix.Xamarin.Binding.Android.CustomSegment p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// The trailing Z in the signature is the boolean return of the Java call.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("removeActionSendEvent.(Lcom/prisatix/android/agent/CustomSegment;)Z", this, __args);
				return __rm;
			} finally {
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Peer table for this class's JNI name. All the method ID strings in CalloutTable resolve
		/// against it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/prisatix/android/agent/CalloutTable", typeof (CalloutTable));
	}
}
