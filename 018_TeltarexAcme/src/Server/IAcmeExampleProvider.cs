/*
 * Extends the example provider with backend information and lists of available devices and boards.
 */
using System.Collections.Generic;

namespace Teltarex.Acme.Server
{
    /// <summary>
    /// Class that provide examples
    /// </summary>
    public interface  IAcmeExampleProvider : IExampleProvider
    {
        BackendInfo GetBackendInfo();
        List<Device> GetAvailableDevices();
        List<Board> GetAvailableBoards();
    }
}
