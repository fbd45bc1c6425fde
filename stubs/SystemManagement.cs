// Stand-in for System.Management's WMI queries, which Mono leaves unimplemented: it answers the
// two classes that CParaMeter asks for from this machine (Win32_Processor, Win32_BaseBoard).
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ObjectQuery
    {
        public string QueryString;

        public ObjectQuery(string query)
        {
            QueryString = query;
        }
    }

    public class ManagementObject
    {
        internal Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
        }
    }

    public class ManagementObjectSearcher
    {
        ObjectQuery query;

        public ManagementObjectSearcher(ObjectQuery query)
        {
            this.query = query;
        }

        public List<ManagementObject> Get()
        {
            List<ManagementObject> objects = new List<ManagementObject>();
            ManagementObject obj = new ManagementObject();
            // "SELECT * FROM Win32_Processor": the class is the last word of the query.
            string className = query.QueryString.Substring(query.QueryString.LastIndexOf(' ') + 1);
            if (className == "Win32_Processor")
            {
                obj.properties["NumberOfLogicalProcessors"] = Environment.ProcessorCount;
                // The one-minute load average over all processors, as a percentage.
                double load = double.Parse(File.ReadAllText("/proc/loadavg").Split(' ')[0], Globalization.CultureInfo.InvariantCulture);
                obj.properties["LoadPercentage"] = Math.Min(100, (int)(load * 100 / Environment.ProcessorCount));
                objects.Add(obj);
            }
            else if (className == "Win32_BaseBoard")
            {
                string vendor = "/sys/class/dmi/id/board_vendor";
                obj.properties["Manufacturer"] = File.Exists(vendor) ? File.ReadAllText(vendor).Trim() : "";
                objects.Add(obj);
            }
            return objects;
        }
    }
}
