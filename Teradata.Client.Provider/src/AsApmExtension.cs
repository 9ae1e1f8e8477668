/*
 * Adapts a Task to the Begin/End asynchronous pattern: AsApm returns a wrapper task that carries
 * the caller's state and invokes the callback once settled, and EndApm waits on that wrapper.
 */
using System;
using System.Threading.Tasks;

namespace Teradata.Client.Provider
{
    internal  static class AsApmExtension
    {
        public static IAsyncResult AsApm(this Task task, AsyncCallback callback, object state)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            // The state is stored in the wrapper so that its AsyncState returns what the caller
            // passed.
            var tcs = new TaskCompletionSource<object>(state);
            task.ContinueWith(t =>
            {
                if (t.IsFaulted)
                    tcs.TrySetException(t.Exception.InnerExceptions);
                else if (t.IsCanceled)
                    tcs.TrySetCanceled();
                else
                    tcs.TrySetResult(null);

                // The callback runs only after the outcome is set, so calling EndApm inside it
                // does not block.
                callback?.Invoke(tcs.Task);
            }, TaskScheduler.Default);

            return tcs.Task;
        }

        /// <summary>
        /// Completes an operation AsApm handed out and rethrows its error, unwrapped and with its
        /// original stack trace.
        /// </summary>
        public static void EndApm(this IAsyncResult asyncResult)
        {
            // Any IAsyncResult that is not a Task makes this cast throw InvalidCastException.
            Task task = (Task)asyncResult;
            try
            {
                task.GetAwaiter().GetResult();
            }
            catch (AggregateException ae) when (ae.InnerExceptions.Count == 1)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ae.InnerException).Throw();
            }
        }
    }
}
