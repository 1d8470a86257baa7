/*
 * Lets code on any thread run work on the thread of a given WPF Dispatcher.
 */
using System;
using System.Windows.Threading;

namespace Teltarex.Acme.Utils
{
    /// <summary>Runs work on the UI dispatcher and waits for its result.</summary>
    public static class ThreadUtils
    {
        public static TResult RunInDispatcher<T1, T2, TResult>(Dispatcher dispatcher, Func<T1, T2, TResult> func, T1 arg1, T2 arg2)
        {
            // On the dispatcher's thread, the function is called directly. Otherwise Invoke blocks
            // until it has run there and returns its result as object, which is cast back.
            return dispatcher.CheckAccess() ? func(arg1, arg2) : (TResult)dispatcher.Invoke(func, arg1, arg2);
        }

        public static void RunInDispatcher<T>(Dispatcher dispatcher, Action<T> action, T arg)
        {
            if (dispatcher.CheckAccess())
                action(arg);
            else
                dispatcher.Invoke(action, arg);
        }
    }
}
