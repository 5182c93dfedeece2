// Stand-in for the maker's WizardUtilities.ServiceFunctions: queries, stops and starts Windows services.
// Where the service manager can't be asked (Mono's ServiceController throws), a service counts as
// not installed and not running, and a stop or start fails.
using System;
using System.ServiceProcess;

namespace WizardUtilities
{
    public static class ServiceFunctions
    {
        public static bool IsServiceInstalled(string strServiceName)
        {
            try
            {
                foreach (ServiceController service in ServiceController.GetServices())
                {
                    if (string.Equals(service.ServiceName, strServiceName, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            catch (Exception) { }

            return false;
        }

        public static bool IsServiceRunning(string strServiceName)
        {
            try
            {
                using (ServiceController service = new ServiceController(strServiceName))
                {
                    return service.Status == ServiceControllerStatus.Running;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Stops the service and waits at most nTimeout milliseconds for it to stop.
        /// </summary>
        public static bool StopService(string strServiceName, int nTimeout)
        {
            try
            {
                using (ServiceController service = new ServiceController(strServiceName))
                {
                    if (service.Status != ServiceControllerStatus.Stopped)
                        service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(nTimeout));
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Starts the service and waits at most nTimeout milliseconds for it to run.
        /// </summary>
        public static bool StartService(string strServiceName, int nTimeout)
        {
            try
            {
                using (ServiceController service = new ServiceController(strServiceName))
                {
                    if (service.Status != ServiceControllerStatus.Running)
                        service.Start();
                    service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(nTimeout));
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
