/*
 * Exposes a Java singleton to managed code, with every member forwarding to the Java object
 * through JNI and no managed state kept beyond the shared _members lookup table. Callers get the
 * single Java object through Instance. They then call CompressVideo with an index, a Context, a
 * source Uri, two path strings, a Configuration and an ICompressionProgressListener. Running reads
 * or writes a Java-side flag through its getter and setter on every access.
 */
using System;
using Android.Runtime;
using Com.Fenritix.Lightcompressorlibrary;
using Com.Fenritix.Lightcompressorlibrary.Config;
using Java.Interop;
using Kotlin.Coroutines;

namespace Com.Fenritix.Lightcompressorlibrary.Compressor {
    [Register("com/fenritix/lightcompressorlibrary/compressor/Compressor", DoNotGenerateAcw=true)]
    public sealed class CompressorSharp : global::Java.Lang.Object {
        /// <summary>
        /// Binds the JNI class name to this type, and every member below looks up its field or
        /// method here by a name-plus-signature string. A string that differs from the Java
        /// declaration fails at run time, not at build time.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/compressor/Compressor", typeof (CompressorSharp));

        [Register ("INSTANCE")]
        public static global::Com.Fenritix.Lightcompressorlibrary.Compressor.CompressorSharp Instance {
            get {
                // Reads the static INSTANCE field on every access instead of caching it.
                // TransferLocalRef hands the local reference to the returned wrapper, which then
                // owns releasing it.
                return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.Compressor.CompressorSharp> (_members.StaticFields.GetObjectValue ("INSTANCE.Lcom/fenritix/lightcompressorlibrary/compressor/Compressor;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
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
        /// Used when an existing Java reference is wrapped, as Instance does. The transfer value
        /// decides whether the wrapper takes over the handle.
        /// </summary>
        internal CompressorSharp (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        [Register ("compressVideo", "(ILandroid/content/Context;Landroid/net/Uri;Ljava/lang/String;Ljava/lang/String;Lcom/fenritix/lightcompressorlibrary/config/Configuration;Lcom/fenritix/lightcompressorlibrary/CompressionProgressListener;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", "")]
        public unsafe global::Java.Lang.Object? CompressVideo (int index, global::Android.Content.Context? context, global::Android.Net.Uri? srcUri, string? destination, string? streamableFile, global::Com.Fenritix.Lightcompressorlibrary.Config.Configuration? configuration, global::Com.Fenritix.Lightcompressorlibrary.ICompressionProgressListener? listener, global::Kotlin.Coroutines.IContinuation? _completion)
        {
            // Both strings become new JNI local references before the try, so the finally block
            // can delete them whether or not the Java call throws.
            IntPtr native_destination = JNIEnv.NewString (destination);
            IntPtr native_streamableFile = JNIEnv.NewString (streamableFile);
            try {
                // There are eight slots, one per parameter of the registered signature and in the
                // same order. A null object argument is passed as IntPtr.Zero, a JNI null.
                JniArgumentValue* __args = stackalloc JniArgumentValue [8];
                __args [0] = new JniArgumentValue (index);
                __args [1] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [2] = new JniArgumentValue ((srcUri == null) ? IntPtr.Zero : ((global::Java.Lang.Object) srcUri).Handle);
                __args [3] = new JniArgumentValue (native_destination);
                __args [4] = new JniArgumentValue (native_streamableFile);
                __args [5] = new JniArgumentValue ((configuration == null) ? IntPtr.Zero : ((global::Java.Lang.Object) configuration).Handle);
                __args [6] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
                __args [7] = new JniArgumentValue ((_completion == null) ? IntPtr.Zero : ((global::Java.Lang.Object) _completion).Handle);
                // Nonvirtual dispatch calls the Compressor method directly. The trailing
                // continuation and the Object result follow Kotlin's suspend-function convention,
                // so the returned object may be a suspension marker rather than a finished value.
                var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("compressVideo.(ILandroid/content/Context;Landroid/net/Uri;Ljava/lang/String;Ljava/lang/String;Lcom/fenritix/lightcompressorlibrary/config/Configuration;Lcom/fenritix/lightcompressorlibrary/CompressionProgressListener;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", this, __args);
                return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_destination);
                JNIEnv.DeleteLocalRef (native_streamableFile);
                // KeepAlive holds each managed wrapper until the call has returned, so its handle
                // cannot be released while Java is still using the argument.
                GC.KeepAlive (context);
                GC.KeepAlive (srcUri);
                GC.KeepAlive (configuration);
                GC.KeepAlive (listener);
                GC.KeepAlive (_completion);
            }
        }

        public unsafe bool Running {
            [Register ("isRunning", "()Z", "")]
            get  {
                // No value is cached on the managed side. Each read and write crosses JNI, so the
                // result reflects the Java object's current state.
                return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("isRunning.()Z", this, null);
            }
            [Register ("setRunning", "(Z)V", "")]
            set {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (value);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod ("setRunning.(Z)V", this, __args);
            }
        }
    }
}
