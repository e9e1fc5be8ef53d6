/*
 * Binds the Java class com.fenritix.lightcompressorlibrary.config.Configuration so .NET code can
 * use it: each instance wraps a JNI handle to a Java object, and the static _members resolves the
 * class and its constructor. The internal handle constructor wraps an object that already exists
 * in Java. The public eight-argument one creates a new Java object from quality, bitrate, audio,
 * resolution, size and name settings, and binds it to this wrapper.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Fenritix.Lightcompressorlibrary.Config {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.config']/class[@name='Configuration']"
	[global::Android.Runtime.Register ("com/fenritix/lightcompressorlibrary/config/Configuration", DoNotGenerateAcw=true)]
	public sealed partial class Configuration : global::Java.Lang.Object {
		/// <summary>
		/// Shared by all instances; the path must match the Java class name or the JNI lookup
		/// fails.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/config/Configuration", typeof (Configuration));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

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
		/// transfer tells the base whether this wrapper takes over the given reference or leaves it
		/// with the caller.
		/// </summary>
		internal Configuration (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.config']/class[@name='Configuration']/constructor[@name='Configuration' and count(parameter)=8]"
		[Register (".ctor", "(Lcom/fenritix/lightcompressorlibrary/VideoQuality;ZLjava/lang/Integer;ZZLjava/lang/Double;Ljava/lang/Double;Ljava/util/List;)V", "")]
		public unsafe Configuration (global::Com.Fenritix.Lightcompressorlibrary.VideoQuality quality, bool isMinBitrateCheckEnabled, global::Java.Lang.Integer? videoBitrateInMbps, bool disableAudio, bool keepOriginalResolution, global::Java.Lang.Double? videoWidth, global::Java.Lang.Double? videoHeight, global::System.Collections.Generic.IList<string> videoNames) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The JNI signature of the Java constructor: a VideoQuality, a boolean, an Integer,
			// two booleans, two Doubles and a List, returning void; it must match the argument
			// array below.
			const string __id = "(Lcom/fenritix/lightcompressorlibrary/VideoQuality;ZLjava/lang/Integer;ZZLjava/lang/Double;Ljava/lang/Double;Ljava/util/List;)V";

			// A handle that is already set means the Java object exists, so no second one is made.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// A local JNI reference to a Java list holding the names, released in the finally
			// block.
			IntPtr native_videoNames = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (videoNames);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [8];
				// A null managed argument goes to Java as a null reference.
				__args [0] = new JniArgumentValue ((quality == null) ? IntPtr.Zero : ((global::Java.Lang.Object) quality).Handle);
				__args [1] = new JniArgumentValue (isMinBitrateCheckEnabled);
				__args [2] = new JniArgumentValue ((videoBitrateInMbps == null) ? IntPtr.Zero : ((global::Java.Lang.Object) videoBitrateInMbps).Handle);
				__args [3] = new JniArgumentValue (disableAudio);
				__args [4] = new JniArgumentValue (keepOriginalResolution);
				__args [5] = new JniArgumentValue ((videoWidth == null) ? IntPtr.Zero : ((global::Java.Lang.Object) videoWidth).Handle);
				__args [6] = new JniArgumentValue ((videoHeight == null) ? IntPtr.Zero : ((global::Java.Lang.Object) videoHeight).Handle);
				__args [7] = new JniArgumentValue (native_videoNames);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				// The object is created in two steps, so this wrapper owns the new local reference
				// before FinishCreateInstance completes construction.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_videoNames);
				// Keeps the managed arguments alive until the call has used their handles, so
				// collection can't release them earlier.
				global::System.GC.KeepAlive (quality);
				global::System.GC.KeepAlive (videoBitrateInMbps);
				global::System.GC.KeepAlive (videoWidth);
				global::System.GC.KeepAlive (videoHeight);
				global::System.GC.KeepAlive (videoNames);
			}
		}
	}
}
