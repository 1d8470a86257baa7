/*
 * Plain data classes that Newtonsoft.Json fills from the configurator REST replies, with property
 * names matching the JSON keys. Each list endpoint wraps its items in a "result" array, which
 * ProjectGroups, Devices and Boards hold. AcmeExampleProvider reads these wrappers and returns
 * their lists, flattening each Example's projects into separate entries.
 */
using System.Collections.Generic;

namespace Teltarex.Acme.Server
{
    /// <summary>
    /// Filled from the version endpoint; every field is kept as a string.
    /// </summary>
    public class BackendInfo
    {
        public string commit { get; set; }
        public string api { get; set; }
        public string build_number { get; set; }
        public string format_version { get; set; }
    }

    public class Project
    {
        public string identifier { get; set; }
        public string board { get; set; }
    }
    /// <summary>
    /// One example from the project-groups reply; an example may list several projects, each
    /// optionally tied to a board.
    /// </summary>
    public class Example
    {
        public string identifier { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public List<string> categories { get; set; }
        public List<Project> projects { get; set; }
    }

    public class ProjectGroups
    {
        public List<Example> result { get; set; }
    }

    public class Device
    {
        public int ram { get; set; }
        public string name { get; set; }
        public string family { get; set; }
        public string package { get; set; }
        public int flash { get; set; }
        /// <summary>
        /// Typed as object, so Json.NET keeps whatever JSON it receives here as raw JSON tokens
        /// rather than a typed model.
        /// </summary>
        public object peripherals { get; set; }
        public string architecture { get; set; }
        public string order_code { get; set; }
        public List<string> device_groups { get; set; }
        public string identifier { get; set; }
        public int pin_count { get; set; }
    }

    public class Devices
    {
        public List<Device> result { get; set; }
    }

    public class Pin
    {
        public string label { get; set; }
        public string pad { get; set; }
    }

    public class PinHeader
    {
        public string label { get; set; }
        public List<Pin> pins { get; set; }
    }

    public class Board
    {
        public string identifier { get; set; }
        public string name { get; set; }
        public string url { get; set; }
        public string device { get; set; }
        public string description { get; set; }
        public string image { get; set; }
        public List<PinHeader> pin_headers { get; set; }
    }

    public class Boards
    {
        public List<Board> result { get; set; }
    }
}
