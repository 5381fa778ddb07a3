// A plain stand-in for System.Management (WMI), compiled in its place off Windows, where Mono's
// ManagementObjectSearcher.Get is not implemented. It answers only the classes that the H/W
// section reads: Win32_Processor gives the "Model name" that lscpu prints, Win32_PhysicalMemory
// gives MemTotal from /proc/meminfo in bytes, and any other class gives no objects.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string query;

        public ManagementObjectSearcher(string query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            ManagementObjectCollection objects = new ManagementObjectCollection();
            // Only the query's last word is taken as the class, unlike WMI, which runs the whole
            // WQL statement. A WHERE clause or an unknown class yields no objects.
            string className = query.Substring(query.LastIndexOf(' ') + 1);
            // Memory comes back as one object, where WMI returns one object per installed module.
            if (className.Equals("Win32_Processor", StringComparison.OrdinalIgnoreCase))
                objects.Add(new ManagementObject("Name", Find(Lscpu(), @"^Model name:\s*(.+)$")));
            else if (className.Equals("Win32_PhysicalMemory", StringComparison.OrdinalIgnoreCase))
                objects.Add(new ManagementObject("Capacity", ulong.Parse(Find(File.ReadAllText("/proc/meminfo"), @"^MemTotal:\s*(\d+) kB")) * 1024));
            return objects;
        }

        public void Dispose()
        {
        }

        private static string Lscpu()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("lscpu");
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.EnvironmentVariables["LC_ALL"] = "C";
            using (Process process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        private static string Find(string text, string pattern)
        {
            return Regex.Match(text, pattern, RegexOptions.Multiline).Groups[1].Value.Trim();
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObject
    {
        public ManagementObject(string name, object value)
        {
            Properties = new PropertyDataCollection();
            Properties[name] = new PropertyData { Value = value };
        }

        public PropertyDataCollection Properties { get; private set; }

        public object this[string name]
        {
            get { return Properties[name].Value; }
        }
    }

    public class PropertyDataCollection : Dictionary<string, PropertyData>
    {
    }

    public class PropertyData
    {
        public object Value { get; set; }
    }
}
