/*
 * Builds action-info objects for an example project's build events and its asf.xml files, and
 * tests whether a file name is a configuration header. Build events are read per project
 * configuration from the project generator. A command is left unset when the generator returns
 * null or empty, while a separate helper sets both commands to empty strings. For asf.xml,
 * IsActionAdd decides the action: adding imports each file found on disk, and removing deletes the
 * copy under the distribution's source directory, using the same path layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Microsoft.VisualStudio.Project;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration
{
  public partial class ExampleProjectActionBuilder
  {
    static AddBuildEventsActionInfo CreateEmptyActionInfoForBuildEvents(string projectConfiguration)
    {
      return new AddBuildEventsActionInfo 
      { 
        ProjectConfiguration = projectConfiguration, 
        PreBuildCommand = string.Empty, 
        PostBuildCommand = string.Empty 
      };
    }

    AddBuildEventsActionInfo CreateActionInfoForBuildEvent(string projectConfiguration)
    {
      var actioninfo = new AddBuildEventsActionInfo { ProjectConfiguration = projectConfiguration };
      var command = this._projectGenerator.GetBuildEvent(projectConfiguration, "PreBuildEvent");
      // Only non-empty commands are assigned, so an absent event keeps the property's default
      // value.
      if (!string.IsNullOrEmpty(command)) 
      {
        actioninfo.PreBuildCommand = command;
      }

      command = this._projectGenerator.GetBuildEvent(projectConfiguration, "PostBuildEvent");
      if (!string.IsNullOrEmpty(command)) 
      {
        actioninfo.PostBuildCommand = command;
      }
      
      return actioninfo;
    }

    /// <summary>
    /// For each distribution directory that holds an asf.xml file, an import
    /// action is created when adding, otherwise a delete action for the copy
    /// in the project's source directory.
    /// </summary>
    IEnumerable<IModuleActionInfo> AddASfXmlActions(IEnumerable<KeyValuePair<string, AsfDistribution>> dirs)
    {
      var modules = new List<IModuleActionInfo>();
      foreach (var kvp in dirs)
      {
        // A directory with no asf.xml on disk yields no action in either mode.
        if (File.Exists(Path.Combine(kvp.Value.BasePath, kvp.Key, "asf.xml")))
        {
          if (this.IsActionAdd)
          {
            var importactioninfo = new ImportActionInfo()
            {
              Distribution = kvp.Value,
              SourcePath = Path.Combine(kvp.Key, "asf.xml"),
              SetBuildAction = false,
              BuildAction = BuildAction.None,
            };
            // With FollowFolderStructure, key "a/b" gives SrcDir/a/b/asf.xml; otherwise the file
            // goes directly to SrcDir/asf.xml.
            importactioninfo.DestinationPath = Path.Combine(kvp.Value.SrcDir,kvp.Value.FollowFolderStructure?importactioninfo.SourcePath:Path.GetFileName(importactioninfo.SourcePath));
            modules.Add(importactioninfo);
          }
          else
          {
            // The path is built the same way as the import destination, so the file an import
            // placed is the one deleted.
            var deleteactioninfo = new DeleteActionInfo { Path = Path.Combine(kvp.Value.SrcDir, kvp.Value.FollowFolderStructure ? Path.Combine(kvp.Key, "asf.xml") : "asf.xml") };
            deleteactioninfo.Distribution = kvp.Value;
            modules.Add(deleteactioninfo);
          }
        }
      }
      return modules;
    }

    bool IsConfigHeader(string file)
    {
      var headers = new List<string> { "conf_board.h", "conf_clock.h" };
      var filename = Path.GetFileName(file);
      if (headers.Contains(filename))
        return true;
      // The pattern is unanchored at the start and case-insensitive, so "my_conf_uart.h" and
      // "CONF_SPI.H" match but "conf_x.hpp" does not.
      return (!string.IsNullOrEmpty(filename)) && Regex.Match(filename, @"conf_[a-zA-Z0-9\-_]*\.h$", RegexOptions.IgnoreCase).Success;
    }
  }
}
