/*
 * Shows a folder picker, starting at the given folder when one is given, and returns the chosen
 * path, or null when the user cancels.
 */
using System;
using System.Windows.Forms;

namespace torriNia
{
    public static class FolderSelection
    {
        public static string Select(string initialDirectory)
        {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            folderDlg.Description = "Please select a folder to save files.";
            folderDlg.ShowNewFolderButton = true;

            if (!String.IsNullOrWhiteSpace(initialDirectory))
            {
                folderDlg.SelectedPath = initialDirectory;
            }

            DialogResult result = folderDlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                return folderDlg.SelectedPath;
            }

            // Any result other than OK, including closing the dialog, lands here.
            return null;
        }
    }
}
