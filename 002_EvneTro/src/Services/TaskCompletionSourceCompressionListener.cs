/*
 * Adapts the compressor's listener callbacks to a Task<string>. Success completes with the output
 * path, cancellation cancels the task, and failure faults it with an EncodingException carrying
 * the message. Start and progress are ignored. Because each completion uses a Try method, only the
 * first terminal callback takes effect, whatever its index.
 */
using System.Diagnostics.CodeAnalysis;
using Com.Fenritix.Lightcompressorlibrary;
using Android.Runtime;

namespace EvneTro.Services
{
    [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "Rethrowing exception is intentional")]
    public class TaskCompletionSourceCompressionListener : Java.Lang.Object, ICompressionListener
    {
        TaskCompletionSource<string> tcs;

        public TaskCompletionSourceCompressionListener(TaskCompletionSource<string> taskCompletionSource)
        {
            tcs = taskCompletionSource;
        }

        public void OnStart(int index)
        {
            
        }

        public void OnProgress(int index, float percent)
        {
           
        }

        public void OnCancelled(int index)
        {
            tcs.TrySetCanceled();
        }

        public void OnSuccess(int index, long size, string path)
        {
            tcs.TrySetResult(path);
        }

        public void OnFailure(int index, string failureMessage)
        {
            tcs.TrySetException(new EncodingException(failureMessage));
        }
    }
}
