using System.Collections.Generic;
using System.Linq;
using Acme.DataModel.Model.Filter;
using Acme.Utils.AcmeDebugStatus;

namespace Acme.DataModel.Model
{
    /// <summary>
    /// Holds the require, accept and deny filter lists of one pack condition. The constructor
    /// creates all three empty, never null.
    /// </summary>
    public class AcmeCondition
    {
        private readonly string _conditionId;
        public AcmeCondition(string conditionId)
        {
            this._conditionId = conditionId;
            this.RequireFilters = new List<IFilter>();
            this.AcceptFilters = new List<IFilter>();
            this.DenyFilters = new List<IFilter>();
        }

        /// <summary>
        /// Gets the unique identifier for the condition of a CMSIS file.
        /// </summary>
        public string ConditionId
        {
            get { return _conditionId; }
        }

        /// <summary>
        /// Gets or sets the description provided for this condition.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the list of require filters for this condition.
        /// Each of these filters should evaluate to true for the expression to be evaluated to true.
        /// </summary>
        public IList<IFilter> RequireFilters { get; set; }

        /// <summary>
        /// Gets or sets the list of accept filters for this condition.
        /// At-least one of these filters should evaluate to true for the expression to be true.
        /// </summary>
        public IList<IFilter> AcceptFilters { get; set; }

        /// <summary>
        /// Gets or sets the list of deny filters for this condition.
        /// If any of these filters evaluates to true, this expression evaluates to false.
        /// </summary>
        public IList<IFilter> DenyFilters { get; set; }

        /// <summary>
        /// Evaluates the entire condition by resolving their respective filters.
        /// </summary>
        /// <returns></returns>
        public bool ResolveCondition()
        {
            bool isResolved = Resolve();
            Log(isResolved);
            return isResolved;
        }

        /// <summary>
        /// Order matters: evaluation stops at the first failing require filter or the first
        /// matching deny filter, so later filters are neither evaluated nor logged. Example: all
        /// requires true, no deny match, accepts [false, true] gives true; accepts [false] gives
        /// false; no accepts gives true.
        /// </summary>
        private bool Resolve()
        {
            // Stays true when AcceptFilters is empty, so such a condition depends only on require
            // and deny.
            bool isResolved = true;

            // check for require filters
            if (this.RequireFilters.Any(requireFilter => !requireFilter.Resolve()))
            {
                return false;
            }

            // check the deny filters
            if (this.DenyFilters.Any(denyFilter => denyFilter.Resolve()))
            {
                return false;
            }

            // check the accept filters
            foreach (var acceptFilter in this.AcceptFilters)
            {
                // Once any accept filter exists, the result is false unless one of them matches.
                isResolved = false;
                if (acceptFilter.Resolve())
                {
                    return true;
                }             
            }
            return isResolved;
        }

        private void Log(bool resolved)
        {
            string status = string.Format("Resolving condition \"{0}\"", this.ConditionId);

            if (resolved)
            {
                AcmeStatusInfoLogger.Success(status);
            }
            else
            {
                AcmeStatusInfoLogger.Error(status);
            }
        }
    }
}
