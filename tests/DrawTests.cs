using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VirtualMicroscope;
using Xunit;

namespace VMeditor.Tests
{
    public class DrawTests
    {
        /// <summary>
        /// The user's hand on the view: the mouse at the screen's centre, the wheel and space.
        /// </summary>
        class Hand : PictureBox
        {
            public void Wheel(int notches)
            {
                for (int i = 0; i < System.Math.Abs(notches); i++)
                    OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 512, 384, notches > 0 ? 120 : -120));
            }

            public void Hover() { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, 512, 384, 0)); }

            public void Space() { OnPreviewKeyDown(new PreviewKeyDownEventArgs(Keys.Space)); }
        }

        [Fact]
        public void FullZoomOnALayerEntersItsSceneAndZoomingOutComesBack()
        {
            mainForm main = new mainForm();
            main.scenes = new SaveLoad().LoadProject(Ui.MakeProject("bak"));
            Layer hucre = main.scenes[0].layers[1], cekirdek = main.scenes[1].layers[0];
            Hand hand = new Hand();
            Draw draw = main.preview(hand);
            List<Layer.LayerInfo> spaced = new List<Layer.LayerInfo>();
            draw.spaceOnLayerEvent += spaced.Add;
            try
            {
                Ui.WaitFor(() => !hucre.currentPosition.IsEmpty, "a first frame");
                hand.Wheel(-1);
                Assert.Equal(1.0, draw.zoomFactor);

                hand.Hover();
                Assert.True(hucre.isActive);
                hand.Space();
                Assert.Equal("Hücre", spaced.Single().name);
                Assert.Equal(hucre.description, spaced[0].desc);
                Form explanation = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Hücre");
                Assert.Contains("Hucre zari.", explanation.Controls[0].Text);
                explanation.Close();

                hand.Wheel(20);
                Ui.WaitFor(() => draw.scnID == 1 && draw.zoomFactor == 1, "İç entered at zoom 1");
                Ui.WaitFor(() => !cekirdek.currentPosition.IsEmpty, "a frame of İç");
                hand.Hover();
                Assert.False(cekirdek.isActive);
                hand.Space();
                Assert.Single(spaced);

                hand.Wheel(-1);
                Ui.WaitFor(() => draw.scnID == 0 && draw.zoomFactor == 1, "Doku again at zoom 1");
            }
            finally
            {
                hand.FindForm().Close();
                main.Close();
            }
        }
    }
}
