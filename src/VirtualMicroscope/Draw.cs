/*
 * Renders a zoomable, pannable stack of image layers from a list of scenes into a PictureBox, and
 * lets the user descend into sub-scenes by zooming in on them. A background loop scales every
 * layer of the current scene around its center by zoomFactor, crops the middle 1024x768 into bmp
 * and asks the control to repaint. The Paint handler copies that frame and overlays the border
 * box, FPS and zoom bar. Mouse drags shift layer offsets, the wheel changes zoomFactor, and mouse
 * movement marks the layer under the screen center as active and raises events with its details.
 * defineScreen must run before begin, and scenes must hold the scene at scnID, with at least one
 * layer, before the draw thread starts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;

namespace VirtualMicroscope
{
    class Draw
    {
        /// <summary>
        /// The control that receives frames, mouse and key events; set by defineScreen and used
        /// directly by the draw thread.
        /// </summary>
        private PictureBox drawObject;
        /// <summary>
        /// Draw-loop thread and once-a-second FPS sampler; both are created in begin, and tDraw is
        /// replaced on every wheel turn.
        /// </summary>
        private Thread tDraw, tFps;

        /// <summary>
        /// True while the left button is held; mMove pans only then, and drawGraph will not enter a
        /// sub-scene during a drag.
        /// </summary>
        private bool isScrolling = false;
        /// <summary>
        /// Mouse position at the last pan step; each move pans by the distance from it, then
        /// overwrites it.
        /// </summary>
        private Point mPoint;
        /// <summary>
        /// Frames finished since the last FPS sample; a byte, so more than 255 in one second would
        /// wrap.
        /// </summary>
        private byte fpsCounter = 0;
        /// <summary>
        /// Latest cropped 1024x768 frame, replaced under pauser by the draw thread and read under
        /// the same lock by Paint.
        /// </summary>
        private Bitmap bmp;
        private int scrollX;
        private int scrollY;
        /// <summary>
        /// Screen-space bounding box of all layers padded by 10 pixels, rebuilt by setBorders each
        /// frame; mMove uses it to limit panning and Paint outlines it.
        /// </summary>
        private Rectangle rectBorder;

        /// <summary>
        /// Static, so shared by every Draw instance.
        /// </summary>
        private static readonly Object pauser = new Object();

        private List<Layer> layers = new List<Layer>();
        
        /// <summary>
        /// Changed in steps of 0.05 by the wheel; on the first scene it stays between 1 and
        /// maxZoom, elsewhere a value below 1 tells drawGraph to return to the previous scene.
        /// </summary>
        public double zoomFactor = 1.0;
        public double maxZoom = 2.0;
        public List<Scene> scenes = new List<Scene>();
        /// <summary>
        /// Index into scenes of the shown scene; drawGraph changes it on a scene switch using
        /// nextSceneID or previousSceneID as indexes into the same list.
        /// </summary>
        public int scnID = 0;
        private bool run = false;

        /// <summary>
        /// Frames counted in the last full second, copied from fpsCounter by getFps and shown by
        /// Paint.
        /// </summary>
        private byte fps = 0;

        private Font defaultFont = new Font("Tahoma", 9, FontStyle.Bold);

        /// <summary>
        /// Set when drawGraph switches scene mid-pass, so the rest of that pass is discarded.
        /// </summary>
        private bool sceneLoading = false;
        /// <summary>
        /// Index of the layer last reported through onLayer, or -1; keeps the event from repeating
        /// while the same layer stays under the center.
        /// </summary>
        private int lastLayer = -1;

        /// <summary>
        /// Whether the current hoverControl pass already found a layer under the center; only the
        /// first match counts.
        /// </summary>
        private bool isOnLayer = false;
        private bool isHover = false;

        /// <summary>
        /// Compares the new mouse point p1 with the previous one p2 and sets one horizontal and one
        /// vertical flag; a zero difference counts as left or up. For p1 (120,50) and p2 (100,60),
        /// dx is 20 so toRight is set, and dy is -10 so toUp is set.
        /// </summary>
        private scrollDirection directionControl(Point p1, Point p2)
        {
            scrollDirection retVal = new scrollDirection();
            //x direction
            if (p1.X - p2.X > 0) retVal.toRight = true;
            else retVal.toLeft = true;
            //y direction
            if (p1.Y - p2.Y > 0) retVal.toDown = true;
            else retVal.toUp = true;

            return retVal;
        }

        private class scrollDirection
        {
            public bool toUp, toDown, toLeft, toRight;

            public override string ToString()
            {
                return "up:" + toUp + " | down:" + toDown + " | left:" + toLeft + " | right:" + toRight;
            }

        }

        /// <summary>
        /// Turns off the cross-thread check for all controls in the process, because the draw
        /// thread calls Refresh and CreateGraphics on drawObject without marshalling to the UI
        /// thread.
        /// </summary>
        public Draw()
        {
            Control.CheckForIllegalCrossThreadCalls = false;
        }

        ~Draw()
        {
            if (tDraw != null) tDraw.Abort();
        }

        public void addScene(Scene scene)
        {
            this.scenes.Add(scene);
        }

        /// <summary>
        /// Hooks the input and paint handlers and fixes the control and its parent window at
        /// 1024x768, the frame size that drawGraph, setBorders and mMove all assume; the control
        /// must already have a parent.
        /// </summary>
        public void defineScreen(PictureBox p)
        {
            this.drawObject = p;

            drawObject.MouseUp += new MouseEventHandler(mUp);
            drawObject.MouseMove += new MouseEventHandler(mMove);
            drawObject.MouseDown += new MouseEventHandler(mDown);
            drawObject.MouseWheel += new MouseEventHandler(mWheel);
            drawObject.MouseEnter += new EventHandler(mEnter);

            drawObject.PreviewKeyDown += new PreviewKeyDownEventHandler(drawObject_PreviewKeyDown);
            drawObject.Click += new EventHandler(drawObject_Click);
            drawObject.Paint += new PaintEventHandler(drawObject_Paint);
            
            drawObject.Size = new Size(1024, 768);
            drawObject.Parent.Size = new Size(1024, 768);
            drawObject.Parent.Text = BaseProject.ProjectName;
            drawObject.BackColor = Color.Black;
            drawObject.SizeMode = PictureBoxSizeMode.CenterImage;

            // Centers the control vertically in the parent's client area; as that area is shorter
            // than the 768-pixel window, Top comes out negative, e.g. 364 - 384 = -20 for a client
            // height of 728.
            drawObject.Top = drawObject.Parent.ClientSize.Height / 2 - drawObject.Height / 2;
            drawObject.Left = 0;

            drawObject.Cursor = Cursors.Hand;
            // The PictureBox needs focus for PreviewKeyDown and MouseWheel to reach it.
            drawObject.Focus();
        }

        public void begin()
        {
            this.run = true;
            tDraw = new Thread(new ThreadStart(drawGraph));
            tFps = new Thread(new ThreadStart(getFps));
            tDraw.Start();
            tFps.Start();
        }

        /// <summary>
        /// Calls Abort on both thread fields, so begin must have run first.
        /// </summary>
        public void end()
        {
            tDraw.Abort();
            tFps.Abort();
        }

        #region scroll operations
        /// <summary>
        /// Re-focuses on entry so wheel and Space reach the control again after focus moved
        /// elsewhere.
        /// </summary>
        private void mEnter(object sender, EventArgs e)
        {
            drawObject.Focus();
        }

        private void mDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isScrolling = true;
                mPoint = e.Location;
            }
        }

        /// <summary>
        /// Runs the hover test on every move, then during a drag shifts every layer by the mouse
        /// delta divided by zoomFactor, since layer offsets are in unscaled scene units: at zoom
        /// 2.0 a 30-pixel drag right adds 15 to each left.
        /// </summary>
        private void mMove(object sender, MouseEventArgs e)
        {
            hoverControl();

            if (isScrolling)
            {
                scrollDirection dir = directionControl(e.Location, mPoint);
                for (int i = 0; i < scenes[scnID].layers.Count; i++)
                {
                    // A step is skipped when it would push content further off an edge: moving
                    // right needs the border's left below 1014, moving left its right above 10, so
                    // some of the padded box stays on the 1024-wide screen; vertically 758 plays
                    // the same role for 768.
                    if ((!dir.toLeft || rectBorder.Right > 10) && (!dir.toRight || rectBorder.Left < 1014)) scenes[scnID].layers[i].left += Convert.ToInt32((1.0 / zoomFactor) * (e.X - mPoint.X));

                    if ((!dir.toUp || rectBorder.Bottom > 10) && (!dir.toDown || rectBorder.Top < 758)) scenes[scnID].layers[i].top += Convert.ToInt32((1.0 / zoomFactor) * (e.Y - mPoint.Y));
                }
                // Resetting the anchor makes each event pan only by the new distance, not the
                // whole drag so far.
                mPoint = e.Location;
            }

            this.garbageCollection();
        }

        private void mUp(object sender, EventArgs e)
        {
            isScrolling = false;
        }

        /// <summary>
        /// Restarts the draw loop around the zoom change: the running thread is aborted, zoomFactor
        /// moves one step, and a new thread draws at the new scale. An abort inside lock still
        /// frees pauser, since lock releases its monitor in a finally block.
        /// </summary>
        private void mWheel(object sender, MouseEventArgs e)
        {
            if (tDraw != null) tDraw.Abort();
            if (e.Delta > 0)
                zoomFactor += 0.05;
            else
                zoomFactor -= 0.05;

            // Only the first scene is held at 1, so elsewhere 0.95 gets through and drawGraph goes
            // back; from 1.95 one notch in gives 2.0 and further notches clamp to maxZoom.
            if (zoomFactor < 1 && scenes[scnID].isFirstScene) zoomFactor = 1;
            if (zoomFactor > maxZoom) zoomFactor = maxZoom;
            tDraw = new Thread(new ThreadStart(drawGraph));
            tDraw.Start();
        }
        #endregion


        /// <summary>
        /// Raised from hoverControl when a different layer comes under the screen center.
        /// </summary>
        public delegate void onLayerHandler(Layer.LayerInfo info);
        public event onLayerHandler onLayer;

        /// <summary>
        /// Tests layers against the center of the control, where drawGraph's red crosshair lands
        /// after cropping, not against the mouse. The first layer whose currentPosition holds that
        /// point becomes active unless passive; every other layer is deactivated. currentPosition
        /// comes from the last drawn frame, so the result can lag by one frame.
        /// </summary>
        private void hoverControl()
        {

            isOnLayer = false;

            int mx = drawObject.Width / 2;
            int my = drawObject.Height / 2;
            for (int i = 0; i < scenes[scnID].layers.Count; i++)
            {
                Layer layer = scenes[scnID].layers[i];
                if (mx >= layer.currentPosition.Left && mx <= layer.currentPosition.Right && my >= layer.currentPosition.Top && my <= layer.currentPosition.Bottom && !isOnLayer)
                {
                    isOnLayer = true;
                    isHover = true;
                    if (!scenes[scnID].layers[i].isPassive) scenes[scnID].layers[i].isActive = true;
                    if (onLayer != null)
                    {
                        // A failing subscriber leaves lastLayer unchanged, so the next move tries
                        // again; moving off every layer also leaves it unchanged, so coming back
                        // to the same layer raises nothing new.
                        if (lastLayer != i)
                        {
                            try
                            {
                                Layer.LayerInfo li = getLayerInfo(scenes[scnID].layers[i]);
                                onLayer(li);
                                lastLayer = i;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                else
                {
                    scenes[scnID].layers[i].isActive = false;
                }
            }

            if (!isOnLayer && isHover)
            {
                isHover = false;
            }
            this.garbageCollection();
        }

        /// <summary>
        /// Copies a layer's name, description, image path and sound file into a new LayerInfo for
        /// event subscribers.
        /// </summary>
        private Layer.LayerInfo getLayerInfo(Layer layer)
        {
            return new Layer.LayerInfo()
            {
                name = layer.name,
                desc = layer.description,
                imgPath = layer.imagePath,
                sndFile = layer.soundFile
            };
        }

        public delegate void spaceOnLayer(Layer.LayerInfo info);
        public event spaceOnLayer spaceOnLayerEvent;

        /// <summary>
        /// Space without modifiers, since KeyData includes modifier bits, raises spaceOnLayerEvent
        /// once for each layer now active, normally the one hoverControl picked.
        /// </summary>
        private void drawObject_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyData == Keys.Space)
            {
                for (int i = 0; i < scenes[scnID].layers.Count; i++)
                {
                    if (scenes[scnID].layers[i].isActive)
                    {
                        if (spaceOnLayerEvent != null)
                        {
                            Layer.LayerInfo li = getLayerInfo(scenes[scnID].layers[i]);
                            spaceOnLayerEvent(li);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Raised only by scrollTo, after its pan animation ends.
        /// </summary>
        public delegate void onLayerClickHandler(Layer.LayerInfo info);
        public event onLayerClickHandler onLayerClick;

        private void drawObject_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Pans every layer by -multX, -multY forty times, 10 ms apart, waits half a second and
        /// then raises onLayerClick for the given layer, blocking its thread for about 0.9 s.
        /// </summary>
        private void scrollTo(Layer layer,double multX,double multY)
        {
            for (byte i = 0; i < 40; i++)
            {
                for (int l = 0; l < scenes[scnID].layers.Count; l++)
                {
                    // Convert.ToInt32 rounds half to even on each step, so fractions do not add
                    // up: with multX 2.5 and left 100, steps give 98, 96, 94, moving 2 each time
                    // and 80 in total instead of 100.
                    scenes[scnID].layers[l].left = Convert.ToInt32(scenes[scnID].layers[l].left - multX);
                    scenes[scnID].layers[l].top = Convert.ToInt32(scenes[scnID].layers[l].top - multY);
                }
                Thread.Sleep(10);
            }

            Thread.Sleep(500);

            if (onLayerClick != null)
            {
                Layer.LayerInfo li = getLayerInfo(layer);
                onLayerClick(li);
            }

            garbageCollection();
        }

        private Thread tScroll;

        private void drawGraph()
        {
            while (run)
            {
                lock (pauser) // multithreading
                {
                    // The bitmap is the whole scene at the current scale: a 1000x800 scene at zoom
                    // 1.5 gives 1500x1200, whose center crop later starts at (238, 216).
                    bmp = new Bitmap(Convert.ToInt32(scenes[scnID].width * zoomFactor), Convert.ToInt32(scenes[scnID].height * zoomFactor));

                    using (Graphics gr = Graphics.FromImage(bmp))
                    {
                        gr.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                        gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        gr.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                        gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                        // Top-right corner of each layer in bitmap coordinates, where its tag
                        // goes; stays (0,0) for a layer whose drawing failed.
                        Point[] tagAnchors = new Point[scenes[scnID].layers.Count];

                        for (int i = 0; i < scenes[scnID].layers.Count; i++)
                        {
                            // Entering a sub-scene needs full zoom, a layer with a scene that is
                            // the active one, and no drag. The control is first darkened directly
                            // ten times with black of alpha 100 down to 10, 25 ms apart.
                            if (zoomFactor >= maxZoom && scenes[scnID].layers[i].hasScene && scenes[scnID].layers[i].isActive && !isScrolling)
                            {
                                for(int j = 0; j < 10; j++)
                                {
                                    Graphics gd = drawObject.CreateGraphics();
                                    SolidBrush sb = new SolidBrush(Color.FromArgb((10 - j) * 10, 0, 0, 0));
                                    gd.FillRectangle(sb, 0, 0, 1024, 768);
                                    gd.Dispose();
                                    sb.Dispose();
                                    Thread.Sleep(25);
                                }

                                // Zoom resets to 1 so the new scene starts unscaled.
                                scnID = scenes[scnID].layers[i].nextSceneID;
                                zoomFactor = 1;
                                sceneLoading = true;
                                break;
                            }
                            else if (zoomFactor < 1 && !scenes[scnID].isFirstScene)
                            {
                                // This test runs at the first layer before anything is drawn, so
                                // going back happens on the pass right after the wheel turn.
                                scnID = scenes[scnID].previousSceneID;
                                zoomFactor = 1;
                                sceneLoading = true;
                                break;
                            }

                            // Layers are placed by center: the scene-unit center is scaled by
                            // zoomFactor and the scaled size centered on it. Scene 1000 wide, zoom
                            // 1.5, layer left 400 width 200: center 500, ratio 0.5, newLeft 750 -
                            // 150 = 600, lw 300.
                            int xCenter = scenes[scnID].layers[i].left + (scenes[scnID].layers[i].width / 2);
                            int yCenter = scenes[scnID].layers[i].top + (scenes[scnID].layers[i].height / 2);

                            double xRatio = (double)xCenter / scenes[scnID].width;
                            double yRatio = (double)yCenter / scenes[scnID].height;

                            int newLeft = Convert.ToInt32(scenes[scnID].width * zoomFactor * xRatio) - Convert.ToInt32((scenes[scnID].layers[i].width * zoomFactor) / 2);
                            int newTop = Convert.ToInt32(scenes[scnID].height * zoomFactor * yRatio) - Convert.ToInt32((scenes[scnID].layers[i].height * zoomFactor) / 2);
                            int lw = Convert.ToInt32(scenes[scnID].layers[i].width * zoomFactor);
                            int lh = Convert.ToInt32(scenes[scnID].layers[i].height * zoomFactor);

                            try
                            {
                                gr.DrawImage(ResizeImage(scenes[scnID].layers[i].image, lw, lh), new Rectangle(newLeft, newTop, lw, lh));
                                // Removing the crop offset gives screen coordinates, 600 - 238 =
                                // 362 in the example above; hoverControl and setBorders read this.
                                scenes[scnID].layers[i].currentPosition = new Rectangle(newLeft - (bmp.Width - 1024) / 2, newTop - (bmp.Height - 768) / 2, lw, lh);

                                // Layers are outlined lime if they lead to a scene and red
                                // otherwise, labelled with their screen position, and the red
                                // crosshair marks the bitmap center that hoverControl tests.
                                Color layerColor = scenes[scnID].layers[i].hasScene ? Color.Lime : Color.Red;
                                gr.DrawRectangle(new Pen(layerColor, 1), new Rectangle(newLeft, newTop, lw, lh));

                                gr.DrawString(scenes[scnID].layers[i].currentPosition.Location.ToString(), new Font("Courier", 9, FontStyle.Regular), new SolidBrush(Color.Lime), new Point(newLeft, newTop));
                                gr.DrawLine(new Pen(Color.Red, 2), bmp.Width / 2, (bmp.Height / 2) - 10, bmp.Width / 2, (bmp.Height / 2) + 10);
                                gr.DrawLine(new Pen(Color.Red, 2), (bmp.Width / 2) - 10, bmp.Height / 2, (bmp.Width / 2) + 10, bmp.Height / 2);

                                tagAnchors[i] = new Point(newLeft + lw, newTop);
                            }
                            catch
                            {
                            }
                        }

                        // A frame where the scene changed is thrown away before tags, the FPS
                        // count and the crop, since tagAnchors and bmp belong to the old scene.
                        // The hovered index of the old scene no longer counts for onLayer.
                        if (sceneLoading) { sceneLoading = false; lastLayer = -1; continue; }

                        // A second loop draws tags so they sit above every layer image.
                        for (int i = 0; i < scenes[scnID].layers.Count; i++)
                        {
                            
                            if (scenes[scnID].layers[i].isActive)
                            { 
                                string layerStr = scenes[scnID].layers[i].name;
                                // Every tag gets one hint line, and layers with hasScene get a
                                // second one.
                                layerStr += "\n-Anlatım için boşluk tuşuna bas";
                                if (scenes[scnID].layers[i].hasScene) layerStr += "\n-Daha detaylı incelemek için\nobjeye yaklaş";
                                gr.DrawImage(generateTag(layerStr), tagAnchors[i].X, tagAnchors[i].Y);
                            }
                           
                        }
                        
                        // Counts only passes that were not dropped on a scene switch.
                        fpsCounter++;
                    }

                    // When the scaled scene is smaller than 1024x768 the crop offsets are negative
                    // and the uncovered edges stay empty.
                    bmp = cropBitmap(new Rectangle((bmp.Width - 1024) / 2, (bmp.Height - 768) / 2, 1024, 768), bmp);
                }

                setBorders();

                this.garbageCollection();
                drawObject.Refresh();

                Thread.Sleep(16);
            }
        }

        /// <summary>
        /// Grows a box from layer 0's top-left corner, with zero size, to cover every layer's
        /// currentPosition, then pads it by 10 on each side. Layers at (100,100,50,50) and
        /// (300,200,100,100) give (100,100)-(400,300), stored as X 90, Y 90, width 320, height 220.
        /// </summary>
        private void setBorders()
        {
            rectBorder.X = scenes[scnID].layers[0].currentPosition.Left;
            rectBorder.Y = scenes[scnID].layers[0].currentPosition.Top;
            rectBorder.Size = new Size(0, 0);

            for (int i = 0; i < scenes[scnID].layers.Count; i++)
            {
                #region left
                if (scenes[scnID].layers[i].currentPosition.Left < rectBorder.X) { rectBorder.Width += rectBorder.X - scenes[scnID].layers[i].currentPosition.Left; rectBorder.X = scenes[scnID].layers[i].currentPosition.Left; }
                #endregion

                #region width
                // The right edge grows by resetting Width from X, the bottom by adding the
                // overshoot to Height; both end at the layer's far edge.
                if (scenes[scnID].layers[i].currentPosition.Left + scenes[scnID].layers[i].currentPosition.Width > rectBorder.Right) rectBorder.Width = scenes[scnID].layers[i].currentPosition.Left + scenes[scnID].layers[i].currentPosition.Width - rectBorder.X;
                #endregion

                #region top
                if (scenes[scnID].layers[i].currentPosition.Top < rectBorder.Y) { rectBorder.Height += rectBorder.Y - scenes[scnID].layers[i].currentPosition.Top; rectBorder.Y = scenes[scnID].layers[i].currentPosition.Top; }
                #endregion

                #region height
                if (scenes[scnID].layers[i].currentPosition.Top + scenes[scnID].layers[i].currentPosition.Height > rectBorder.Bottom) rectBorder.Height += scenes[scnID].layers[i].currentPosition.Top + scenes[scnID].layers[i].currentPosition.Height - rectBorder.Bottom;
                #endregion
            }

            rectBorder.X -= 10;
            rectBorder.Y -= 10;
            rectBorder.Width += 20;
            rectBorder.Height += 20;
        }

        /// <summary>
        /// Holds pauser so bmp is never read while being replaced, then draws the frame, border
        /// box, FPS and the zoom bar in a 50-pixel strip at the right. Any drawing error, such as
        /// bmp still null before the first frame, is swallowed.
        /// </summary>
        private void drawObject_Paint(object sender, PaintEventArgs e)
        {
            lock (pauser)
            {
                try
                {
                    e.Graphics.DrawImage(bmp, new Point(0, 0));

                    
                    e.Graphics.DrawRectangle(new Pen(Color.Yellow, 2), rectBorder);
                    
                    e.Graphics.DrawString("FPS: " + fps, defaultFont, new SolidBrush(Color.LightSkyBlue), new Point(50,50));


                    string label = "Ölçek";
                    Size labelSize = TextRenderer.MeasureText(label, defaultFont);
                    // Centers the label on the bar's spine, 10 pixels into the strip, and puts it
                    // 5 pixels above the bar's top at Height/3.
                    PointF labelPos = new PointF(drawObject.Width - 50 + 10 - (labelSize.Width / 2), (drawObject.Height / 3) - labelSize.Height - 5);

                    e.Graphics.DrawString(label, defaultFont, new SolidBrush(Color.OrangeRed), labelPos);

                    // The bar is Height/3 tall and vertically centered: for 768, from y 256 to
                    // 512.
                    e.Graphics.DrawImage(generateScrollBar(), drawObject.Width - 50, drawObject.Height / 2 - (drawObject.Height / 3) / 2);
                }
                catch
                {
                }
                finally
                {
                    this.garbageCollection();
                }
            }
        }

        /// <summary>
        /// Called from both the UI thread and the draw thread. Holding pauser lets only one of them
        /// wait for the finalizers at a time: Mono wakes just one of two waiting threads, and the
        /// other would keep pauser for good.
        /// </summary>
        public void garbageCollection()
        {
            // Monitor is re-entrant, so callers already holding pauser, such as drawGraph and
            // Paint, do not block here.
            lock (pauser)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Publishes the frame count each second and resets it, without locking; it loops
        /// regardless of run and stops only on abort.
        /// </summary>
        private void getFps()
        {
            while (true)
            {
                fps = fpsCounter;
                fpsCounter = 0;
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Builds a tag 50 wider and 20 taller than the measured text: a 20-pixel triangle pointing
        /// left at the anchor, a body from x 19 overlapping it by one pixel, and the text at
        /// (30,10).
        /// </summary>
        private Bitmap generateTag(string str)
        {
            Size sz = TextRenderer.MeasureText(str, defaultFont);
            Bitmap tag = new Bitmap(sz.Width + 50, sz.Height + 20);
            using (var g = Graphics.FromImage(tag))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                Point[] arrowPoints = new Point[3];
                arrowPoints[0] = new Point(0, (sz.Height + 20) / 2);
                arrowPoints[1] = new Point(20, 0);
                arrowPoints[2] = new Point(20, sz.Height + 20);

                Color backColor = Color.FromArgb(255, 178, 102);
                g.FillPolygon(new SolidBrush(backColor), arrowPoints);
                g.FillRectangle(new SolidBrush(backColor), new Rectangle(19, 0, sz.Width + 40, sz.Height + 20));
                g.DrawString(str, defaultFont, new SolidBrush(Color.Black), new Point(30, 10));
            }

            garbageCollection();

            return tag;
        }

        /// <summary>
        /// Draws a 20-wide bar with white end caps and spine plus an orange marker at
        /// (h-2)*(zoomFactor-1)/(maxZoom-1)+1: for h 256, zoom 1.5 and maxZoom 2, 254*0.5 = 127
        /// gives y 128; zoom 1 sits at the top and maxZoom at y 255.
        /// </summary>
        private Bitmap generateScrollBar()
        {
            int w = 20, h = drawObject.Height / 3;
            Bitmap retVal = new Bitmap(w, h);
            using (Graphics gr = Graphics.FromImage(retVal))
            {
                Pen p = new Pen(Color.White, 3);
                gr.DrawLine(p, 0, 1, w, 1);
                gr.DrawLine(p, 0, h - 2, w, h - 2);
                gr.DrawLine(p, 10, 1, 10, h - 2);

                double scrollHeight = (h - 2) * (zoomFactor - 1) / (maxZoom - 1);
                gr.DrawLine(new Pen(Color.OrangeRed, 3), 0, Convert.ToInt32(scrollHeight) + 1, w, Convert.ToInt32(scrollHeight) + 1);
            }

            garbageCollection();

            return retVal;
        }

        

        /// <summary>
        /// Copies the pixels of cropRectangle from src into a new bitmap of that size; parts
        /// outside src stay empty.
        /// </summary>
        private Bitmap cropBitmap(Rectangle cropRectangle, Bitmap src)
        {
            Bitmap retVal = new Bitmap(cropRectangle.Width, cropRectangle.Height);
            using (Graphics g = Graphics.FromImage(retVal))
            {
                g.DrawImage(src, new Rectangle(0, 0, retVal.Width,retVal.Height),
                                 cropRectangle,
                                 GraphicsUnit.Pixel);
            }
            garbageCollection();
            return retVal;
        }

        /// <summary>
        /// TileFlipXY mirrors the image past its edges so border sampling does not blend in a
        /// transparent fringe. If drawing fails the new, possibly blank bitmap is still returned;
        /// any other failure returns the source unscaled, cast to Bitmap.
        /// </summary>
        public Bitmap ResizeImage(Image image, int width, int height)
        {
            try
            {
                var destRect = new Rectangle(0, 0, width, height);
                var destImage = new Bitmap(width, height);

                destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

                using (var graphics = Graphics.FromImage(destImage))
                {
                    using (var wrapMode = new System.Drawing.Imaging.ImageAttributes())
                    {
                        try
                        {
                            wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                            graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                        }
                        catch
                        {
                            garbageCollection();
                        }
                    }
                }

                garbageCollection();

                return destImage;
            }
            catch
            {
                garbageCollection();
                return (Bitmap)image;
            }
        }
    }
}
