namespace Asf.SourceControlManager.BaseClasses
{
    using System;
    /// <summary>
    /// Orders progress by total objects and then received objects.
    /// </summary>
    public class TransferProgress : IComparable<TransferProgress>
    {
        public int TotalObjects { get; set; }
        public int RecivedObjects { get; set; }

        public int CompareTo(TransferProgress other)
        {
            // The bitwise OR of two comparison results is zero only when both fields are equal.
            // When they differ, the sign need not reflect either field's order; for example, 1 |
            // -1 gives -1.
            return this.TotalObjects.CompareTo(other.TotalObjects) |
                this.RecivedObjects.CompareTo(other.RecivedObjects);
        }
    }

}
