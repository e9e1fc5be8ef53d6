/*
 * Makes the Java class com/fenritix/lightcompressorlibrary/utils/CompressorUtils callable from
 * .NET through JNI. Each member forwards to the Java field or method with the same registered
 * name. Callers get the Java-side object through Instance and call its methods on it. Each method
 * packs its arguments into a stack-allocated JniArgumentValue array, passing Java objects by
 * handle and a null argument as IntPtr.Zero. Object results come back wrapped as managed peers
 * that take over the returned local reference. Every lookup resolves through the shared static
 * _members table using name-plus-signature strings, and the nested WhenMappings type only binds
 * its own Java class.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Fenritix.Lightcompressorlibrary.Utils {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='CompressorUtils']"
	[global::Android.Runtime.Register ("com/fenritix/lightcompressorlibrary/utils/CompressorUtils", DoNotGenerateAcw=true)]
	public sealed partial class CompressorUtils : global::Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='CompressorUtils']/field[@name='INSTANCE']"
		[Register ("INSTANCE")]
		public static global::Com.Fenritix.Lightcompressorlibrary.Utils.CompressorUtils Instance {
			// Reads the Java static field INSTANCE on every access instead of holding it in a
			// managed field. The result is wrapped as a CompressorUtils, and the wrapper takes
			// ownership of the local reference it was handed.
			get {
				// The id joins the field name and its JNI type descriptor with a dot; the
				// descriptor must match the Java field's declared type exactly or the lookup
				// fails.
				const string __id = "INSTANCE.Lcom/fenritix/lightcompressorlibrary/utils/CompressorUtils;";

				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.Utils.CompressorUtils> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Single lookup table for this class that every member below resolves through, so the JNI
		/// class path given here must match the Java class exactly.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/utils/CompressorUtils", typeof (CompressorUtils));

		/// <summary>
		/// Raw JNI class handle for this type, available to other code in the assembly that needs
		/// the jclass itself.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the shared table to the Java.Lang.Object base, so the base's own JNI work uses
		/// this class's lookups.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		/// <summary>
		/// The Java class handle the base compares against when it decides how to dispatch calls
		/// for this peer.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// The managed type the base compares with the runtime type of the instance; for this
		/// sealed class the two are always the same.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		/// <summary>
		/// Used when the runtime wraps an existing Java object, such as the value fetched in
		/// Instance. transfer says whether the new peer takes over the reference passed in.
		/// </summary>
		internal CompressorUtils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='CompressorUtils']/method[@name='hasQTI' and count(parameter)=0]"
		public unsafe bool HasQTI {
			[global::Android.Runtime.Register ("hasQTI", "()Z", "")]
			get {
				// Calls hasQTI with no arguments, so the argument pointer is null. The nonvirtual
				// call binds to this class's own method, which matches because the class is
				// sealed.
				const string __id = "hasQTI.()Z";
				var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='CompressorUtils']/method[@name='findTrack' and count(parameter)=2 and parameter[1][@type='android.media.MediaExtractor'] and parameter[2][@type='boolean']]"
		[global::Android.Runtime.Register ("findTrack", "(Landroid/media/MediaExtractor;Z)I", "")]
		public unsafe int FindTrack (global::Android.Media.MediaExtractor? extractor, bool isVideo)
		{
			// The try/finally keeps extractor reachable until the Java call returns. Without
			// GC.KeepAlive the wrapper could be collected right after its Handle is read, and its
			// Java reference released while the call still uses it.
			try {
				const string __id = "findTrack.(Landroid/media/MediaExtractor;Z)I";
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null extractor is sent to Java as a null reference instead of raising a
				// managed exception here.
				__args [0] = new JniArgumentValue (extractor == null ? IntPtr.Zero : ((global::Java.Lang.Object) extractor).Handle);
				__args [1] = new JniArgumentValue (isVideo);
				// Returns the Java int unchanged; what a particular value, including a negative
				// one, signifies is decided by the Java method.
				var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, __args);
				return __rm;
			} finally {
				global::System.GC.KeepAlive (extractor);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='CompressorUtils']/method[@name='generateWidthAndHeight' and count(parameter)=3 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='boolean']]"
		[global::Android.Runtime.Register ("generateWidthAndHeight", "(DDZ)Lkotlin/Pair;", "")]
		public unsafe global::Kotlin.Pair GenerateWidthAndHeight (double width, double height, bool keepOriginalResolution)
		{
			// Only primitives are passed, so unlike the methods taking Java objects there is no
			// try/finally and nothing to keep alive.
			const string __id = "generateWidthAndHeight.(DDZ)Lkotlin/Pair;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (width);
			__args [1] = new JniArgumentValue (height);
			// Argument order must follow the signature (DDZ): width, then height, then the flag.
			// Swapping width and height would still compile and call Java.
			__args [2] = new JniArgumentValue (keepOriginalResolution);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
			// The returned kotlin.Pair becomes a managed peer that owns the local reference; its
			// two components are read through the Pair's own members.
			return global::Java.Lang.Object.GetObject<global::Kotlin.Pair> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='CompressorUtils']/method[@name='getBitrate' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='com.fenritix.lightcompressorlibrary.VideoQuality']]"
		[global::Android.Runtime.Register ("getBitrate", "(ILcom/fenritix/lightcompressorlibrary/VideoQuality;)I", "")]
		public unsafe int GetBitrate (int bitrate, global::Com.Fenritix.Lightcompressorlibrary.VideoQuality? quality)
		{
			try {
				const string __id = "getBitrate.(ILcom/fenritix/lightcompressorlibrary/VideoQuality;)I";
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// bitrate travels as a plain Java int; quality is a Java object and goes by
				// handle, with null sent as IntPtr.Zero.
				__args [0] = new JniArgumentValue (bitrate);
				__args [1] = new JniArgumentValue (quality == null ? IntPtr.Zero : ((global::Java.Lang.Object) quality).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, __args);
				return __rm;
			} finally {
				// Only quality needs to stay reachable, since bitrate was already copied into the
				// argument array as a value.
				global::System.GC.KeepAlive (quality);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='CompressorUtils']/method[@name='prepareVideoHeight' and count(parameter)=1 and parameter[1][@type='android.media.MediaMetadataRetriever']]"
		[global::Android.Runtime.Register ("prepareVideoHeight", "(Landroid/media/MediaMetadataRetriever;)D", "")]
		public unsafe double PrepareVideoHeight (global::Android.Media.MediaMetadataRetriever? mediaMetadataRetriever)
		{
			try {
				// Takes a MediaMetadataRetriever by handle and reads back a Java double with no
				// conversion.
				const string __id = "prepareVideoHeight.(Landroid/media/MediaMetadataRetriever;)D";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (mediaMetadataRetriever == null ? IntPtr.Zero : ((global::Java.Lang.Object) mediaMetadataRetriever).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualDoubleMethod (__id, this, __args);
				return __rm;
			} finally {
				global::System.GC.KeepAlive (mediaMetadataRetriever);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='CompressorUtils']/method[@name='prepareVideoWidth' and count(parameter)=1 and parameter[1][@type='android.media.MediaMetadataRetriever']]"
		[global::Android.Runtime.Register ("prepareVideoWidth", "(Landroid/media/MediaMetadataRetriever;)D", "")]
		public unsafe double PrepareVideoWidth (global::Android.Media.MediaMetadataRetriever? mediaMetadataRetriever)
		{
			try {
				// Same shape as PrepareVideoHeight; only the Java method named in the id differs.
				const string __id = "prepareVideoWidth.(Landroid/media/MediaMetadataRetriever;)D";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (mediaMetadataRetriever == null ? IntPtr.Zero : ((global::Java.Lang.Object) mediaMetadataRetriever).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualDoubleMethod (__id, this, __args);
				return __rm;
			} finally {
				global::System.GC.KeepAlive (mediaMetadataRetriever);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='CompressorUtils']/method[@name='printException' and count(parameter)=1 and parameter[1][@type='java.lang.Exception']]"
		[global::Android.Runtime.Register ("printException", "(Ljava/lang/Exception;)V", "")]
		public unsafe void PrintException (global::Java.Lang.Exception? exception)
		{
			try {
				const string __id = "printException.(Ljava/lang/Exception;)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The cast is to Throwable rather than Object because Java.Lang.Exception derives
				// from Throwable; only the Handle is taken from it.
				__args [0] = new JniArgumentValue (exception == null ? IntPtr.Zero : ((global::Java.Lang.Throwable) exception).Handle);
				// Void call with no result; a Java exception thrown here propagates out through
				// the finally block.
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (exception);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='CompressorUtils']/method[@name='setOutputFileParameters' and count(parameter)=3 and parameter[1][@type='android.media.MediaFormat'] and parameter[2][@type='android.media.MediaFormat'] and parameter[3][@type='int']]"
		[global::Android.Runtime.Register ("setOutputFileParameters", "(Landroid/media/MediaFormat;Landroid/media/MediaFormat;I)V", "")]
		public unsafe void SetOutputFileParameters (global::Android.Media.MediaFormat? inputFormat, global::Android.Media.MediaFormat? outputFormat, int newBitrate)
		{
			try {
				const string __id = "setOutputFileParameters.(Landroid/media/MediaFormat;Landroid/media/MediaFormat;I)V";
				// The order in the array must follow the signature: input format, output format,
				// then the int bitrate. Swapping the two formats would compile and still reach
				// Java.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (inputFormat == null ? IntPtr.Zero : ((global::Java.Lang.Object) inputFormat).Handle);
				__args [1] = new JniArgumentValue (outputFormat == null ? IntPtr.Zero : ((global::Java.Lang.Object) outputFormat).Handle);
				__args [2] = new JniArgumentValue (newBitrate);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				// Both formats are kept alive, because either handle may be in use until the Java
				// call returns.
				global::System.GC.KeepAlive (inputFormat);
				global::System.GC.KeepAlive (outputFormat);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='CompressorUtils']/method[@name='setUpMP4Movie' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.io.File']]"
		[global::Android.Runtime.Register ("setUpMP4Movie", "(ILjava/io/File;)Lcom/fenritix/lightcompressorlibrary/video/Mp4Movie;", "")]
		public unsafe global::Com.Fenritix.Lightcompressorlibrary.Video.Mp4Movie SetUpMP4Movie (int rotation, global::Java.IO.File? cacheFile)
		{
			try {
				const string __id = "setUpMP4Movie.(ILjava/io/File;)Lcom/fenritix/lightcompressorlibrary/video/Mp4Movie;";
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// rotation is passed on as a raw int with no range check on this side.
				__args [0] = new JniArgumentValue (rotation);
				__args [1] = new JniArgumentValue (cacheFile == null ? IntPtr.Zero : ((global::Java.Lang.Object) cacheFile).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				// The Mp4Movie result is wrapped as a managed peer that owns the returned local
				// reference.
				return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.Video.Mp4Movie> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (cacheFile);
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='CompressorUtils$WhenMappings']"
		[global::Android.Runtime.Register ("com/fenritix/lightcompressorlibrary/utils/CompressorUtils$WhenMappings", DoNotGenerateAcw=true)]
		public sealed class WhenMappings : global::Java.Lang.Object {
			/// <summary>
			/// WhenMappings declares no fields or methods of its own, so its class handle and table
			/// serve only the base-class overrides below.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Kept separate from the outer _members because this lookup table binds a different
			/// Java class, the one registered with the $WhenMappings suffix.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/utils/CompressorUtils$WhenMappings", typeof (WhenMappings));

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get {
					return _members;
				}
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get {
					return _members.ManagedPeerType;
				}
			}

			/// <summary>
			/// The only way to get a WhenMappings is to wrap an existing Java reference, because no
			/// public constructor is declared.
			/// </summary>
			internal WhenMappings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}
		}
	}
}
