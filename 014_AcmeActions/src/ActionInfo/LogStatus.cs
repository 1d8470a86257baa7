/*
 * Declares a log status enum with a single member.
 */
namespace Acme.Actions.ActionInfo
{
    public enum LogStatus
    {
        /// <summary>
        /// Being zero makes INFO the default value of any unset LogStatus.
        /// </summary>
        INFO = 0
    }
}
