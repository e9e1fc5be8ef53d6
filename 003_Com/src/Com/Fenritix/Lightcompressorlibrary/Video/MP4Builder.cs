/*
 * Exposes a Java MP4Builder object to .NET by forwarding each call through JNI to the Java method
 * of the same name on the wrapped object. The public constructor creates the Java object and binds
 * its handle to this wrapper. AddTrack, CreateMovie, WriteSampleData and FinishMovie then pack
 * their arguments into a JniArgumentValue array and invoke the Java method non-virtually; a null
 * reference argument reaches Java as null. The managed side enforces no order of calls and keeps
 * no state beyond the Java handle and the shared _members cache.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Fenritix.Lightcompressorlibrary.Video
{
	/// <summary>
	/// A managed wrapper for the corresponding Java class
	/// <c>com.fenritix.lightcompressorlibrary.video.MP4Builder</c>.
	/// </summary>
	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='MP4Builder']"
	[global::Android.Runtime.Register ("com/fenritix/lightcompressorlibrary/video/MP4Builder", DoNotGenerateAcw=true)]
	public sealed class MP4Builder : global::Java.Lang.Object {
		/// <summary>
		/// JNI handle of the bound Java class, read from the shared _members cache.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Hands the base Java.Lang.Object this class's member cache, so inherited members resolve
		/// against the MP4Builder Java class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, tells the base class which Java class and managed type this
		/// binding stands for; both come from the same _members instance.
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
		/// Wraps an existing Java reference, such as the one CreateMovie gets back through
		/// GetObject; transfer says whether this wrapper takes over that reference.
		/// </summary>
		internal MP4Builder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Cache of JNI method IDs for the Java class named here. Every call below looks up its
		/// target by a "name.signature" key, so a key that does not match the Java method fails at
		/// lookup.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/video/MP4Builder", typeof (MP4Builder));
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='MP4Builder']/constructor[@name='MP4Builder' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe MP4Builder () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java object is already bound to this wrapper, so creating
			// a second one is skipped.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				// StartCreateInstance yields the new object's reference for the runtime type.
				// SetHandle binds it and takes over the local reference, and FinishCreateInstance
				// completes construction with the same "()V" signature. The finally block keeps
				// nothing alive because no arguments are passed.
				JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='MP4Builder']/method[@name='addTrack' and count(parameter)=2 and parameter[1][@type='android.media.MediaFormat'] and parameter[2][@type='boolean']]"
		[Register ("addTrack", "(Landroid/media/MediaFormat;Z)I", "")]
		public unsafe int AddTrack (global::Android.Media.MediaFormat? mediaFormat, bool isAudio)
		{
			// The slots follow the JNI signature order: the MediaFormat handle first, then isAudio
			// as a JNI boolean.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((mediaFormat == null) ? IntPtr.Zero : ((global::Java.Lang.Object) mediaFormat).Handle);
				__args [1] = new JniArgumentValue (isAudio);
				// The Java int result is returned unchanged; no range check is made here.
				return _members.InstanceMethods.InvokeNonvirtualInt32Method ("addTrack.(Landroid/media/MediaFormat;Z)I", this, __args);
			} finally {
				// Keeps mediaFormat reachable until the JNI call has returned, so its Java
				// reference stays valid while Java uses the handle.
				global::System.GC.KeepAlive (mediaFormat);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='MP4Builder']/method[@name='createMovie' and count(parameter)=1 and parameter[1][@type='com.fenritix.lightcompressorlibrary.video.Mp4Movie']]"
		[Register ("createMovie", "(Lcom/fenritix/lightcompressorlibrary/video/Mp4Movie;)Lcom/fenritix/lightcompressorlibrary/video/MP4Builder;", "")]
		public unsafe global::Com.Fenritix.Lightcompressorlibrary.Video.MP4Builder? CreateMovie (global::Com.Fenritix.Lightcompressorlibrary.Video.Mp4Movie? mp4Movie)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((mp4Movie == null) ? IntPtr.Zero : ((global::Java.Lang.Object) mp4Movie).Handle);
				global::Java.Interop.JniObjectReference __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("createMovie.(Lcom/fenritix/lightcompressorlibrary/video/Mp4Movie;)Lcom/fenritix/lightcompressorlibrary/video/MP4Builder;", this, __args);
				// TransferLocalRef gives the returned local reference to the wrapper GetObject
				// produces; a null Java result yields null.
				return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.Video.MP4Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (mp4Movie);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='MP4Builder']/method[@name='finishMovie' and count(parameter)=0]"
		[Register ("finishMovie", "()V", "")]
		public unsafe void FinishMovie ()
		{
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("finishMovie.()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='MP4Builder']/method[@name='writeSampleData' and count(parameter)=4 and parameter[1][@type='int'] and parameter[2][@type='java.nio.ByteBuffer'] and parameter[3][@type='android.media.MediaCodec.BufferInfo'] and parameter[4][@type='boolean']]"
		[Register ("writeSampleData", "(ILjava/nio/ByteBuffer;Landroid/media/MediaCodec$BufferInfo;Z)V", "")]
		public unsafe void WriteSampleData (int trackIndex, global::Java.Nio.ByteBuffer? byteBuf, global::Android.Media.MediaCodec.BufferInfo? bufferInfo, bool isAudio)
		{
			try {
				// The four slots go in the signature's order: int, ByteBuffer, BufferInfo,
				// boolean. Reordering them without changing the signature string would pass
				// mismatched types to Java.
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (trackIndex);
				__args [1] = new JniArgumentValue ((byteBuf == null) ? IntPtr.Zero : ((global::Java.Lang.Object) byteBuf).Handle);
				__args [2] = new JniArgumentValue ((bufferInfo == null) ? IntPtr.Zero : ((global::Java.Lang.Object) bufferInfo).Handle);
				__args [3] = new JniArgumentValue (isAudio);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("writeSampleData.(ILjava/nio/ByteBuffer;Landroid/media/MediaCodec$BufferInfo;Z)V", this, __args);
			} finally {
				// Only the two reference arguments need keeping alive; trackIndex and isAudio were
				// copied into their slots as values.
				global::System.GC.KeepAlive (byteBuf);
				global::System.GC.KeepAlive (bufferInfo);
			}
		}
	}
}
