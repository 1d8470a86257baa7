/*
 * Base for the action infos: subclasses supply a description, an executor bound to themselves and
 * an action type, while Log carries the outcome.
 */
using Acme.Actions.ActionExecutor;

namespace Acme.Actions.ActionInfo
{
    public abstract class ComponentActionInfo : IComponentActionInfo
    {
        public ComponentActionLogInfo Log { get; set; }

        public abstract string ActionDescription { get; }

        public abstract IComponentActionExecutor ActionExecutor { get; }

        public abstract ActionType ActionType { get; }
    }
}
