using System.Security.Principal;

namespace OperatingSystemMethodsDP
{
    public static class OperatingSystemMethods
    {
        /// <summary>
        /// Whether the program runs with administrator rights: on Windows as a member of the
        /// Administrators group, on Unix (Mono) as a member of the root group.
        /// </summary>
        public static bool IsAdministrator()
        {
            using (WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(windowsIdentity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
