/*
 * Runs a delegate under another Windows account. It logs the user on with LogonUser as an
 * interactive logon, passes the returned token to WindowsIdentity.RunImpersonated and disposes the
 * token afterwards.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Security.Principal;

namespace Sysavik.NetViewer.Plugins.API;

//-------------------------------------------
// Имперсонификация учетной записи
//-------------------------------------------
public static class Impersonator
{
    private const int LOGON32_PROVIDER_DEFAULT = 0;
    private const int LOGON32_LOGON_INTERACTIVE = 2;

    // http://www.codeproject.com/Articles/36239/Changing-users-without-a-password-Using-Impersonat

    [DllImport("advapi32.dll", SetLastError = true, CharSet=CharSet.Unicode)]
    private static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword,
        int dwLogonType, int dwLogonProvider, out SafeAccessTokenHandle phToken);

    public static void RunImpersonated(string userName, string domain, string password, Action action)
    {
        SafeAccessTokenHandle? userToken = null;

        try
        {
            // SetLastError on the import is what lets Marshal.GetLastWin32Error report the logon
            // failure code in the Win32Exception. Exceptions from the action propagate after the
            // finally block has released the token.
            if (LogonUser(userName, domain, password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, out userToken))
                WindowsIdentity.RunImpersonated(userToken, action);
            else
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }
        finally
        {
            if (userToken != null)
                userToken.Dispose();
        }
    }
}
