/*
 * Identifies a module by a pair of strings, a module id and a content id, with value equality over
 * both parts. The == and != operators go through object.Equals, which reaches the typed Equals
 * only when both sides are non-null. Ordering through < and > uses CompareTo, which compares the
 * "ContentId.ModuleId" text of each side.
 */
using System;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule
{
	public class ModuleIdentifier
	{
		public static ModuleIdentifier Get(string moduleid, string contentId)
		{
			return new ModuleIdentifier(moduleid, contentId);
		}
		public ModuleIdentifier(string moduleId, string contentId)
		{
			ModuleId = moduleId;
			ContentId = contentId;
		}
		public string ModuleId { get; private set; }
		public string ContentId { get; private set; }

		public override bool Equals(object obj)
		{
			// Same reference is equal without comparing fields.
			if ((object)this == obj)
				return true;

			ModuleIdentifier p = obj as ModuleIdentifier;
			// The overloaded == calls object.Equals, which returns false for a null operand
			// without calling back into Equals, so this check does not recurse.
			if (p == (ModuleIdentifier)null)
				return false;

			return Equals(p);
		}

		public override int GetHashCode()
		{
			// XOR merges both hashes, so ("a","b") and ("b","a") hash alike while still comparing
			// unequal.
			return (ModuleId != null ? ModuleId.GetHashCode() : base.GetHashCode() ) ^ (ContentId != null ? ContentId.GetHashCode() : base.GetHashCode());
		}

		public bool Equals(ModuleIdentifier other)
		{
			return this.ModuleId == other.ModuleId && this.ContentId == other.ContentId;
		}

		public static bool operator ==(ModuleIdentifier left, ModuleIdentifier right)
		{
			return object.Equals(left, right);
		}

		public static bool operator !=(ModuleIdentifier left, ModuleIdentifier right)
		{
			return !(left == right);
		}

		public static bool operator <(ModuleIdentifier left, ModuleIdentifier right)
		{
			// Both operands must be non-null; a null on either side throws instead of sorting
			// first.
			if (left != (ModuleIdentifier)null && right != (ModuleIdentifier)null)
				return left.CompareTo(right) < 0;
			else throw new ArgumentException("Cannot compare null reference.");
		}

		public static bool operator >(ModuleIdentifier left, ModuleIdentifier right)
		{
			if (left != (ModuleIdentifier)null && right != (ModuleIdentifier)null)
				return left.CompareTo(right) > 0;
			else throw new ArgumentException("Cannot compare null reference.");
		}

		public int CompareTo(ModuleIdentifier other)
		{
			if (other == (ModuleIdentifier)null)
				throw new ArgumentException("Cannot compare ModuleIdentifier object to a null reference.");

			// With ContentId "c" and ModuleId "m" the text is "c.m", so the content id decides
			// order before the module id.
			return this.ToString().CompareTo(other.ToString());
		}

		public override string ToString()
		{
			return this.ContentId + "." + this.ModuleId;
		}
	}
}
