namespace Teltarex.VsIde.AvrStudio.AsfWizardElements
{
    public class AsfWizardState : IAsfWizardState
    {
        /// <summary>
        /// This is static, so it is shared by every wizard in the process and stays true until a
        /// wizard has loaded its pages.
        /// </summary>
        private static bool _isFirstTimeLaunch = true;

        public string ExtensionId { get; set; }

        public static bool IsFirstTimeLaunch
        {
            get { return _isFirstTimeLaunch; }
            set { _isFirstTimeLaunch = value; }
        }
    }
}
