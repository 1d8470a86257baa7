using System.Collections.Generic;

namespace Toolchain.XC8ToolchainProvider.XC8Common.XC8Statistics
{
    /// <summary>
    /// Statistic names mapped to string values; duplicate keys throw in Add, so callers check
    /// ContainsKey first.
    /// </summary>
    public class XCStatisticEntries : Dictionary<string, string>
    {
        #region Public instance constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="XCStatisticEntries"/> class.
        /// </summary>
        public XCStatisticEntries() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="XCStatisticEntries"/> class.
        /// </summary>
        /// <param name="capacity">Inital capacity of the dictionary.</param>
        public XCStatisticEntries(int capacity) : base(capacity) { }

        #endregion
    }

}
