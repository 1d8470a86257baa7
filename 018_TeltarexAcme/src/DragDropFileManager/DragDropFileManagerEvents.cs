namespace Teltarex.Acme.DragDropFileManager
{
    using EnvDTE;

    public partial class DragDropFileManager
    {
        /// <summary>Listens to documents being opened; the event objects are kept so that they stay connected.</summary>
        private void SubrcribeEvents(DTE dte)
        {
            if (dte == null)
                return;
            var documentEvents = dte.Events.DocumentEvents;
            documentEvents.DocumentOpened += this.DocumentOpened;
            _events.Add(documentEvents);
        }
    }
}
