// Stand-in for the IDE (Teltarex Studio host): a wizard page's header, message and button states and texts.
namespace Teltarex.Studio.UI.Wizard
{
    public class WizardPageCustomizer
    {
        public WizardPageCustomizer(string header, string message, bool isPreviousEnabled, bool isNextEnabled,
                                    bool isFinishEnabled, bool isCancelEnabled, string previousText, string nextText,
                                    string finishText, string cancelText)
        {
            Header = header;
            Message = message;
            IsPreviousEnabled = isPreviousEnabled;
            IsNextEnabled = isNextEnabled;
            IsFinishEnabled = isFinishEnabled;
            IsCancelEnabled = isCancelEnabled;
            PreviousText = previousText;
            NextText = nextText;
            FinishText = finishText;
            CancelText = cancelText;
        }

        public string Header { get; }
        public string Message { get; }
        public bool IsPreviousEnabled { get; }
        public bool IsNextEnabled { get; }
        public bool IsFinishEnabled { get; }
        public bool IsCancelEnabled { get; }
        public string PreviousText { get; }
        public string NextText { get; }
        public string FinishText { get; }
        public string CancelText { get; }
    }
}
