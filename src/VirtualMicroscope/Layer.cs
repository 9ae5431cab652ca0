using System;
using System.IO;

namespace VirtualMicroscope
{
    public class Layer
    {

        /// <summary>
        /// A non-empty path copies the file into temp under a "~" name and loads the image from
        /// that copy. An empty string clears both the path and the image. A temp copy left by an
        /// earlier file of the same name is overwritten. The image it replaces is disposed.
        /// </summary>
        public String imagePath { get { return _imagePath; } set {
                if (image != null) image.Dispose();
                if (value != "")
                {
                    if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + "/temp")) Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "/temp");
                    string t=System.Windows.Forms.Application.StartupPath + "/temp/";
                    File.Copy(value,t +"~"+Path.GetFileName(value),true);

                    _imagePath = t + "~" + Path.GetFileName(value);
                    // Image.FromFile keeps its file open while the image lives, so the temp copy
                    // is held open here.
                    image = System.Drawing.Image.FromFile(_imagePath);
                }else
                {
                    _imagePath = "";
                    image = null;
                }
            
            } }
        /// <summary>
        /// Null or empty clears the description. Otherwise the file is copied into temp like
        /// imagePath.
        /// </summary>
        public string description { get { return _description; } set {
                if (value != null&&value!="")
                {
                    if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + "/temp")) Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "/temp");
                    string t = System.Windows.Forms.Application.StartupPath + "/temp/";
                    File.Copy(value, t + "~" + Path.GetFileName(value), true);
                    _description = t + "~" + Path.GetFileName(value); }else
                {
                    _description = "";
                }
            } }

        private String _imagePath = "";
        private string _description = "";

        public int left;
        public int top;
        public int width;
        public int height;
        public bool isActive = false;
        public bool hasScene = false;
        public System.Drawing.Image image;
        public string name = "";
        public string title = "isim yok";
        public int nextSceneID;
        public System.Drawing.Rectangle currentPosition;
        public string soundFile = null;
        public bool isPassive = false;


        public struct LayerInfo
        {
            public string imgPath;
            public string name;
            public string desc;
            public string sndFile;
        }

        public Layer()
        {
            
        }

        public VMeditor.BaseProperties.Property_Parent GetPropertyParent()
        {
            return VMeditor.BaseProperties.Property_Parent.Layer;
        }
    }
}
