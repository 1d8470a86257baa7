/*
 * Lets one condition refer to another by id. It delegates to the referenced condition, or fails
 * when the condition was not found.
 */
using System.Collections.Generic;
using Acme.Utils.AcmeDebugStatus;

namespace Acme.DataModel.Model.Filter
{
    public class ConditionFilter : IFilter
    {
        private readonly AcmeCondition _condition;
        private readonly string _conditionId;

        public ConditionFilter(AcmeCondition condition, string conditionId)
        {
            _condition = condition;
            // This id is kept only so the error message can name a condition that is null.
            _conditionId = conditionId;
        }

        public static List<string> Terms
        {
            // The only attribute key recognised as a condition reference.
            get { return new List<string>() { "condition" }; }
        }

        public bool Resolve()
        {
            Log();
            if (_condition == null)
            {
                return false;
            }

            return _condition.ResolveCondition();
        }

        private void Log()
        {
            if (_condition == null)
            {
                AcmeStatusInfoLogger.Error($"Condition \"{_conditionId}\" is missing");
            }
        }
    }
}
