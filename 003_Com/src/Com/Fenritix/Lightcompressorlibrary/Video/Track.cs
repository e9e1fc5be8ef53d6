/*
 * Binds the Java Track class. Among these classes it is the only one with a public constructor,
 * which creates a Java Track from an int id, a MediaFormat and an audio flag. The read-only
 * properties each call a Java getter and convert its result: primitives come back as they are, a
 * string through JNIEnv.GetString, and ArrayList results as IList wrappers. AddSample sends an
 * offset and a MediaCodec.BufferInfo to the Java object, and GetSyncSamples returns a long array.
 * Every call resolves through the static _members table, keyed by name and JNI signature.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Fenritix.Lightcompressorlibrary.Video {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='Track']"
	[global::Android.Runtime.Register ("com/fenritix/lightcompressorlibrary/video/Track", DoNotGenerateAcw=true)]
	public sealed partial class Track : global::Java.Lang.Object {
		/// <summary>
		/// Raw JNI class handle for Track, available to other code in the assembly.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Lookup table shared by the constructor and every member below.
		/// </summary>
		private static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/video/Track", typeof (Track));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// The Java class handle and managed type the base compares against when choosing how to
		/// dispatch calls for this peer.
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
		/// Used when the runtime wraps an existing Java Track, for example one returned from
		/// another Java call, instead of creating a new one.
		/// </summary>
		internal Track (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='Track']/constructor[@name='Track' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='android.media.MediaFormat'] and parameter[3][@type='boolean']]"
		[global::Android.Runtime.Register (".ctor", "(ILandroid/media/MediaFormat;Z)V", "")]
		public unsafe Track (int id, global::Android.Media.MediaFormat? format, bool audio) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call passed IntPtr.Zero, so Handle is normally zero here. A non-zero Handle
			// means a Java object is already bound to this peer, so construction stops rather than
			// create and bind a second one.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// The id holds only the constructor's JNI signature and no method name, since JNI
				// finds constructors under <init>.
				const string __id = "(ILandroid/media/MediaFormat;Z)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (id);
				__args [1] = new JniArgumentValue (format == null ? IntPtr.Zero : ((global::Java.Lang.Object) format).Handle);
				__args [2] = new JniArgumentValue (audio);
				// StartCreateInstance receives the actual runtime type, so a subclass instance can
				// be treated differently from an exact Track.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				// The handle is bound between the start and finish steps, so this peer is linked
				// to the Java object before construction completes. Swapping these two lines would
				// leave the peer without a handle during the finish step.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// format must stay reachable until construction has finished with its handle.
				global::System.GC.KeepAlive (format);
			}
		}
		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='Track']/method[@name='getCreationTime' and count(parameter)=0]"
		public unsafe global::Java.Util.Date? CreationTime {
			[global::Android.Runtime.Register ("getCreationTime", "()Ljava/util/Date;", "")]
			get {
				// Declared nullable: a null Java Date comes back as null rather than as a wrapper.
				const string __id = "getCreationTime.()Ljava/util/Date;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Java.Util.Date> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='Track']/method[@name='getDuration' and count(parameter)=0]"
		public unsafe long Duration {
			[global::Android.Runtime.Register ("getDuration", "()J", "")]
			get {
				// Returns the Java long as a C# long; any unit is set by the Java side.
				const string __id = "getDuration.()J";
				var __rm = _members.InstanceMethods.InvokeNonvirtualInt64Method (__id, this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='Track']/method[@name='getHandler' and count(parameter)=0]"
		public unsafe string? Handler {
			[global::Android.Runtime.Register ("getHandler", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getHandler.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// GetString turns the Java string into a .NET string and takes over the local
				// reference; a null Java string gives null.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='Track']/method[@name='getHeight' and count(parameter)=0]"
		public unsafe int Height {
			[global::Android.Runtime.Register ("getHeight", "()I", "")]
			get {
				// Java int returned unchanged, with no check against Width or the format passed to
				// the constructor.
				const string __id = "getHeight.()I";
				var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='Track']/method[@name='isAudio' and count(parameter)=0]"
		public unsafe bool IsAudio {
			[global::Android.Runtime.Register ("isAudio", "()Z", "")]
			get {
				// Reads the flag on the Java side on each access rather than from any managed
				// copy.
				const string __id = "isAudio.()Z";
				var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='Track']/method[@name='getSampleDurations' and count(parameter)=0]"
		public unsafe global::System.Collections.Generic.IList<global::Java.Lang.Long?>? SampleDurations {
			[global::Android.Runtime.Register ("getSampleDurations", "()Ljava/util/ArrayList;", "")]
			get {
				// The Java return type is ArrayList, so the JNI signature names ArrayList and not
				// List; the signature must match for the lookup to succeed.
				const string __id = "getSampleDurations.()Ljava/util/ArrayList;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// Elements are boxed Java Long objects rather than C# longs, so an element may be
				// null and its value is read through LongValue().
				return global::Android.Runtime.JavaList<global::Java.Lang.Long?>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='Track']/method[@name='getSamples' and count(parameter)=0]"
		public unsafe global::System.Collections.Generic.IList<global::Com.Fenritix.Lightcompressorlibrary.Video.Sample>? Samples {
			[global::Android.Runtime.Register ("getSamples", "()Ljava/util/ArrayList;", "")]
			get {
				const string __id = "getSamples.()Ljava/util/ArrayList;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// Wrapped in the same way as SampleDurations, with each element surfaced as a
				// Sample peer.
				return global::Android.Runtime.JavaList<global::Com.Fenritix.Lightcompressorlibrary.Video.Sample>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='Track']/method[@name='getTimeScale' and count(parameter)=0]"
		public unsafe int TimeScale {
			[global::Android.Runtime.Register ("getTimeScale", "()I", "")]
			get {
				// Java int returned unchanged.
				const string __id = "getTimeScale.()I";
				var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='Track']/method[@name='getTrackId' and count(parameter)=0]"
		public unsafe long TrackId {
			[global::Android.Runtime.Register ("getTrackId", "()J", "")]
			get {
				// Read as a 64-bit value, although the constructor took the id as a 32-bit int.
				const string __id = "getTrackId.()J";
				var __rm = _members.InstanceMethods.InvokeNonvirtualInt64Method (__id, this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='Track']/method[@name='getVolume' and count(parameter)=0]"
		public unsafe float Volume {
			[global::Android.Runtime.Register ("getVolume", "()F", "")]
			get {
				const string __id = "getVolume.()F";
				// The F return type pairs with InvokeNonvirtualSingleMethod, which yields a C#
				// float.
				var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='Track']/method[@name='getWidth' and count(parameter)=0]"
		public unsafe int Width {
			[global::Android.Runtime.Register ("getWidth", "()I", "")]
			get {
				// Java int returned unchanged.
				const string __id = "getWidth.()I";
				var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='Track']/method[@name='addSample' and count(parameter)=2 and parameter[1][@type='long'] and parameter[2][@type='android.media.MediaCodec.BufferInfo']]"
		[global::Android.Runtime.Register ("addSample", "(JLandroid/media/MediaCodec$BufferInfo;)V", "")]
		public unsafe void AddSample (long offset, global::Android.Media.MediaCodec.BufferInfo? bufferInfo)
		{
			try {
				const string __id = "addSample.(JLandroid/media/MediaCodec$BufferInfo;)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// offset goes as a Java long (J); bufferInfo goes by handle, with null sent as
				// IntPtr.Zero.
				__args [0] = new JniArgumentValue (offset);
				__args [1] = new JniArgumentValue (bufferInfo == null ? IntPtr.Zero : ((global::Java.Lang.Object) bufferInfo).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				// Only bufferInfo needs to stay reachable, because offset was copied into the
				// argument array as a value.
				global::System.GC.KeepAlive (bufferInfo);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='Track']/method[@name='getSyncSamples' and count(parameter)=0]"
		[global::Android.Runtime.Register ("getSyncSamples", "()[J", "")]
		public unsafe long[]? GetSyncSamples ()
		{
			const string __id = "getSyncSamples.()[J";
			// [J in the signature means a Java long array, obtained as an object reference before
			// conversion.
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
			// JNIEnv.GetArray builds a managed long[] from the Java array, and a null Java array
			// yields null.
			return (long[]?) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (long));
		}

	}
}
