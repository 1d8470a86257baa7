/*
 * Runs the presenter's filtered actions against the project in list order. An optional progress
 * bar moves from its current value toward 100 as each action succeeds.
 */
using Acme.Actions.ActionInfo;
using Acme.Utils;
using Acme.Utils.StatusLogger;
using Teltarex.Acme.Utils.ProgressControl;
using System;
using System.Collections.Generic;

namespace Teltarex.Acme
{
	public class TeltarexStartActionExecutor
	{
		public TeltarexStartActionExecutor(IAcmeProject project, AcmePresenter presenter, ProgressControlManager progressControlManager = null)
		{
			_project = project;
			_presenter = presenter;
			_progressControlManager = progressControlManager;
		}
		public void Execute()
		{
			List<IComponentActionInfo> actionInfos = _presenter.GetFilteredComponentActionInfos();
			// Example: progress at 40 with 6 actions gives a step of 10, ending at 100. The
			// filtered list always has at least two entries, so the count is never zero.
			ComputeProgressValues(actionInfos.Count, out double step, out double currentvalue);
			foreach (IComponentActionInfo componentActionInfo in actionInfos)
			{
				try
				{
					componentActionInfo.ActionExecutor.Execute(_project.Project);
					currentvalue += step;
					if (_progressControlManager != null)
						_progressControlManager.SetProgress(currentvalue);
				}
				catch (Exception ex)
				{
					// A failed action is logged and passed over without advancing progress, so
					// later actions still run but the bar stops short of 100.
					Logger.LogMessage(MessageCategory.Error, ex.Message);
				}
			}
		}
		private void ComputeProgressValues(int actionCount, out double step, out double currentValue)
		{
			step = 0;
			currentValue = 0;
			if (_progressControlManager != null)
			{
				currentValue = _progressControlManager.CurrentProgressValue;
				step = (100 - _progressControlManager.CurrentProgressValue) / (double)actionCount;
			}
		}

		private readonly IAcmeProject _project;
		private readonly ProgressControlManager _progressControlManager;
		private readonly AcmePresenter _presenter;
	}
}
