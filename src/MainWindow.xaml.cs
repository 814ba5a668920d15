using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace ExpressBiosInstaller
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // The checks run before the labels are filled, so a failing check exits before the
            // window shows.
            CompareOnDeviceBios();
            GetAndDisplayRegistryValue();
        }

        public void INFInstaller()
        {
            if (Directory.Exists(BiosInfo.TempPath))
                {
                try
                {
                        System.Diagnostics.Process pWorking = new System.Diagnostics.Process
                        {
                            StartInfo =
                    {
                        WorkingDirectory = BiosInfo.TempPath,
                        FileName = "DPInst.exe",
                        Arguments = "/Q /SW /SA /el /f",
                        CreateNoWindow = true,
                        WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden
                        }
                        };
                        pWorking.Start();
                        pWorking.WaitForExit();
                        // The restart is only issued after the driver installer has exited.
                        System.Diagnostics.Process.Start("shutdown", "/r -t 0");
                }
                    catch (Exception ex)
                {
                        // Shown without an owner: the window is open here, and an owner with
                        // DefaultDesktopOnly is refused by MessageBox.
                        MessageBox.Show(string.Format("Exception Occurred :{0}", ex.Message), "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
                {
                    // Exits without a restart when the extracted folder is gone.
                    Environment.Exit(0);
                }
        }

        public void MainWindow_Closed(object sender, EventArgs e)
        {
            // The installer package is removed on every close, including after Cancel.
            UninstallInstaller();
            Application.Current.Shutdown();
        }

        public string PullRegistryData()
        {
            string LocalRegistryData = "";
            try
            {
                LocalRegistryData = BiosInfo.GetBIOSRegistryObject("BIOSVersion").ToString();
            }
            catch
            {
                ShutdownOnError("Enable to find current system information");
            }
            return LocalRegistryData;
        } // Gets computers registry for BIOS version

        public void GetAndDisplayRegistryValue() //Gets and displays registry information + the new Bios information
        {
            CurrentBios.Content = PullRegistryData();
            NewBios.Content = BiosInfo.ParseBioFile();
        }

        public void CompareOnDeviceBios() // Ensures system is ready for install, cancels if not
        {
            string LocalRegistryData = PullRegistryData(); // Gets Bios version from the registry, example A01.1.0.0.0.0 (BIOSVersion)
            string ParseBioFileString = BiosInfo.ParseBioFile(); //Parses the .bio file that contains the $UBI token value A01.26.0.0.0.2 (BIOSVersion)
            // Compared with the registry number below; for A01.1.0.0.0.0 against A01.26.0.0.0.2
            // this is 1 versus 26.
            string ParseINFString = BiosInfo.ParseINFFile(); //Only gets the first standalone number of the new version
            Regex StandaloneNumber = new Regex(@"\b[0-9]+\b"); //Regex to get the standalone numbers of a version
            Match RegistryMatch = StandaloneNumber.Match(LocalRegistryData);
            string RegistryDataBuilt = RegistryMatch.Value;
            // The first four characters, e.g. "A01." from both strings, must match or the update
            // is refused; a shorter string, such as the empty one from a .bio file without the
            // token, is padded with spaces and so refused too.
            string ParseBio = ParseBioFileString.PadRight(4).Substring(0, 4); // Gets A01 hardware version from BIOS
            string RegLocal = LocalRegistryData.PadRight(4).Substring(0, 4); // gets A01 hardware version from PC registry
            if (RegLocal != ParseBio)
            {
                ShutdownOnError("This BIOS update file is incompatible with this system.");
            }

            // Exact string equality only; a same version with different text falls through to the
            // numeric check.
            if (LocalRegistryData == ParseBioFileString)
            {
                ShutdownOnError("Your system already has BIOS version:" + LocalRegistryData);
            }

            // int.Parse throws if either regex found no standalone number. Past a lower first
            // number, the standalone numbers of both versions are compared in order and the first
            // that differs decides, so A01.26.0.0.0.1 against A01.26.0.0.0.2 is refused; equal
            // numbers with different strings pass as an upgrade.
            if (int.Parse(ParseINFString) < int.Parse(RegistryDataBuilt)
                || StandaloneNumber.Matches(ParseBioFileString).Cast<Match>()
                    .Zip(StandaloneNumber.Matches(LocalRegistryData).Cast<Match>(), (New, Old) => int.Parse(New.Value).CompareTo(int.Parse(Old.Value)))
                    .FirstOrDefault(Order => Order != 0) < 0)
            {
                ShutdownOnError("This tool does not allow you to downgrade to an earlier BIOS version.");
            }
        } // Method for checking if the device already has the bios version.

        private void ShutdownOnError(string Message)
        {
            MessageBox.Show(Application.Current.MainWindow, Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
            UninstallInstaller();
            Application.Current.Shutdown();
            // Environment.Exit ends the process at once, so code after the failed check in the
            // constructor never runs.
            Environment.Exit(1);
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            INFInstaller();
            Application.Current.Shutdown();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        public void UninstallInstaller()
        {
            System.Diagnostics.Process Remover = new System.Diagnostics.Process();
            Remover.StartInfo.Verb = "runas";
            Remover.StartInfo.FileName = "MsiExec.exe";
            // Quiet uninstall of the package with this product code; runas asks for elevation.
            Remover.StartInfo.Arguments = "/x{4642C182-804C-47D5-8B4C-62649F63D79C} /q";
            try
            {
                Remover.Start();
                Remover.WaitForExit();
                Remover.Dispose();
            }
            catch
            {
                // A failure to start the remover is shown but does not stop the shutdown that
                // follows.
                MessageBox.Show(Application.Current.MainWindow, "Error removing BIOS installation package.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
            }
        }
    }
}
