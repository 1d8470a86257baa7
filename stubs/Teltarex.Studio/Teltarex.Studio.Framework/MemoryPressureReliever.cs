// Stand-in for the IDE (Teltarex Studio host): a scope around a memory-heavy step; its end frees what the step left.
using System;

namespace Teltarex.Studio.Framework
{
    public sealed class MemoryPressureReliever : IDisposable
    {
        public void Dispose()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
