/*
 * Holds the numeric command ID of the board wizard command.
 */
namespace Teltarex.Asf_Board
{
    static class PkgCmdIDList
    {
        public const uint cmdidBoardWizard = 0x100;
    };
}
