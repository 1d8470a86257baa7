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
            // Total objects decide the order; received objects decide it only when totals are equal.
            int result = this.TotalObjects.CompareTo(other.TotalObjects);
            return result != 0 ? result :
                this.RecivedObjects.CompareTo(other.RecivedObjects);
        }
    }

}
