/*
 * Lists each subfolder of the projects folder under the startup path as a project; opening the
 * selected one loads its scenes through SaveLoad into the public scenes list and closes the
 * dialog. Callers read scenes afterwards; it stays empty after btnCancel, and btnOpen with nothing
 * selected does nothing.
 */
using System;
using System.Collections.Generic;
using VirtualMicroscope;
using System.IO;
using System.Windows.Forms;

namespace VMeditor
{
    public partial class openProjectDialog : Form
    {
        public List<Scene> scenes = new List<Scene>();

        public openProjectDialog()
        {
            InitializeComponent();
        }

        private void openProjectDialog_Load(object sender, EventArgs e)
        {
            txtDefaultPath.Text = Application.StartupPath + "\\projects";

            // Directory.GetDirectories throws if the projects folder does not exist.
            String[] dirs = Directory.GetDirectories(txtDefaultPath.Text);
            for(int i = 0;i < dirs.Length;i ++) {

                listProjects.Items.Add(Path.GetFileName(dirs[i]),0);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            if (listProjects.SelectedItems.Count == 0) return;
            SaveLoad sl = new SaveLoad();
            scenes = sl.LoadProject(txtDefaultPath.Text + "/" + listProjects.SelectedItems[0].Text);
            Close();
        }
    }
}
