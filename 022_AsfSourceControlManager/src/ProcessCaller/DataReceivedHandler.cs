/*
 * Signature for handlers receiving a sender and DataReceivedEventArgs.
 */
namespace Asf.SourceControlManager.ProcessCaller
{
    public delegate void DataReceivedHandler(object sender, DataReceivedEventArgs e);
}
