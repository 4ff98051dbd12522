/*
 * Runs the Enable_Linked_Shares assembly and checks its registry effect: in-process, that the
 * policy value lands as DWORD 1 under HKLM; as a child mono process with its registry store
 * pointed at /dev/null, that its output asks to run as administrator.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using Xunit;

namespace Enable_Linked_Shares
{
    public class ProgramTests
    {
        const string KeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System";

        [Fact]
        public void SetsEnableLinkedConnectionsToDword1()
        {
            // Precondition: the policy key must not exist yet, so this test fails on a registry
            // where it was already created.
            Assert.Null(Registry.LocalMachine.OpenSubKey(KeyPath));
            AppDomain.CurrentDomain.ExecuteAssemblyByName("Enable_Linked_Shares");
            RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath);
            Assert.Equal(1, key.GetValue("EnableLinkedConnections"));
            Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("EnableLinkedConnections"));
        }

        [Fact]
        public void TellsToRunAsAdministratorWhenTheStoreCannotBeWritten()
        {
            var start = new ProcessStartInfo("mono", "Enable_Linked_Shares.exe")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // Points Mono's registry store at /dev/null so the program's write cannot succeed.
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = "/dev/null";
            Process process = Process.Start(start);
            process.StandardInput.WriteLine();
            // Reading output to its end before WaitForExit keeps the child from blocking on a full
            // output pipe.
            Assert.Contains("run this application as administrator", process.StandardOutput.ReadToEnd());
            process.WaitForExit();
        }
    }
}
