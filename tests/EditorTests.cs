/*
 * Tests the editor window through its named controls: opening a made project, reordering layers,
 * saving and packaging. Ui helpers find controls by name, click buttons and answer modal dialogs
 * by their title.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ionic.Zip;
using VirtualMicroscope;
using Xunit;

namespace VMeditor.Tests
{
    public class EditorTests
    {
        [Fact]
        public void LayerMovedUpInTheEditorIsSavedInItsNewPlace()
        {
            string path = Ui.MakeProject("tasi");
            mainForm main = Ui.OpenInEditor("tasi");
            TreeView tree = Ui.Find<TreeView>(main, "treeProject");
            Assert.Equal(new[] { "Doku", "İç" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));

            // A scene node has no parent, so moveLayer ignores it and the scene order stays.
            tree.SelectedNode = tree.Nodes[1];
            Ui.Click(main, "btnUp");
            Assert.Equal("Doku", tree.Nodes[0].Text);

            // Kenar, Doku's second layer, moves up; moveLayer also reorders scn.layers, so the
            // save below writes the new order.
            tree.SelectedNode = tree.Nodes[0].Nodes[1];
            Ui.Click(main, "btnUp");
            Assert.Equal(new[] { "Kenar", "Hücre" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            Ui.Click(main, "btnSave");
            main.Close();

            // Loading from disk shows that the order reached the saved file and not just the tree.
            Assert.Equal(new[] { "Kenar", "Hücre" }, new SaveLoad().LoadProject(path)[0].layers.Select(l => l.name));
        }

        [Fact]
        public void SaveWithNoProjectOpenWritesNothing()
        {
            // Clears the name and any data.xml at the projects root so the check starts from
            // nothing; a new mainForm has no scenes, so saveProject returns before writing.
            BaseProject.ProjectName = null;
            File.Delete(Ui.Projects + "/data.xml");
            mainForm main = new mainForm();
            Ui.Click(main, "btnSave");
            Assert.False(File.Exists(Ui.Projects + "/data.xml"));
        }

        [Fact]
        public void MoveUpAndMoveDownLeaveTheEndsInPlace()
        {
            // MoveUp on a first node and MoveDown on a last one must do nothing, at root and child
            // level alike; moveLayer relies on this before copying node.Index into the layers
            // list.
            TreeView tree = new TreeView();
            TreeNode a = tree.Nodes.Add("a"), b = tree.Nodes.Add("b");
            TreeNode a1 = a.Nodes.Add("a1"), a2 = a.Nodes.Add("a2");

            a.MoveUp();
            b.MoveDown();
            a1.MoveUp();
            a2.MoveDown();
            Assert.Equal(new[] { a, b }, tree.Nodes.Cast<TreeNode>());
            Assert.Equal(new[] { a1, a2 }, a.Nodes.Cast<TreeNode>());

            a.MoveDown();
            a2.MoveUp();
            Assert.Equal(new[] { b, a }, tree.Nodes.Cast<TreeNode>());
            Assert.Equal(new[] { a2, a1 }, a.Nodes.Cast<TreeNode>());
        }

        [Fact]
        public void PackageZipsTheProjectUnderItsName()
        {
            Ui.MakeProject("paket");
            string zipPath = Path.GetTempPath() + "paket.zip";
            File.Delete(zipPath);
            mainForm main = Ui.OpenInEditor("paket");

            // The handler fills the save dialog that packaging opens, registered before the click
            // below blocks on it.
            Ui.Answer("Kayıt Konumunu Seçin.", sfd =>
            {
                Control[] all = Descendants(sfd);
                // The plain ComboBox with DropDown style is taken as the dialog's file-name field;
                // subclasses are skipped by the exact type test.
                all.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = zipPath;
                all.OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
            });
            Ui.Click(main, "btnPackage");
            main.Close();

            using (ZipFile zip = ZipFile.Read(zipPath))
            {
                // Entries sit under a folder named after the project.
                Assert.Contains("paket/data.xml", zip.EntryFileNames);
                Assert.Contains("paket/img/hucre.png", zip.EntryFileNames);
            }
            // No packaging window may stay open afterwards.
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text == "Paketle");
        }

        /// <summary>
        /// Depth-first list of every nested control, each parent before its children.
        /// </summary>
        private static Control[] Descendants(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Descendants(x))).ToArray();
        }
    }
}
