using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Toolchain.XC8ToolchainProvider.XC8Common.XC8Statistics {
	/// <summary>
	/// Contract for sending gathered compiler statistics to a storage bucket, tagged with the
	/// machine identifier.
	/// </summary>
	public interface IXC8StatisticsUploader {
		/// <summary>
		/// Name of the storage bucket the statistics are sent to.
		/// </summary>
		string BucketName { get; set; }

		/// <summary>
		/// Unique machine identifier.
		/// </summary> 
		string MachineID { get; }

		/// <summary>
		/// Method to upload statistics data
		/// </summary>
		/// <param name="xcStats"> The statistics data that will be uploaded. </param>
		/// <returns> true if uploading succeed, otherwise false. </returns>
		bool uploadStatistics ( XCStatisticEntries xcStats );
	}
}
