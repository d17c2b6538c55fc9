/*
 * Puts an icon in the tray with a menu to pick the save folder, toggle the startup entry and exit,
 * then keeps the process alive with a message loop that has no main form. When started with at
 * least two arguments, the first is taken as the sender's phone number and each later one as an
 * image file path. Each file is read whole, written to the path DirectoryHelper builds from the
 * save folder, its name and the phone number, and announced with NotifyWindowHelper. The save
 * folder is the registry value SaveFolder, or the Pictures folder when that value is absent.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace torriNia
{
    internal static class Program
    {
        private static NotifyIcon _notifyIcon;
        private static MenuItem _menuItemRunAtStartup;

        /// <summary>
        /// Puts the icon in the tray. A received message comes in on the command line: the
        /// sender's phone number, then one or more image files, each saved and announced.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Kept in a field because its click handler reads and resets Checked.
            _menuItemRunAtStartup = new MenuItem("&Run at Startup", _menuItemRunAtStartup_Click);
            // The check mark starts from the real startup entry, not from a stored setting.
            _menuItemRunAtStartup.Checked = AutoRun.IsStartupItem();

            _notifyIcon = new NotifyIcon
            {
                Icon = SystemIcons.Application,
                Text = "torriNia",
                ContextMenu = new ContextMenu(new[]
                {
                    new MenuItem("&Select Folder...", _menuItemSelectFolder_Click),
                    _menuItemRunAtStartup,
                    new MenuItem("E&xit", _menuItemExit_Click)
                }),
                Visible = true
            };

            // One argument, a phone number with no files, does nothing more than zero arguments.
            if (args.Length > 1)
            {
                string phoneNumber = args[0];
                string saveFolder = _getSaveFolder();
                for (int i = 1; i < args.Length; i++)
                {
                    // Only the file name is kept; DirectoryHelper decides the folder, and the name
                    // may gain a prefix there.
                    string fileName = Path.GetFileName(args[i]);
                    string savedPath = DirectoryHelper.GetFileName(saveFolder, fileName, phoneNumber);
                    // A file that cannot be read throws out of Main here, before Application.Run
                    // is reached.
                    new Image(File.ReadAllBytes(args[i])).SaveFile(savedPath);
                    NotifyWindowHelper.Show(5, "Image received", new[] {phoneNumber, fileName}, _notifyIcon, savedPath);
                }
            }

            // With no form, the loop runs until Application.Exit is called from the Exit menu
            // item.
            Application.Run();
        }

        /// <summary>
        /// The stored SaveFolder, else the user's Pictures folder.
        /// </summary>
        private static string _getSaveFolder()
        {
            return RegistryHelper.ReadString("SaveFolder")
                   ?? Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        }

        private static void _menuItemSelectFolder_Click(object sender, EventArgs e)
        {
            string folder = FolderSelection.Select(_getSaveFolder());
            // A null result leaves the stored folder unchanged.
            if (folder != null)
            {
                RegistryHelper.Write("SaveFolder", folder);
            }
        }

        private static void _menuItemRunAtStartup_Click(object sender, EventArgs e)
        {
            if (_menuItemRunAtStartup.Checked)
            {
                AutoRun.Remove();
            }
            else
            {
                AutoRun.Add();
            }
            // Read back from AutoRun rather than flipped, so the mark shows what the registry
            // holds even if Add or Remove had no effect.
            _menuItemRunAtStartup.Checked = AutoRun.IsStartupItem();
        }

        private static void _menuItemExit_Click(object sender, EventArgs e)
        {
            // Hidden first so the tray does not keep a dead icon after the process ends.
            _notifyIcon.Visible = false;
            Application.Exit();
        }
    }
}
