/*
 * Shows a small tool window with a packaging message as soon as it is constructed. packageProject
 * then asks for a .zip destination and compresses projects/<BaseProject.ProjectName> under the
 * startup path, the folder SaveLoad.saveProject writes. The window closes whether or not a file
 * was chosen, so each instance serves one run.
 */
using Ionic.Zip;
using System.Drawing;
using System.Windows.Forms;

namespace VMeditor
{
    public class Package
    {
        
        public Form frm = new Form();
        public Package()
        {
            frm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            frm.Size = new Size(200,50);
            frm.Text = "Paketle";
            frm.StartPosition = FormStartPosition.CenterScreen;

            Label lbl = new Label();
            lbl.AutoSize = true;
            lbl.Text = "İçerik Paketleniyor...";
            lbl.Left = (frm.ClientSize.Width / 2) - (lbl.Width/2);
            lbl.Top = (frm.ClientSize.Height / 2) - (lbl.Height / 2);

            frm.Controls.Add(lbl);
            frm.Show();
        }

        public void packageProject(string projectPath)
        {
            frm.Top = Screen.PrimaryScreen.WorkingArea.Height - frm.Height - 20;
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "Kayıt Konumunu Seçin.";
            sfd.Filter = "Sıkıştırılmış Dosya | *.zip";
            
            if(sfd.ShowDialog() == DialogResult.OK)
            {
                using (ZipFile zip = new ZipFile())
                {
                    // The second argument puts the folder's contents inside a top-level archive
                    // entry named after the project, so the archive unpacks into one folder.
                    zip.AddDirectory(Application.StartupPath + "/projects/" + VirtualMicroscope.BaseProject.ProjectName,VirtualMicroscope.BaseProject.ProjectName);
                    zip.Save(sfd.FileName);
                }
            }
            frm.Close();
        }
    }
}
