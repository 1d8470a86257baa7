/*
 * URL templates whose {0} is the backend base URL; later placeholders take request identifiers.
 */
namespace Teltarex.Acme.Server
{
    public class AcmeServerEndPoints
    {
        public const string BackendInfo = "{0}/api/v1/version/";
        public const string ProjectGroups = "{0}/api/v1/projectgroups/";
        /// <summary>
        /// {1} is the example identifier and {2} is the project identifier.
        /// </summary>
        public const string ProjectContent = "{0}/api/v1/projectgroups/{1}/projects/{2}";
        public const string GenerateProject = "{0}/api/v1/generate/?format=atzip&compilers=['teltarex_studio']&file_name_base=TeltarexStartProject";
        public const string Devices = "{0}/api/v1/devices/";
        public const string Boards = "{0}/api/v1/boards/";
        public const string Application = "{0}/#example/{1}";
    }
}
