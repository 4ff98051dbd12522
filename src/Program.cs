/*
 * Sets the EnableLinkedConnections value to 1 under the machine-wide Policies\System registry key,
 * creating the key if needed with an access list from AddRegistryAccess that denies the current
 * user permission and write rights. Any failure is reported as missing administrator rights.
 */
using Microsoft.Win32;
using System;
using System.Security.AccessControl;

namespace Enable_Linked_Shares
{
    class Program
    {
        static void Main(string[] args)
        {
            string name = Environment.UserDomainName + "\\" + Environment.UserName;
            // The security object must exist before the key is opened because CreateSubKey takes
            // it as an argument.
            RegistrySecurity security = AddRegistryAccess(name);

            try
            {
                RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", RegistryKeyPermissionCheck.Default, security);
                // An int argument is stored as a DWORD value.
                key.SetValue("EnableLinkedConnections", 1);
            }
            catch
            {
                // Any exception lands here, not only access denial.
                Console.WriteLine("\n\nYou must run this application as administrator.\n\nRight Click and select 'Run as administrator'.");
                Console.ReadLine();
            }
        }

        static RegistrySecurity AddRegistryAccess(string name)
        {
            // Create registry acl that denies the given user changes to the key
            RegistrySecurity security = new RegistrySecurity();
            // InheritanceFlags.None and PropagationFlags.None make this deny rule apply to the key
            // itself only, not to its subkeys.
            RegistryAccessRule arBlock = new RegistryAccessRule(name,
                                                                RegistryRights.ChangePermissions | RegistryRights.ReadPermissions | RegistryRights.CreateSubKey | RegistryRights.SetValue,
                                                                InheritanceFlags.None, PropagationFlags.None, AccessControlType.Deny);
            security.AddAccessRule(arBlock);
            return security;
        }
    }    
}
