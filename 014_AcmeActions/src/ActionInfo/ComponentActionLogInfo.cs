/*
 * Holds the status and explaining text for how an action ended, in public fields.
 */
namespace Acme.Actions.ActionInfo
{
    public class ComponentActionLogInfo
    {
        public LogStatus Status;

        public string StatusDescription;
    }
}
