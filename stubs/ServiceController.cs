// A plain stand-in for System.ServiceProcess.ServiceController (the Windows service manager),
// compiled in its place off Windows, where Mono's ServiceController.Status is not implemented.
// A service reads Running when a process of its name runs on this machine, else Stopped.
using System.Diagnostics;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }

    public class ServiceController
    {
        private readonly string name;

        public ServiceController(string name)
        {
            this.name = name;
        }

        public ServiceControllerStatus Status
        {
            get
            {
                Process[] processes = Process.GetProcessesByName(name);
                foreach (Process process in processes)
                    process.Dispose();
                return processes.Length > 0 ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
            }
        }
    }
}
