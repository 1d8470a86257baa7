// Stand-in for the IDE (Teltarex Studio host): the usage metric service that uploads entries to a bucket.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Teltarex.Studio.Services
{
    public interface IMetricService
    {
        Task LogAsync(string bucketName, IDictionary<string, string> entries);
    }
}
