/*
 * Passes ASF wizard notifications from publishers to subscribers through one shared listener. Each
 * raising method builds an ASfWizardEventArgs tagged with a context value and, for project-related
 * actions, the affected AsfProject. It then raises AsfWizardEventOccurred, but only when at least
 * one handler is attached. The instance is created on first access to Instance and reused
 * afterwards, so publishers and subscribers reach each other only if both go through that
 * property.
 */
using System;

namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities
{
    public class ASfWizardEventArgs : EventArgs
    {
        /// <summary>
        /// Tells subscribers which kind of wizard action raised the event, and so whether Project
        /// carries a value.
        /// </summary>
        public AsfWizardEventContext AsfWizardEventContext { get; set; }
        /// <summary>
        /// Left null by OnCustomDistributionOptionChanged and set by every other raising method.
        /// </summary>
        public AsfProject Project { get; set; }
        /// <summary>
        /// None of the raising methods here set this flag, so subscribers always receive false from
        /// them.
        /// </summary>
        public bool CustomOptionChanged { get; set; }
    }

    public class AsfWizardEventListener
    {
        public event EventHandler<ASfWizardEventArgs> AsfWizardEventOccurred;

        public static AsfWizardEventListener Instance
        {
            // Built lazily on the first read, then the same object is returned, so handlers
            // attached to it stay attached for later raises.
            get { return _asfWizardEventListener ?? (_asfWizardEventListener = new AsfWizardEventListener()); }
        }

        private static AsfWizardEventListener _asfWizardEventListener;

        /// <summary>
        /// Raises the event with Project left null, so handlers for this context must not
        /// dereference it.
        /// </summary>
        public void OnCustomDistributionOptionChanged()
        {
            if (AsfWizardEventOccurred != null)
            {
                AsfWizardEventOccurred(this, new ASfWizardEventArgs
                    {
                        AsfWizardEventContext = AsfWizardEventContext.CustomOptionModifiedEvent
                    }
                    );
            }
        }

        public void OnExampleProjectCreated(AsfProject asfProject)
        {
            if (AsfWizardEventOccurred != null)
            {
                AsfWizardEventOccurred(this, new ASfWizardEventArgs
                    {
                        AsfWizardEventContext = AsfWizardEventContext.ExampleProjectEvent,
                        Project = asfProject
                    }
                    );
            }
        }

        public void OnModuleAddedOrRemoved(AsfProject asfProject)
        {
            if (AsfWizardEventOccurred != null)
            {
                AsfWizardEventOccurred(this, new ASfWizardEventArgs
                    {
                        AsfWizardEventContext = AsfWizardEventContext.ModuleAddedOrRemovedEvent,
                        Project = asfProject
                    }
                    );
            }
        }

        /// <summary>
        /// Same payload as OnModuleAddedOrRemoved but with a distinct context value, so handlers
        /// can treat the two sources differently.
        /// </summary>
        public void OnModuleAddedOrRemovedViaService(AsfProject asfProject)
        {
            if (AsfWizardEventOccurred != null)
            {
                AsfWizardEventOccurred(this, new ASfWizardEventArgs
                    {
                        AsfWizardEventContext = AsfWizardEventContext.ModuleAddedOrRemovedViaService,
                        Project = asfProject
                    }
                    );
            }
        }

        public void OnBoardModulesAdded(AsfProject asfProject)
        {
            if (AsfWizardEventOccurred != null)
            {
                AsfWizardEventOccurred(this, new ASfWizardEventArgs
                    {
                        AsfWizardEventContext = AsfWizardEventContext.BoardModulesAddedEvent,
                        Project = asfProject
                    }
                    );
            }
        }
    }
}
