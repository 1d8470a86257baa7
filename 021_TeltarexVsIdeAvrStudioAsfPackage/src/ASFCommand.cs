 using System;

 namespace Teltarex.VsIde.AvrStudio.AsfPackage
 {
     /// <summary>
     /// Pairs a command GUID and a numeric ID with optional click and status-update handlers; the
     /// GUID and ID together identify one menu command.
     /// </summary>
     public class ASFCommand
     {
         /// <summary>
         /// Initializes a new instance of the <see cref="ASFCommand"/> class.
         /// </summary>
         public ASFCommand()
         {
         }


         /// <summary>
         /// Initializes a new instance of the <see cref="ASFCommand"/> class.
         /// </summary>
         /// <param name="commandGUID">Command GUID</param>
         /// <param name="commandID">Command ID.</param>
         /// <param name="menuCommandHandler">Action upon menu command click event.</param>
         public ASFCommand(Guid commandGUID, int commandID, EventHandler menuCommandHandler = null, EventHandler beforeQueryStatusHandler = null)
         {
             this.CommandID = commandID;
             this.CommandGUID = commandGUID;
             this.MenuCommandHandler = menuCommandHandler;
             this.BeforeQueryStatusHandler = beforeQueryStatusHandler;
         }

         public int CommandID { get; set; }

         /// <summary>
         /// Group GUID that CommandID is resolved within; the same ID under another GUID is another
         /// command.
         /// </summary>
         public Guid CommandGUID { get; set; }

         public EventHandler MenuCommandHandler { get; set; }

         /// <summary>
         /// May be null, in which case the command's state has no update handler.
         /// </summary>
         public EventHandler BeforeQueryStatusHandler { get; set; }

     }
 }
