/*
 * Builds throwaway projects on disk and drives the editor's windows from the test thread.
 * MakeProject writes a project folder, and OpenInEditor opens it through mainForm's "Proje Aç"
 * button, using Answer to handle the dialog that opens. WaitFor keeps messages flowing while a
 * test waits on the UI. Parallel runs are turned off because every test shares the projects folder
 * and BaseProject's static fields.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VMeditor.Tests
{
    /// <summary>
    /// Projects on disk and a hand on the windows, for the tests.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Same folder that packageProject builds its path from, Application.StartupPath plus
        /// "/projects/".
        /// </summary>
        public static string Projects = Application.StartupPath + "/projects";

        /// <summary>
        /// Two linked scenes: "Doku" holds "Hücre" at the centre, which leads to "İç", and after it
        /// the passive layer "Kenar" at the top left. "İç" is twice the screen's size, and its only
        /// layer "Çekirdek" is passive and at its centre.
        /// </summary>
        public static string MakeProject(string name)
        {
            string p = Projects + "/" + name;
            // Any earlier run's copy is wiped, so each call starts from only these files.
            if (Directory.Exists(p)) Directory.Delete(p, true);
            foreach (string dir in new[] { "img", "rtf", "snd" }) Directory.CreateDirectory(p + "/" + dir);
            foreach (string img in new[] { "kenar", "hucre", "cekirdek" })
                using (Bitmap bmp = new Bitmap(100, 100)) bmp.Save(p + "/img/" + img + ".png");
            File.WriteAllText(p + "/rtf/hucre.rtf", @"{\rtf1\ansi Hucre zari.\par}");
            using (BinaryWriter w = new BinaryWriter(File.Create(p + "/snd/hucre.wav")))
            {
                // A minimal RIFF/WAVE file. The size of 44 is 36 header bytes after it plus 8 data
                // bytes. The format is PCM, mono, 8000 Hz, with a byte rate of 16000 (8000 ×
                // 2-byte blocks) and 16 bits per sample. The data is 8 zero bytes, which is four
                // silent samples.
                w.Write("RIFF".ToCharArray()); w.Write(44); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000);
                w.Write((short)2); w.Write((short)16); w.Write("data".ToCharArray()); w.Write(8); w.Write(0L);
            }
            File.WriteAllText(p + "/data.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><project>" +
                "<project_name>" + name + "</project_name><project_description>Bir hücre</project_description><project_author>Ayşe</project_author><scenes>" +
                "<scene><name>Doku</name><width>1024</width><height>768</height><isFirstScene>1</isFirstScene><layers>" +
                Layer(412, 284, 200, 200, "0", "hucre", "<hasScene>1</hasScene><nextSceneID>1</nextSceneID><description>hucre.rtf</description><soundFile>hucre.wav</soundFile>", "Hücre") +
                Layer(10, 10, 200, 150, "1", "kenar", "<hasScene>0</hasScene>", "Kenar") +
                "</layers></scene><scene><name>İç</name><width>2048</width><height>1536</height><isFirstScene>0</isFirstScene><previousSceneID>0</previousSceneID><layers>" +
                Layer(824, 618, 400, 300, "1", "cekirdek", "<hasScene>0</hasScene>", "Çekirdek") +
                "</layers></scene></scenes></project>");
            return p;
        }

        private static string Layer(int left, int top, int width, int height, string passive, string img, string more, string name)
        {
            return "<layer><left>" + left + "</left><top>" + top + "</top><width>" + width + "</width><height>" + height +
                "</height><isPassive>" + passive + "</isPassive><imagePath>" + img + ".png</imagePath>" + more +
                "<name>" + name + "</name><title>" + name + " başlık</title></layer>";
        }

        /// <summary>
        /// Runs act on the first open window with this title once it shows, from inside the modal
        /// loop that shows it.
        /// </summary>
        public static void Answer(string title, Action<Form> act)
        {
            // A Windows Forms timer ticks on the UI thread, so it keeps firing while ShowDialog's
            // modal loop pumps messages.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                Form frm = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title && f.Visible);
                if (frm == null) return;
                // Stopped before act runs, so act happens once even if act itself opens another
                // modal window.
                timer.Stop();
                act(frm);
            };
            timer.Start();
        }

        public static void WaitFor(Func<bool> condition, string what)
        {
            // DoEvents lets timers and click handlers run on this thread. The last check makes a
            // timeout fail with the given message.
            DateTime limit = DateTime.Now.AddSeconds(15);
            while (!condition() && DateTime.Now < limit)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition(), what);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches nested controls too. When nothing matches, indexing [0] throws.
            return (T)parent.Controls.Find(name, true)[0];
        }

        public static void Click(Control parent, string name)
        {
            Find<Button>(parent, name).PerformClick();
        }

        /// <summary>
        /// Opens the project through "Proje Aç" and its dialog.
        /// </summary>
        public static mainForm OpenInEditor(string name)
        {
            mainForm main = new mainForm();
            main.Show();
            // Must be armed before the click below, since that click does not return until the
            // dialog closes.
            Answer("Proje Aç", dlg =>
            {
                Find<ListView>(dlg, "listProjects").Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;
                Click(dlg, "btnOpen");
            });
            Click(main, "btnOpen");
            return main;
        }
    }
}
