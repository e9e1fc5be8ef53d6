/*
 * Exposes the Java VideoCompressor singleton to .NET. Instance reads the Java INSTANCE field, and
 * CoroutineContext lets the object serve as an ICoroutineScope. Start and Cancel forward to Java
 * static methods. Each Start overload turns the managed Uri list into a local Java list reference
 * and packs the other arguments in the order of its JNI signature. It then calls the matching Java
 * start method, frees the list reference and keeps every managed argument alive until the call has
 * returned. No public constructor is declared, so managed code reaches the object through
 * Instance.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Fenritix.Lightcompressorlibrary
{
	/// <summary>
	/// A static object wrapper for the corresponding Java class
	/// <c>com.fenritix.lightcompressorlibrary.VideoCompressor</c>.
	/// </summary>
	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/class[@name='VideoCompressor']"
	[global::Android.Runtime.Register ("com/fenritix/lightcompressorlibrary/VideoCompressor", DoNotGenerateAcw=true)]
	public sealed class VideoCompressor : global::Java.Lang.Object, global::Xamarin.KotlinX.Coroutines.ICoroutineScope {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/class[@name='VideoCompressor']/field[@name='INSTANCE']"
		[Register ("INSTANCE")]
		public static global::Com.Fenritix.Lightcompressorlibrary.VideoCompressor Instance {
			// Each read fetches the static INSTANCE field through JNI and wraps it, taking over
			// the local reference. The trailing ! only silences nullable warnings and adds no
			// run-time check.
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.VideoCompressor> (_members.StaticFields.GetObjectValue ("INSTANCE.Lcom/fenritix/lightcompressorlibrary/VideoCompressor;").Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		/// <summary>
		/// JNI handle of the VideoCompressor Java class, taken from the shared cache.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Gives the base Java.Lang.Object this class's member cache, so inherited members resolve
		/// against this Java class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// With ThresholdType, names the Java class and managed type this binding stands for.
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
		/// The only declared constructor. It wraps an existing Java reference, as GetObject does
		/// when Instance is read.
		/// </summary>
		internal VideoCompressor (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Lookup cache for the Java class. The instance method, static methods and static field
		/// below are resolved through it by "name.signature" keys.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/VideoCompressor", typeof (VideoCompressor));
		/// <summary>
		/// Implements ICoroutineScope. The getter uses InvokeAbstractObjectMethod, a virtual call
		/// resolved on the Java object, and wraps the result as an ICoroutineContext, taking over
		/// the local reference.
		/// </summary>
		public unsafe /* Kotlin.Coroutines.ICoroutineContext */ global::Kotlin.Coroutines.ICoroutineContext CoroutineContext {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/class[@name='VideoCompressor']/method[@name='getCoroutineContext' and count(parameter)=0]"
			[Register ("getCoroutineContext", "()Lkotlin/coroutines/CoroutineContext;", "")]
			get {
				global::Java.Interop.JniObjectReference __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("getCoroutineContext.()Lkotlin/coroutines/CoroutineContext;", this, null);
				return global::Java.Lang.Object.GetObject<global::Kotlin.Coroutines.ICoroutineContext> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/class[@name='VideoCompressor']/method[@name='cancel' and count(parameter)=0]"
		[Register ("cancel", "()V", "")]
		public static unsafe void Cancel ()
		{
			// Static call with no arguments, made on the Java class rather than on the object that
			// Instance returns.
			_members.StaticMethods.InvokeVoidMethod ("cancel.()V", null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/class[@name='VideoCompressor']/method[@name='start' and count(parameter)=5 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.util.List&lt;androidx.core.net.Uri&gt;'] and parameter[3][@type='boolean'] and parameter[4][@type='com.fenritix.lightcompressorlibrary.config.Configuration'] and parameter[5][@type='com.fenritix.lightcompressorlibrary.CompressionListener']]"
		[Register ("start", "(Landroid/content/Context;Ljava/util/List;ZLcom/fenritix/lightcompressorlibrary/config/Configuration;Lcom/fenritix/lightcompressorlibrary/CompressionListener;)V", "")]
		public static unsafe void Start (global::Android.Content.Context? context, global::System.Collections.Generic.IList<global::Android.Net.Uri?>? uris, bool isStreamable, global::Com.Fenritix.Lightcompressorlibrary.Config.Configuration? configureWith, global::Com.Fenritix.Lightcompressorlibrary.ICompressionListener? listener)
		{
			// Converts the managed list into a JNI local reference to a Java list; a null list
			// becomes a null reference. This method owns that reference and deletes it in the
			// finally block.
			IntPtr native_uris = global::Android.Runtime.JavaList<global::Android.Net.Uri>.ToLocalJniHandle (uris);
			try {
				// Five slots in the signature's order: Context, List, boolean, Configuration,
				// CompressionListener. A null reference argument is sent as a null Java reference.
				JniArgumentValue* __args = stackalloc JniArgumentValue [5];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_uris);
				__args [2] = new JniArgumentValue (isStreamable);
				__args [3] = new JniArgumentValue ((configureWith == null) ? IntPtr.Zero : ((global::Java.Lang.Object) configureWith).Handle);
				__args [4] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				// The Java method is resolved by its full signature, so the four Start overloads
				// reach four distinct Java methods that share the name start.
				_members.StaticMethods.InvokeVoidMethod ("start.(Landroid/content/Context;Ljava/util/List;ZLcom/fenritix/lightcompressorlibrary/config/Configuration;Lcom/fenritix/lightcompressorlibrary/CompressionListener;)V", __args);
			} finally {
				// The list reference is deleted even if the Java call throws. The managed
				// arguments are kept reachable up to this point so their handles stay valid for
				// the whole call.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_uris);
				global::System.GC.KeepAlive (context);
				global::System.GC.KeepAlive (uris);
				global::System.GC.KeepAlive (configureWith);
				global::System.GC.KeepAlive (listener);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/class[@name='VideoCompressor']/method[@name='start' and count(parameter)=7 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.util.List&lt;androidx.core.net.Uri&gt;'] and parameter[3][@type='boolean'] and parameter[4][@type='com.fenritix.lightcompressorlibrary.config.SharedStorageConfiguration'] and parameter[5][@type='com.fenritix.lightcompressorlibrary.config.AppSpecificStorageConfiguration'] and parameter[6][@type='com.fenritix.lightcompressorlibrary.config.Configuration'] and parameter[7][@type='com.fenritix.lightcompressorlibrary.CompressionListener']]"
		[Register ("start", "(Landroid/content/Context;Ljava/util/List;ZLcom/fenritix/lightcompressorlibrary/config/SharedStorageConfiguration;Lcom/fenritix/lightcompressorlibrary/config/AppSpecificStorageConfiguration;Lcom/fenritix/lightcompressorlibrary/config/Configuration;Lcom/fenritix/lightcompressorlibrary/CompressionListener;)V", "")]
		public static unsafe void Start (global::Android.Content.Context? context, global::System.Collections.Generic.IList<global::Android.Net.Uri?>? uris, bool isStreamable, global::Com.Fenritix.Lightcompressorlibrary.Config.SharedStorageConfiguration? sharedStorageConfiguration, global::Com.Fenritix.Lightcompressorlibrary.Config.AppSpecificStorageConfiguration? appSpecificStorageConfiguration, global::Com.Fenritix.Lightcompressorlibrary.Config.Configuration? configureWith, global::Com.Fenritix.Lightcompressorlibrary.ICompressionListener? listener)
		{
			// Same list conversion and ownership as in the five-argument overload.
			IntPtr native_uris = global::Android.Runtime.JavaList<global::Android.Net.Uri>.ToLocalJniHandle (uris);
			try {
				// Seven slots. The storage configurations sit between isStreamable and
				// configureWith, matching the signature: slot 3 holds SharedStorageConfiguration,
				// 4 AppSpecificStorageConfiguration, 5 Configuration and 6 the listener.
				JniArgumentValue* __args = stackalloc JniArgumentValue [7];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_uris);
				__args [2] = new JniArgumentValue (isStreamable);
				__args [3] = new JniArgumentValue ((sharedStorageConfiguration == null) ? IntPtr.Zero : ((global::Java.Lang.Object) sharedStorageConfiguration).Handle);
				__args [4] = new JniArgumentValue ((appSpecificStorageConfiguration == null) ? IntPtr.Zero : ((global::Java.Lang.Object) appSpecificStorageConfiguration).Handle);
				__args [5] = new JniArgumentValue ((configureWith == null) ? IntPtr.Zero : ((global::Java.Lang.Object) configureWith).Handle);
				__args [6] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.StaticMethods.InvokeVoidMethod ("start.(Landroid/content/Context;Ljava/util/List;ZLcom/fenritix/lightcompressorlibrary/config/SharedStorageConfiguration;Lcom/fenritix/lightcompressorlibrary/config/AppSpecificStorageConfiguration;Lcom/fenritix/lightcompressorlibrary/config/Configuration;Lcom/fenritix/lightcompressorlibrary/CompressionListener;)V", __args);
			} finally {
				// All seven managed arguments are kept alive, uris included, although its Java
				// list reference was deleted just above.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_uris);
				global::System.GC.KeepAlive (context);
				global::System.GC.KeepAlive (uris);
				global::System.GC.KeepAlive (sharedStorageConfiguration);
				global::System.GC.KeepAlive (appSpecificStorageConfiguration);
				global::System.GC.KeepAlive (configureWith);
				global::System.GC.KeepAlive (listener);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/class[@name='VideoCompressor']/method[@name='start' and count(parameter)=6 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.util.List&lt;androidx.core.net.Uri&gt;'] and parameter[3][@type='boolean'] and parameter[4][@type='com.fenritix.lightcompressorlibrary.config.SharedStorageConfiguration'] and parameter[5][@type='com.fenritix.lightcompressorlibrary.config.Configuration'] and parameter[6][@type='com.fenritix.lightcompressorlibrary.CompressionListener']]"
		[Register ("start", "(Landroid/content/Context;Ljava/util/List;ZLcom/fenritix/lightcompressorlibrary/config/SharedStorageConfiguration;Lcom/fenritix/lightcompressorlibrary/config/Configuration;Lcom/fenritix/lightcompressorlibrary/CompressionListener;)V", "")]
		public static unsafe void Start (global::Android.Content.Context? context, global::System.Collections.Generic.IList<global::Android.Net.Uri?>? uris, bool isStreamable, global::Com.Fenritix.Lightcompressorlibrary.Config.SharedStorageConfiguration? sharedStorageConfiguration, global::Com.Fenritix.Lightcompressorlibrary.Config.Configuration? configureWith, global::Com.Fenritix.Lightcompressorlibrary.ICompressionListener? listener)
		{
			// Like the seven-argument overload without the app-specific storage configuration, so
			// configureWith moves to slot 4 and the listener to slot 5.
			IntPtr native_uris = global::Android.Runtime.JavaList<global::Android.Net.Uri>.ToLocalJniHandle (uris);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [6];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_uris);
				__args [2] = new JniArgumentValue (isStreamable);
				__args [3] = new JniArgumentValue ((sharedStorageConfiguration == null) ? IntPtr.Zero : ((global::Java.Lang.Object) sharedStorageConfiguration).Handle);
				__args [4] = new JniArgumentValue ((configureWith == null) ? IntPtr.Zero : ((global::Java.Lang.Object) configureWith).Handle);
				__args [5] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				// Reaching the right Java overload depends on this signature string listing
				// SharedStorageConfiguration and then Configuration, the same order as the slots
				// above.
				_members.StaticMethods.InvokeVoidMethod ("start.(Landroid/content/Context;Ljava/util/List;ZLcom/fenritix/lightcompressorlibrary/config/SharedStorageConfiguration;Lcom/fenritix/lightcompressorlibrary/config/Configuration;Lcom/fenritix/lightcompressorlibrary/CompressionListener;)V", __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_uris);
				global::System.GC.KeepAlive (context);
				global::System.GC.KeepAlive (uris);
				global::System.GC.KeepAlive (sharedStorageConfiguration);
				global::System.GC.KeepAlive (configureWith);
				global::System.GC.KeepAlive (listener);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/class[@name='VideoCompressor']/method[@name='start' and count(parameter)=4 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.util.List&lt;androidx.core.net.Uri&gt;'] and parameter[3][@type='com.fenritix.lightcompressorlibrary.config.Configuration'] and parameter[4][@type='com.fenritix.lightcompressorlibrary.CompressionListener']]"
		[Register ("start", "(Landroid/content/Context;Ljava/util/List;Lcom/fenritix/lightcompressorlibrary/config/Configuration;Lcom/fenritix/lightcompressorlibrary/CompressionListener;)V", "")]
		public static unsafe void Start (global::Android.Content.Context? context, global::System.Collections.Generic.IList<global::Android.Net.Uri?>? uris, global::Com.Fenritix.Lightcompressorlibrary.Config.Configuration? configureWith, global::Com.Fenritix.Lightcompressorlibrary.ICompressionListener? listener)
		{
			// No isStreamable here, so configureWith sits in slot 2 and the listener in slot 3.
			// What the Java method uses in place of the flag is decided on the Java side.
			IntPtr native_uris = global::Android.Runtime.JavaList<global::Android.Net.Uri>.ToLocalJniHandle (uris);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_uris);
				__args [2] = new JniArgumentValue ((configureWith == null) ? IntPtr.Zero : ((global::Java.Lang.Object) configureWith).Handle);
				__args [3] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.StaticMethods.InvokeVoidMethod ("start.(Landroid/content/Context;Ljava/util/List;Lcom/fenritix/lightcompressorlibrary/config/Configuration;Lcom/fenritix/lightcompressorlibrary/CompressionListener;)V", __args);
			} finally {
				// Same cleanup: the local list reference is freed and the four managed arguments
				// stay reachable until the call returns.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_uris);
				global::System.GC.KeepAlive (context);
				global::System.GC.KeepAlive (uris);
				global::System.GC.KeepAlive (configureWith);
				global::System.GC.KeepAlive (listener);
			}
		}

		/// <summary>
		/// A managed wrapper for the corresponding Java class
		/// <c>com.fenritix.lightcompressorlibrary.VideoCompressor.WhenMappings</c>.
		/// </summary>
		// Metadata.xml XPath class reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/class[@name='VideoCompressor.WhenMappings']"
		[global::Android.Runtime.Register ("com/fenritix/lightcompressorlibrary/VideoCompressor$WhenMappings", DoNotGenerateAcw=true)]
		public sealed class WhenMappings : global::Java.Lang.Object {
			/// <summary>
			/// WhenMappings binds its own Java class, whose name uses '$' to mark it as nested in
			/// VideoCompressor, and it uses a member cache separate from the outer class's.
			/// </summary>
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
			/// The only constructor. Managed code cannot create a WhenMappings; it can only wrap an
			/// existing Java reference, and the class declares no members to call.
			/// </summary>
			internal WhenMappings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/VideoCompressor$WhenMappings", typeof (WhenMappings));
		}
	}
}
