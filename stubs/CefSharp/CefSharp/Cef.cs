// Stand-in for the IDE (Teltarex Studio host): the embedded Chromium browser library (CefSharp): process-wide browser start and stop.
using System;

namespace CefSharp
{
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>The browser engine starts once per process; a second start fails.</summary>
        public static bool Initialize(CefSettings settings)
        {
            if (IsInitialized)
                throw new InvalidOperationException("Cef can only be initialized once per process.");
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }
    }
}
