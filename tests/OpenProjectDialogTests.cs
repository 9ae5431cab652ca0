/*
 * Drives openProjectDialog through a callback that acts on the modal window titled "Proje Aç"
 * while ShowDialog blocks.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace VMeditor.Tests
{
    public class OpenProjectDialogTests
    {
        [Fact]
        public void OpenFillsScenesFromTheSelectedProject()
        {
            Ui.MakeProject("bir");
            Ui.MakeProject("iki");
            openProjectDialog dlg = new openProjectDialog();
            string[] listed = null;
            Ui.Answer("Proje Aç", f =>
            {
                ListView list = Ui.Find<ListView>(f, "listProjects");
                listed = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                // Choosing "iki" of two made projects checks that the selected one, not the first,
                // is loaded.
                list.Items.Cast<ListViewItem>().First(i => i.Text == "iki").Selected = true;
                Ui.Click(f, "btnOpen");
            });
            dlg.ShowDialog();

            Assert.Contains("bir", listed);
            Assert.Contains("iki", listed);
            // Opening sets BaseProject.ProjectName and fills scenes in order, with layer positions
            // and images.
            Assert.Equal("iki", VirtualMicroscope.BaseProject.ProjectName);
            Assert.Equal(new[] { "Doku", "İç" }, dlg.scenes.Select(s => s.name));
            Assert.Equal(new[] { "Hücre", "Kenar" }, dlg.scenes[0].layers.Select(l => l.name));
            Assert.Equal(412, dlg.scenes[0].layers[0].left);
            Assert.Equal(100, dlg.scenes[1].layers[0].image.Width);
        }

        [Fact]
        public void OpenWithNothingSelectedThenCancelLeavesScenesEmpty()
        {
            Ui.MakeProject("bir");
            openProjectDialog dlg = new openProjectDialog();
            bool openAfterOpen = false;
            Ui.Answer("Proje Aç", f =>
            {
                // With nothing selected Open leaves the dialog up; Cancel then closes it with
                // scenes empty, which mainForm.openProject takes as keeping what is open.
                Ui.Click(f, "btnOpen");
                openAfterOpen = f.Visible;
                Ui.Click(f, "btnCancel");
            });
            dlg.ShowDialog();

            Assert.True(openAfterOpen);
            Assert.Empty(dlg.scenes);
        }
    }
}
