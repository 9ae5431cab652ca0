using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VirtualMicroscope;

namespace VMeditor
{
    /// <summary>
    /// The editor's window: the open project's scenes as root nodes of a tree, their layers as
    /// child nodes.
    /// </summary>
    public class mainForm : Form
    {
        public List<Scene> scenes = new List<Scene>();
        private TreeView treeProject = new TreeView();
        private FlowLayoutPanel buttons = new FlowLayoutPanel();

        public mainForm()
        {
            this.Text = "VMeditor";
            this.Size = new Size(640, 480);
            this.StartPosition = FormStartPosition.CenterScreen;

            treeProject.Name = "treeProject";
            treeProject.Dock = DockStyle.Fill;
            treeProject.HideSelection = false;
            buttons.Dock = DockStyle.Top;
            buttons.AutoSize = true;

            addButton("btnOpen", "Proje Aç", openProject);
            addButton("btnSave", "Kaydet", saveProject);
            addButton("btnPackage", "Paketle", packageProject);
            addButton("btnPreview", "Önizle", (s, e) => { if (scenes.Count > 0) preview(new PictureBox()); });
            addButton("btnUp", "Yukarı", (s, e) => moveLayer(true));
            addButton("btnDown", "Aşağı", (s, e) => moveLayer(false));

            this.Controls.Add(treeProject);
            this.Controls.Add(buttons);
        }

        private void addButton(string name, string text, EventHandler click)
        {
            Button btn = new Button();
            btn.Name = name;
            btn.Text = text;
            btn.AutoSize = true;
            btn.Click += click;
            buttons.Controls.Add(btn);
        }

        /// <summary>
        /// The dialog comes back with no scenes on Cancel, and then what was open stays.
        /// </summary>
        private void openProject(object sender, EventArgs e)
        {
            openProjectDialog dlg = new openProjectDialog();
            dlg.ShowDialog(this);
            if (dlg.scenes.Count == 0) return;

            scenes = dlg.scenes;
            treeProject.Nodes.Clear();
            foreach (Scene scn in scenes)
            {
                TreeNode sceneNode = treeProject.Nodes.Add(scn.name);
                sceneNode.Tag = scn;
                foreach (Layer lyr in scn.layers) sceneNode.Nodes.Add(lyr.name).Tag = lyr;
            }
            treeProject.ExpandAll();
        }

        private void saveProject(object sender, EventArgs e)
        {
            if (scenes.Count == 0) return;
            new SaveLoad().saveProject(BaseProject.ProjectName, BaseProject.ProjectDescription, BaseProject.ProjectAuthor, scenes);
        }

        private void packageProject(object sender, EventArgs e)
        {
            if (scenes.Count == 0) return;
            new Package().packageProject(Application.StartupPath + "/projects/" + BaseProject.ProjectName);
        }

        /// <summary>
        /// Only layer nodes move. The scene's layers list takes the node's new place, since Draw
        /// and saveProject go by list order.
        /// </summary>
        private void moveLayer(bool up)
        {
            TreeNode node = treeProject.SelectedNode;
            if (node == null || node.Parent == null) return;

            if (up) node.MoveUp();
            else node.MoveDown();

            Scene scn = (Scene)node.Parent.Tag;
            scn.layers.Remove((Layer)node.Tag);
            scn.layers.Insert(node.Index, (Layer)node.Tag);
            treeProject.SelectedNode = node;
        }

        /// <summary>
        /// Opens the microscope view of the open project on screen. Closing its window, or this
        /// one, stops the drawing.
        /// </summary>
        internal Draw preview(PictureBox screen)
        {
            Form frm = new Form();
            frm.StartPosition = FormStartPosition.CenterScreen;
            frm.Controls.Add(screen);

            Draw d = new Draw();
            d.defineScreen(screen);
            foreach (Scene scn in scenes) d.addScene(scn);
            d.spaceOnLayerEvent += showExplanation;
            frm.FormClosed += (s, e) => d.end();
            this.FormClosed += (s, e) => frm.Close();
            frm.Show(this);
            screen.Focus();
            d.begin();
            return d;
        }

        /// <summary>
        /// Space on a layer: its rtf explanation in a window titled with its name, and its sound.
        /// </summary>
        private void showExplanation(Layer.LayerInfo info)
        {
            if (!string.IsNullOrEmpty(info.desc))
            {
                Form frm = new Form();
                frm.Text = info.name;
                frm.StartPosition = FormStartPosition.CenterScreen;
                RichTextBox rtb = new RichTextBox();
                rtb.Dock = DockStyle.Fill;
                rtb.ReadOnly = true;
                rtb.LoadFile(info.desc);
                frm.Controls.Add(rtb);
                frm.Show();
            }
            if (!string.IsNullOrEmpty(info.sndFile)) new System.Media.SoundPlayer(info.sndFile).Play();
        }
    }
}
