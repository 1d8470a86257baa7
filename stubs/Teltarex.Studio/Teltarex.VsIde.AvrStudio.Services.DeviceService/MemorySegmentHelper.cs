// Stand-in for the IDE (Teltarex Studio host): the device service's merging of memory segments.
namespace Teltarex.VsIde.AvrStudio.Services.DeviceService
{
    using System.Collections.Generic;
    using System.Linq;
    using Teltarex.Studio.Services.Device;

    public static class MemorySegmentHelper
    {
        /// <summary>
        /// Merges the segments (of the given type, or all when it is null) that overlap or touch into one
        /// segment each, ordered by start address.
        /// </summary>
        public static IList<IMemorySegment> MergeOverlappingAndNeighbouringSegments(IEnumerable<IMemorySegment> segments, string memorySegmentType)
        {
            var merged = new List<IMemorySegment>();
            MemorySegment current = null;
            foreach (var segment in segments.Where(s => memorySegmentType == null || s.Type == memorySegmentType).OrderBy(s => s.Start))
            {
                if (current != null && segment.Start <= current.Start + current.Size)
                {
                    current.Size = System.Math.Max(current.Size, segment.Start + segment.Size - current.Start);
                    continue;
                }

                current = new MemorySegment { Type = segment.Type, Name = segment.Name, Start = segment.Start, Size = segment.Size, IsExternal = segment.IsExternal };
                merged.Add(current);
            }

            return merged;
        }
    }
}
