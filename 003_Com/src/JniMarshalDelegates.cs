/*
 * Delegate shapes for native callbacks: each takes the JNI environment and class handles, then the
 * Java arguments, and returns nothing.
 */
using System;

internal delegate void _JniMarshal_PPIF_V (IntPtr jnienv, IntPtr klass, int p0, float p1);
internal delegate void _JniMarshal_PPIJL_V (IntPtr jnienv, IntPtr klass, int p0, long p1, IntPtr p2);
internal delegate void _JniMarshal_PPIL_V (IntPtr jnienv, IntPtr klass, int p0, IntPtr p1);
internal delegate void _JniMarshal_PPI_V (IntPtr jnienv, IntPtr klass, int p0);
