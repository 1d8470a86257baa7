// Stand-in for the IDE (Teltarex Studio host): the device service's merging of memory segments, counting mirrored memory once.
namespace Teltarex.VsIde.AvrStudio.Services.DeviceService
{
    using System.Collections.Generic;
    using System.Linq;
    using Teltarex.Studio.Services.Device;

    public static class MirroredMemorySegmentHelper
    {
        /// <summary>A segment with the name and size of an earlier one mirrors it and is left out before merging.</summary>
        public static IList<IMemorySegment> MergeOverlappingAndNeighbouringSegments(IEnumerable<IMemorySegment> segments, string memorySegmentType)
        {
            var unique = segments.OrderBy(s => s.Start).GroupBy(s => new { s.Name, s.Size }).Select(g => g.First());
            return MemorySegmentHelper.MergeOverlappingAndNeighbouringSegments(unique, memorySegmentType);
        }
    }
}
