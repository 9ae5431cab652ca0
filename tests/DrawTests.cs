/*
 * Drives the preview that mainForm.preview opens, using a PictureBox subclass that raises mouse,
 * wheel and key events on itself as a user would. Each test loads a made project straight into
 * mainForm.scenes and waits until the draw thread sets a layer's currentPosition before acting,
 * because nothing can be checked before the first frame. The finally blocks close the preview
 * window, which ends the drawing, and then the main form.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VirtualMicroscope;
using Xunit;

namespace VMeditor.Tests
{
    public class DrawTests
    {
        /// <summary>
        /// The user's hand on the view: the mouse on the screen's middle line, the wheel and space.
        /// </summary>
        class Hand : PictureBox
        {
            public void Wheel(int notches)
            {
                // Each notch is its own event with a delta of 120 or -120, so Wheel(20) raises
                // twenty separate zoom-in steps.
                for (int i = 0; i < System.Math.Abs(notches); i++)
                    OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 512, 384, notches > 0 ? 120 : -120));
            }

            /// <summary>
            /// y stays at 384 and x defaults to the middle; passing a button turns the move into a
            /// drag.
            /// </summary>
            public void Hover(int x = 512, MouseButtons button = MouseButtons.None) { OnMouseMove(new MouseEventArgs(button, 0, x, 384, 0)); }

            public void Press() { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 512, 384, 0)); }

            /// <summary>
            /// Space reaches the view through PreviewKeyDown, not KeyDown.
            /// </summary>
            public void Space() { OnPreviewKeyDown(new PreviewKeyDownEventArgs(Keys.Space)); }
        }

        [Fact]
        public void FullZoomOnALayerEntersItsSceneAndZoomingOutComesBack()
        {
            mainForm main = new mainForm();
            main.scenes = new SaveLoad().LoadProject(Ui.MakeProject("bak"));
            Layer hucre = main.scenes[0].layers[0], cekirdek = main.scenes[1].layers[0];
            Hand hand = new Hand();
            Draw draw = main.preview(hand);
            List<Layer.LayerInfo> spaced = new List<Layer.LayerInfo>();
            draw.spaceOnLayerEvent += spaced.Add;
            List<string> hovered = new List<string>();
            draw.onLayer += info => hovered.Add(info.name);
            try
            {
                Ui.WaitFor(() => !hucre.currentPosition.IsEmpty, "a first frame");
                hand.Wheel(-1);
                // The test expects one notch out at the start to leave the zoom at 1.
                Assert.Equal(1.0, draw.zoomFactor);

                hand.Hover();
                Assert.True(hucre.isActive);
                // Space on the active layer must reach both this list and showExplanation, which
                // preview subscribed first.
                hand.Space();
                Assert.Equal("Hücre", spaced.Single().name);
                Assert.Equal(hucre.description, spaced[0].desc);
                Form explanation = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Hücre");
                Assert.Contains("Hucre zari.", explanation.Controls[0].Text);
                explanation.Close();

                hand.Wheel(20);
                // Twenty notches in over Hücre must switch to scene 1 with the zoom reset to 1.
                Ui.WaitFor(() => draw.scnID == 1 && draw.zoomFactor == 1, "İç entered at zoom 1");
                Ui.WaitFor(() => !cekirdek.currentPosition.IsEmpty, "a frame of İç");
                hand.Hover();
                // Çekirdek is reported by onLayer but stays inactive, so Space on it adds no
                // second event.
                Assert.Equal(new[] { "Hücre", "Çekirdek" }, hovered);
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

        [Fact]
        public void DraggingMovesTheLayersUntilAllOfThemAreNearlyOffTheScreen()
        {
            mainForm main = new mainForm();
            main.scenes = new SaveLoad().LoadProject(Ui.MakeProject("kaydir"));
            Layer hucre = main.scenes[0].layers[0];
            Hand hand = new Hand();
            main.preview(hand);
            try
            {
                hand.Press();
                // Each step drags 400 pixels further left from the press at x 512.
                foreach (int x in new[] { 112, -288, -688 })
                {
                    // No DoEvents here: a paint on this thread, while the draw thread refreshes the
                    // box, now and then crashed Mono in libgdiplus.
                    Assert.True(SpinWait.SpinUntil(() => hucre.currentPosition.Left == hucre.left, 15000), "a frame with the layers in place");
                    Thread.Sleep(300);
                    hand.Hover(x, MouseButtons.Left);
                }
                // Kenar is off the screen after the first step, Hücre's right edge after the second.
                Assert.Equal(412 - 800, hucre.left);
            }
            finally
            {
                hand.FindForm().Close();
                main.Close();
            }
        }
    }
}
