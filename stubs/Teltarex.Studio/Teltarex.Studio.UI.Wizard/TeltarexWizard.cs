// Stand-in for the IDE (Teltarex Studio host): a wizard that the host shows page by page.
using System.Collections.Generic;

namespace Teltarex.Studio.UI.Wizard
{
    public abstract class TeltarexWizard
    {
        public abstract string Title { get; }

        public abstract IEnumerable<TeltarexWizardPage> Pages { get; }

        /// <summary>Called by the host when Finish is pressed; the window closes afterwards.</summary>
        public abstract void OnWizardFinished();

        /// <summary>Called by the host when Cancel is pressed; false keeps the wizard open.</summary>
        public abstract bool TryCancelWizard();
    }
}
