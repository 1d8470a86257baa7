/*
 * Base for executors that write a file and register it as a project item. It shares the
 * file-writing helpers and the build-action setter.
 */
using System.IO;
using EnvDTE;
using Fdk.DataProvider.DataModel;
using Microsoft.VisualStudio.Project;

namespace Fdk.ActionBase.ActionExecutors
{
    public abstract class FdkProjectActionExecutor : IFdkProjectActionExecutor
    {
        public abstract void Execute(IFdkProject fdkProjectModel);

        protected void CopyFile(Stream inputStream, string dst)
        {
            using (var outputStream = new FileStream(dst, FileMode.Create))
            {
                inputStream.CopyTo(outputStream);
            }
        }

        /// <summary>
        /// src is the text to write, not a source path; it is saved followed by a line terminator.
        /// </summary>
        protected void CopyFile(string src, string dst)
        {
            using (var file = new StreamWriter(dst))
            {
                file.WriteLine(src);
            }
        }

        protected static void SetBuildAction(ProjectItem projectItem, BuildAction buildAction)
        {
            if (projectItem != null)
            {
                // Properties is indexed from 1. The loop stops at the first BuildAction property
                // and does nothing if none exists.
                for (int i = 1; i <= projectItem.Properties.Count; i++)
                {
                    var property = projectItem.Properties.Item(i);
                    if (property.Name != "BuildAction")
                    {
                        continue;
                    }

                    property.Value = buildAction;
                    break;
                }
            }
        }
    }
}
