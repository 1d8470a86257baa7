/*
 * Holds a value snapshot of an EnvDTE project (name, path, device and ASF version text) so two
 * readings of the selected project can be compared by value. The constructor fills the fields only
 * when the project's automation object is an AvrProjectNode; otherwise every field stays an empty
 * string. Equality and the hash both use the same four strings, so equal snapshots hash alike, and
 * the operators route through the same comparison.
 */
using EnvDTE;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View
{
    using Project = EnvDTE.Project;
    /// <summary>
    /// Data of a Project used to determine if the ModuleSelectionView needs to be updated
    /// </summary>
    public class AsfProjectData
    {
        public string ProjectName { get; private set; }
        public string ProjectPath { get; private set; }
        public string Device { get; private set; }
        public string AsfVersion { get; private set; }

        /// <summary>
        /// Every field starts as an empty string, so a null project and a project whose Object is
        /// not an AvrProjectNode give snapshots that compare equal to each other.
        /// </summary>
        public AsfProjectData(EnvDTE.Project project)
        {
            ProjectName = string.Empty;
            ProjectPath = string.Empty;
            Device = string.Empty;
            AsfVersion = string.Empty;

            if (project != null)
            {
                var nativeProject = project.Object as AvrProjectNode; 
                if (nativeProject != null)
                {
                    ProjectName = nativeProject.ProjectName;
                    // The device comes from the project property named "avrdevice", read through
                    // the native project node.
                    Device = nativeProject.GetProjectPropertyDispatch("avrdevice");
                    AsfVersion = project.GetProject().GetAsfVersionText();
                }
            }
        }

        /// <summary>
        /// Each field is compared with the static object.Equals, which tolerates null and uses
        /// string value equality, so two snapshots of the same project taken at different times are
        /// equal.
        /// </summary>
        public bool Equals(AsfProjectData other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Equals(other.ProjectName, ProjectName) && Equals(other.ProjectPath, ProjectPath) &&
                   Equals(other.Device, Device) && Equals(other.AsfVersion, AsfVersion);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // An exact type check, so an instance of a derived type never equals an AsfProjectData
            // even with the same field values.
            if (obj.GetType() != typeof(AsfProjectData))
            {
                return false;
            }
            return Equals((AsfProjectData)obj);
        }

        /// <summary>
        /// Folds the four hashes in field order as (result * 397) ^ next, with null counted as 0;
        /// unchecked lets the multiplication wrap on overflow instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = (ProjectName != null ? ProjectName.GetHashCode() : 0);
                result = (result * 397) ^ (ProjectPath != null ? ProjectPath.GetHashCode() : 0);
                result = (result * 397) ^ (Device != null ? Device.GetHashCode() : 0);
                result = (result * 397) ^ (AsfVersion != null ? AsfVersion.GetHashCode() : 0);
                return result;
            }
        }

        public static bool operator ==(AsfProjectData x, AsfProjectData y)
        {
            // Uses the static object.Equals, so null operands compare without throwing.
            return Equals(x, y);
        }

        /// <summary>
        /// Negates the same static Equals used by ==, so null operands are handled the same way.
        /// </summary>
        public static bool operator !=(AsfProjectData x, AsfProjectData y)
        {
            return !Equals(x, y);
        }
    }
}
