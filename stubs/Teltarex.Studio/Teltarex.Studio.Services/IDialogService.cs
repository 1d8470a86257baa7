// Stand-in for the IDE (Teltarex Studio host): the IDE's message-box service.
namespace Teltarex.Studio.Services
{
    public interface IDialogService
    {
        /// <summary>Shows a message box; returns the button pressed, or null when it was dismissed.</summary>
        DialogButton? ShowDialog(object owner, string text, string title, DialogButtonSet buttons, DialogIcon icon = DialogIcon.Question, DialogButton? defaultButton = null);
    
        /// <summary>The folder the user picks, starting at initialPath; null when cancelled.</summary>
        string ShowEnhancedFolderBrowserDialog(string title, string initialPath);
}
}
