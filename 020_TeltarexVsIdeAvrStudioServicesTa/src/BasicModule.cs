/*
 * Stores a memory module's file path, memory type, erase-rule flag and address offset in one
 * property dictionary that the getters and setters read and write directly. Setting a property to
 * its default removes its key, so ToPropertyDict, which returns that same dictionary, holds only
 * non-default entries. The dictionary constructor keeps only the four known keys and turns string
 * values for the erase rule and offset into numbers.
 */
using Teltarex.VsIde.AvrStudio.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Teltarex.VsIde.AvrStudio.Services.TargetService {
	public class BasicModule : IModule {
		private const string pathPropName = "File";
		private const string memoryTypePropName = "MemoryType";
		private const string debugOnlyPropName = "EraseRule";
		private const string addressSpaceOffset = "AddressSpaceOffset";

		public Dictionary<string, object> ToPropertyDict() { return properties; }

		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		private readonly List<string> propNames = new List<string> { pathPropName, memoryTypePropName, debugOnlyPropName, addressSpaceOffset };
		public BasicModule(string path, string memoryType) {
			Path = path;
			MemoryType = memoryType;
		}
		public BasicModule(Dictionary<string, object> props) {
			// Unknown keys are dropped and a null input gives an empty dictionary; building a new
			// dictionary means later setters do not write into the caller's one.
			properties = props?.Where(pair => propNames.Contains(pair.Key))
				.ToDictionary(pair => pair.Key, pair => pair.Value) ?? new Dictionary<string, object>();

			// Parsing here lets the getters cast directly; for example {"EraseRule":"2"} becomes
			// int 2, so OnlyDebugSymbols reads true.
			ParseIfString(properties, debugOnlyPropName, s => int.Parse(s));
			ParseIfString(properties, addressSpaceOffset, s => ulong.Parse(s));
		}

		public virtual string Path {
			get => (string)properties.GetValueOrDefault(pathPropName, string.Empty);
			set => PropertyUpdater(properties, pathPropName, value, string.Empty);
		}
		public virtual string MemoryType {
			get => (string)properties.GetValueOrDefault(memoryTypePropName, string.Empty);
			set => PropertyUpdater(properties, memoryTypePropName, value, string.Empty);
		}
		public virtual bool OnlyDebugSymbols {
			// A stored 2 means true; a missing key yields 0, so false.
			get => (int)properties.GetValueOrDefault(debugOnlyPropName, 0) == 2;
			set => PropertyUpdater(properties, debugOnlyPropName, value ? 2 : 0, 0);
		}
		public virtual ulong WriteOffset {
			get => (ulong)properties.GetValueOrDefault(addressSpaceOffset, (ulong)0);
			set => PropertyUpdater(properties, addressSpaceOffset, value, 0ul);
		}

		public static void ParseIfString(Dictionary<string, object> props, string key, Func<string, object> parser) {
			if (props?.GetValueOrDefault(key, null) is string)
				props[key] = parser((string)props[key]);
		}
		/// <summary>
		/// Writing the disabled value, such as false, zero or an empty string, deletes the key
		/// instead of storing it.
		/// </summary>
		private static void PropertyUpdater<T1>(Dictionary<string, object> props, string key, T1 value, T1 disabledValue) {
			if (!value.Equals(disabledValue))
				props[key] = value;
			else if (props.ContainsKey(key))
				props.Remove(key);
		}
	}
}
