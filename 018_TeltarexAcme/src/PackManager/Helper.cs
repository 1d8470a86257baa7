/*
 * Converts a project's startup component attributes into a query for the host's pack service. Each
 * attribute key is translated from this namespace's own QueryConditionType into the host enum with
 * the same role. The new project start components are listed as class and group pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teltarex.Studio.Services.Pack;
using HostCondition = Teltarex.Studio.Services.Pack.QueryConditionType;

namespace Acme.PackManager
{
    public static class Helper
    {
        /// <summary>(Cclass, Cgroup) of the device components every new project starts with.</summary>
        public static IEnumerable<Tuple<string, string>> DefaultComponents { get; } = new[]
        {
            Tuple.Create("Device", "Startup"),
            Tuple.Create("CMSIS", "CORE")
        };

        /// <summary>
        /// Inside Acme.PackManager, the unqualified QueryConditionType is the local enum and
        /// HostCondition is the host's. All four local members are mapped, so the lookup in
        /// GetComponentQuery only fails for a value cast from outside the enum.
        /// </summary>
        private static readonly Dictionary<QueryConditionType, HostCondition> HostConditions = new Dictionary<QueryConditionType, HostCondition>
        {
            { QueryConditionType.Class, HostCondition.CLASS },
            { QueryConditionType.Group, HostCondition.GROUP },
            { QueryConditionType.Version, HostCondition.VERSION },
            { QueryConditionType.TargetDeviceName, HostCondition.DEVICE }
        };

        /// <summary>A pack service query with one condition for each attribute.</summary>
        public static ComponentQuery GetComponentQuery(Dictionary<QueryConditionType, string> attributes)
        {
            // Each dictionary entry becomes one condition, in the dictionary's enumeration order.
            // For example, {Class: "Device", Group: "Startup"} gives the conditions CLASS=Device
            // and GROUP=Startup. An empty dictionary gives a query with no conditions.
            return new ComponentQuery
            {
                Conditions = attributes.Select(x => new QueryCondition { ConditionType = HostConditions[x.Key], Value = x.Value }).ToList()
            };
        }
    }
}
