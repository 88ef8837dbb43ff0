/*
 * Starts external programs through the shell, optionally elevated, and runs a delegate repeatedly
 * on a new background thread. Both Thread overloads repeat the method the given number of times
 * with a pause between runs, apply the ErrorHandlers policy to exceptions, then call the callback
 * once, on a form's UI thread if one is given, and return the started thread.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RENVEVIK
{
    public static class Run
    {
        public static Process Process(string path, string[] args, bool asAdmin)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(path);
            // Each argument is appended after a space as given, so any quoting must already be in
            // the strings.
            foreach (var arg in args)
                startInfo.Arguments += " " + arg;
            // Shell execution is required for the runas verb to take effect.
            startInfo.UseShellExecute = true;
            if (asAdmin)
                startInfo.Verb = "runas";
            try
            {
                return System.Diagnostics.Process.Start(startInfo);
            }
            catch (Win32Exception e)
            {
                // Native error 1223 becomes a TaskCanceledException; any other Win32 error is
                // rethrown.
                if (e.NativeErrorCode == 1223)
                    throw new TaskCanceledException("User declined elevation.");
                throw e;
            }
        }

        public static Thread Thread(MethodDelegate param_method, object param_argument = null, ThreadPriority param_priority = ThreadPriority.Normal, CallBackDelegate param_callback = null, ErrorHandlers param_errorHandler = ErrorHandlers.Continue_Callback, Form param_callbackInvokeContext = null, int param_executeCount = 1, int param_sleep_ms = 1)
        {
            Thread thread = new Thread(() =>
            {
                bool doCallback = true;
                // result keeps the last successful return value; a run that throws leaves the
                // previous one, so the callback may get an earlier run's value, or null if none
                // succeeded.
                object result = null;
                bool errored = false;
                int execution = 0;
                do
                {
                    try
                    {
                        result = param_method.Invoke(param_argument);
                    }
                    catch (Exception e)
                    {
                        // Continue_Callback has no case, so its exception is dropped and the loop
                        // goes on; Continue_NoCallback also keeps looping but cancels the callback
                        // for the whole call.
                        switch (param_errorHandler)
                        {
                            case ErrorHandlers.Continue_NoCallback:
                                doCallback = false;
                                break;
                            case ErrorHandlers.Break_Callback:
                                errored = true;
                                break;
                            case ErrorHandlers.Break_NoCallback:
                                errored = true;
                                doCallback = false;
                                break;
                            case ErrorHandlers.Throw:
                                // Rethrows on the worker thread, where the caller of Thread cannot
                                // catch it, and no callback runs.
                                throw e;
                        }
                    }
                    execution++;
                    // The pause is skipped after the last run. The loop stops on equality, so an
                    // executeCount of zero or less never matches and runs repeat until a Break
                    // handler stops them.
                    if (execution != param_executeCount && param_sleep_ms > 0)
                        System.Threading.Thread.Sleep(param_sleep_ms);
                } while (!errored && execution != param_executeCount);

                if (doCallback && param_callback != null)
                {
                    // Form.Invoke runs the callback on the form's UI thread and blocks this worker
                    // until it returns.
                    if (param_callbackInvokeContext != null)
                        param_callbackInvokeContext.Invoke(new MethodInvoker(() => param_callback.Invoke(result)));
                    else
                        param_callback.Invoke(result);
                }
            })
            { IsBackground = true, Priority = param_priority };
            // The thread was made a background thread, so it does not keep the process alive after
            // the foreground threads end.
            thread.Start();
            return thread;
        }

        public static Thread Thread(NullMethodDelegate param_method, ThreadPriority param_priority = ThreadPriority.Normal, NullCallBackDelegate param_callback = null, ErrorHandlers param_errorHandler = ErrorHandlers.Continue_Callback, Form param_callbackInvokeContext = null, int param_executeCount = 1, int param_sleep_ms = 1)
        {
            // Same loop and error policy as the overload above, for a method with no argument or
            // result.
            Thread thread = new Thread(() =>
            {
                bool doCallback = true;
                bool errored = false;
                int execution = 0;
                do
                {
                    try
                    {
                        param_method.Invoke();
                    }
                    catch (Exception e)
                    {
                        switch (param_errorHandler)
                        {
                            case ErrorHandlers.Continue_NoCallback:
                                doCallback = false;
                                break;
                            case ErrorHandlers.Break_Callback:
                                errored = true;
                                break;
                            case ErrorHandlers.Break_NoCallback:
                                errored = true;
                                doCallback = false;
                                break;
                            case ErrorHandlers.Throw:
                                throw e;
                        }
                    }
                    execution++;
                    if (execution != param_executeCount && param_sleep_ms > 0)
                        System.Threading.Thread.Sleep(param_sleep_ms);
                } while (!errored && execution != param_executeCount);

                if (doCallback && param_callback != null)
                {
                    if (param_callbackInvokeContext != null)
                        param_callbackInvokeContext.Invoke(new MethodInvoker(() => param_callback.Invoke()));
                    else
                        param_callback.Invoke();
                }
            })
            { IsBackground = true, Priority = param_priority };
            thread.Start();
            return thread;
        }
    }
}
