/*
 * Wraps a Java object that implements the user-action interface, so managed code can read its
 * finalized flag, server ID, session and tag ID and ask it to start its timer, each through a JNI
 * call. The constructor validates the handle against the interface type and keeps a global
 * reference to the object's concrete class. From that class each member lazily looks up and caches
 * its own method ID, and Dispose frees the reference. For each member, a cached static delegate
 * and an n_ callback let Java call the same member on a managed implementation.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Prisatix.Android.Useraction
{
	[global::Android.Runtime.Register("com/prisatix/android/useraction/UserAction", DoNotGenerateAcw = true)]
	internal class IUserActionInvoker : Java.Lang.Object, global::Com.Prisatix.Android.Useraction.IUserAction
	{
		/// <summary>
		/// This is the interface type from _members, used for the Validate check, while class_ref
		/// below is the concrete class.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Global class reference owned by this instance: it is created in the constructor, used
		/// for every GetMethodID below, and released in Dispose.
		/// </summary>
		IntPtr class_ref;

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static global::Com.Prisatix.Android.Useraction.IUserAction GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Useraction.IUserAction> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Rejects a handle whose object does not implement the interface before the base
			// constructor takes it.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.prisatix.android.useraction.UserAction"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Deleting and then zeroing means repeated disposal frees the global reference at most
			// once.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IUserActionInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local class reference is valid only in this JNI frame, so the global copy is
			// what outlives it.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_isFinalized;
#pragma warning disable 0169
		static Delegate GetIsFinalizedHandler ()
		{
			// The delegate is created once and cached, and the same pattern repeats for every
			// member below.
			if (cb_isFinalized == null)
				cb_isFinalized = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsFinalized);
			return cb_isFinalized;
		}

		static bool n_IsFinalized (IntPtr jnienv, IntPtr native__this)
		{
			// Finds the managed peer of the Java receiver without taking ownership of the handle
			// and returns its IsFinalized value to Java.
			global::Com.Prisatix.Android.Useraction.IUserAction __this = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Useraction.IUserAction> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsFinalized;
		}
#pragma warning restore 0169

		IntPtr id_isFinalized;
		public bool IsFinalized {
			get {
				// The descriptor ()Z names a method with no arguments that returns a Java boolean.
				if (id_isFinalized == IntPtr.Zero)
					id_isFinalized = JNIEnv.GetMethodID (class_ref, "isFinalized", "()Z");
				return JNIEnv.CallBooleanMethod  (Handle, id_isFinalized);
			}
		}

		static Delegate cb_getServerId;
#pragma warning disable 0169
		static Delegate GetGetServerIdHandler ()
		{
			if (cb_getServerId == null)
				cb_getServerId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetServerId);
			return cb_getServerId;
		}

		static int n_GetServerId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Prisatix.Android.Useraction.IUserAction __this = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Useraction.IUserAction> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ServerId;
		}
#pragma warning restore 0169

		IntPtr id_getServerId;
		public int ServerId {
			get {
				if (id_getServerId == IntPtr.Zero)
					id_getServerId = JNIEnv.GetMethodID (class_ref, "getServerId", "()I");
				return JNIEnv.CallIntMethod  (Handle, id_getServerId);
			}
		}

		static Delegate cb_getSession;
#pragma warning disable 0169
		static Delegate GetGetSessionHandler ()
		{
			if (cb_getSession == null)
				cb_getSession = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSession);
			return cb_getSession;
		}

		static IntPtr n_GetSession (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Prisatix.Android.Useraction.IUserAction __this = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Useraction.IUserAction> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Java expects a local reference back, so the managed Session's handle is returned as
			// one.
			return JNIEnv.ToLocalJniHandle (__this.Session);
		}
#pragma warning restore 0169

		IntPtr id_getSession;
		public global::Prisatix.Xamarin.Binding.Android.Data.Session Session {
			get {
				if (id_getSession == IntPtr.Zero)
					id_getSession = JNIEnv.GetMethodID (class_ref, "getSession", "()Lcom/prisatix/android/agent/data/Session;");
				// The returned local reference goes to GetObject, which takes ownership of it and
				// yields the managed Session peer.
				return Java.Lang.Object.GetObject<global::Prisatix.Xamarin.Binding.Android.Data.Session> (JNIEnv.CallObjectMethod  (Handle, id_getSession), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getTagId;
#pragma warning disable 0169
		static Delegate GetGetTagIdHandler ()
		{
			if (cb_getTagId == null)
				cb_getTagId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_J) n_GetTagId);
			return cb_getTagId;
		}

		static long n_GetTagId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Prisatix.Android.Useraction.IUserAction __this = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Useraction.IUserAction> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.TagId;
		}
#pragma warning restore 0169

		IntPtr id_getTagId;
		public long TagId {
			get {
				// The descriptor ()J returns a Java long, which is 64 bits, matching a C# long.
				if (id_getTagId == IntPtr.Zero)
					id_getTagId = JNIEnv.GetMethodID (class_ref, "getTagId", "()J");
				return JNIEnv.CallLongMethod  (Handle, id_getTagId);
			}
		}

		static Delegate cb_startTimerIfNeeded;
#pragma warning disable 0169
		static Delegate GetStartTimerIfNeededHandler ()
		{
			if (cb_startTimerIfNeeded == null)
				cb_startTimerIfNeeded = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_StartTimerIfNeeded);
			return cb_startTimerIfNeeded;
		}

		static void n_StartTimerIfNeeded (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Prisatix.Android.Useraction.IUserAction __this = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Useraction.IUserAction> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A void callback: the managed StartTimerIfNeeded runs and nothing is returned to
			// Java.
			__this.StartTimerIfNeeded ();
		}
#pragma warning restore 0169

		IntPtr id_startTimerIfNeeded;
		public void StartTimerIfNeeded ()
		{
			// The descriptor ()V has no arguments and no result, so the call is made only for its
			// effect on the Java object.
			if (id_startTimerIfNeeded == IntPtr.Zero)
				id_startTimerIfNeeded = JNIEnv.GetMethodID (class_ref, "startTimerIfNeeded", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_startTimerIfNeeded);
		}

		/// <summary>
		/// Ties this wrapper to the Java interface name, and java_class_ref and JniPeerMembers read
		/// through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/prisatix/android/useraction/UserAction", typeof (IUserActionInvoker));
	}
}
