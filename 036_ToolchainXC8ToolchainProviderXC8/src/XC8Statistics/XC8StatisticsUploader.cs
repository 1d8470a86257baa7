/*
 * Sends statistics entries to a metric service under a fixed bucket name. Each upload copies the
 * entries into a new dictionary that starts with the machine id under the key "id", then starts an
 * asynchronous log without awaiting it. The short constructor takes the machine id and the metric
 * service from shared helpers. Only an empty or null bucket name is rejected.
 */
using Teltarex.AVRStudio.Branding.UsageExperiencePackage;
using Teltarex.Studio.Services;
using System;
using System.Collections.Generic;

namespace Toolchain.XC8ToolchainProvider.XC8Common.XC8Statistics
{
    public class XC8StatisticsUploader : IXC8StatisticsUploader
    {
        public XC8StatisticsUploader(string bucketName) : this(bucketName, MetricHelpers.GetMachineId(), ATServiceProvider.GetService<SMetricService, IMetricService>())
        {
        }

        public XC8StatisticsUploader(string bucketName, string machineID, IMetricService metricService)
        {
            if (string.IsNullOrEmpty(bucketName))
            {
                throw new ArgumentNullException("Bucket name cannot be Null or Empty");
            }

            BucketName = bucketName;
            MachineID = machineID;
            this.metricService = metricService;
        }

        public string BucketName
        {
            get;
            set;
        }

        public IMetricService metricService
        {
            get;
            set;
        }

        public string MachineID
        {
            get;
            private set;
        }

        public bool uploadStatistics(XCStatisticEntries xcStats)
        {
            bool uploadStatus = false;
            try
            {
                // Returns false without logging when there is no service or no entries. A true
                // result means the log call was started, not that it finished, because LogAsync
                // isn't awaited.
                if (metricService != null && xcStats != null && xcStats.Count > 0)
                {
                    XCStatisticEntries dictToLog = constructStatData(xcStats);
                    metricService?.LogAsync(BucketName, dictToLog);
                    uploadStatus = true;
                }
            }
            catch (Exception ex)
            {
                ATServiceProvider.StatusService.ReportInformation(string.Format("Unable to log XC8 statistics {0}",ex.Message));
            }
            return uploadStatus;
        }

        private XCStatisticEntries constructStatData(XCStatisticEntries xcStats)
        {
            XCStatisticEntries statEntries = new XCStatisticEntries();
            statEntries.Add("id", MachineID);
            if (xcStats == null)
            {
                ATServiceProvider.StatusService.ReportInformation("XC8 statistics is Null");
            }
            else
            {         
                foreach (KeyValuePair<string,string> kvPair in xcStats)
                {
                    // An incoming "id" key is skipped because the machine id already holds that
                    // key. For example, {id: a, Product: xc8} is logged as id = machine id and
                    // Product = xc8.
                    if (!statEntries.ContainsKey(kvPair.Key))
                    {
                        statEntries.Add(kvPair.Key, kvPair.Value);
                    }
                }
            }

            return statEntries;
        }
	}
}
