/*
 * Enumerates action kinds; None is last, with underlying value three.
 */
namespace Acme.Actions.ActionInfo
{
    public enum ActionType
    {
        Add,
        Remove,
        Backup,
        None
    }
}
