/*
 * Reads and writes a project stored as a folder holding data.xml plus img, rtf and snd subfolders.
 * saveProject writes project info, scenes and layers into data.xml, saving each layer's image into
 * img and copying description files into rtf. LoadProject walks the same XML back into Scene and
 * Layer objects and puts project-level values into BaseProject. The XML keeps only file names;
 * loading rebuilds full paths from the folder passed to LoadProject, so _filePath must be set
 * before any layer is parsed.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using VMeditor;

namespace VirtualMicroscope
{

    class SaveLoad
    {
        /// <summary>
        /// Created only with the instance and never cleared, so each LoadProject call on the same
        /// object adds its scenes to those already here.
        /// </summary>
        private List<Scene> _scenes = new List<Scene>();
        private string _xmlPath;
        /// <summary>
        /// Project folder given to LoadProject; loadLayerData prefixes it to the file names read
        /// from the XML.
        /// </summary>
        private string _filePath;

        private int counter;

        private struct KeyValue
        {
            public string key;
            public string value;
        }

        /// <summary>
        /// filePath must be a project folder containing data.xml; XmlDocument.Load throws if the
        /// file is missing or malformed.
        /// </summary>
        public List<Scene> LoadProject(string filePath)
        {
            _filePath = filePath;
            string xmlPath = filePath + "/data.xml";
            
            XmlDocument XMLdoc = new XmlDocument();
            XMLdoc.XmlResolver = null;
            XMLdoc.Load(xmlPath);
            
            // Matches project elements at any depth; saveProject writes a single root one.
            XmlNodeList list = XMLdoc.SelectNodes("//project");
            foreach (XmlNode projectNode in list)
            {
                XmlNodeList mainNodes = projectNode.ChildNodes;
                foreach (XmlNode mainNode in mainNodes)
                {
                    // Every child other than scenes goes to loadProjectInfo, which ignores names
                    // it does not know.
                    if (mainNode.Name != "scenes") loadProjectInfo(mainNode);
                    else
                    {
                        // The leading // makes this query absolute, so it selects every scene
                        // element in the whole document, not only those under this node; with the
                        // single scenes element saveProject writes, both give the same set.
                        XmlNodeList scenes = mainNode.SelectNodes("//scene");
                        foreach (XmlNode scene in scenes)
                        {
                            Scene scn = new Scene();

                            //put the scene's info (name,id etc.)
                            // Children are matched by name, so their order in the file does not
                            // matter.
                            foreach (XmlNode sceneInfo in scene) 
                            {
                                counter++;
                                if (sceneInfo.Name != "layers") {
                                    LoadSceneData(sceneInfo, scn);
                                } else
                                {
                                    // A layers child replaces the scene's layer list with one
                                    // built from its layer elements.
                                    scn.layers = getLayers(sceneInfo);
                                }
                            }
                            _scenes.Add(scn);
                        }
                    }
                }
            }

            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();

            // Returns the field itself, so a later load on this instance also changes the list the
            // caller already holds.
            return _scenes;
        }

        /// <summary>
        /// Writes into projects/&lt;prjName&gt; under the startup path, creating the folder and its
        /// img, rtf and snd subfolders as needed. Only data.xml is deleted beforehand; files
        /// already in the subfolders stay.
        /// </summary>
        public void saveProject(string prjName,string prjDescription,string prjAuthor,List<Scene> scenes)
        {
            if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + "/projects/" + prjName)) Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "/projects/" + prjName);
            
            string tmpPrjPath = System.Windows.Forms.Application.StartupPath + "/projects/" + prjName;

            if (File.Exists(tmpPrjPath + "/data.xml")) File.Delete(tmpPrjPath + "/data.xml");

            if (!Directory.Exists(tmpPrjPath + "/img")) Directory.CreateDirectory(tmpPrjPath + "/img");
            if (!Directory.Exists(tmpPrjPath + "/rtf")) Directory.CreateDirectory(tmpPrjPath + "/rtf");
            if (!Directory.Exists(tmpPrjPath + "/snd")) Directory.CreateDirectory(tmpPrjPath + "/snd");

            using (XmlWriter writer = XmlWriter.Create(tmpPrjPath + "/data.xml"))
            {
                writer.WriteStartDocument();

                writer.WriteStartElement("project");

                writer.WriteElementString("project_name", prjName);
                writer.WriteElementString("project_description", prjDescription);
                writer.WriteElementString("project_author", prjAuthor);

                // With no scenes, no scenes element is written, so loading such a file adds no
                // scenes.
                if (scenes.Count > 0) {
                    writer.WriteStartElement("scenes");
                    foreach (Scene scn in scenes)
                    {
                        writer.WriteStartElement("scene");

                        writer.WriteElementString("name", scn.name);
                        writer.WriteElementString("width", scn.width.ToString());
                        writer.WriteElementString("height", scn.height.ToString());
                        // previousSceneID is written only for scenes that are not first, so a
                        // loaded first scene keeps the value Scene starts with.
                        if (scn.isFirstScene)
                        {
                            writer.WriteElementString("isFirstScene", "1");
                        }else
                        {
                            writer.WriteElementString("isFirstScene", "0");
                            writer.WriteElementString("previousSceneID", scn.previousSceneID.ToString());
                        }


                        // With no layers, no layers element is written and the loaded scene keeps
                        // the layer list it starts with.
                        if (scn.layers.Count > 0)
                        {
                            writer.WriteStartElement("layers");
                            foreach (Layer lyr in scn.layers)
                            {
                                writer.WriteStartElement("layer");

                                writer.WriteElementString("left", lyr.left.ToString());
                                writer.WriteElementString("top", lyr.top.ToString());
                                writer.WriteElementString("width", lyr.width.ToString());
                                writer.WriteElementString("height", lyr.height.ToString());
                                // Flags are stored as "1" or "0", matching the == "1" tests in the
                                // loaders.
                                if(lyr.isPassive)
                                    writer.WriteElementString("isPassive", "1");
                                else
                                    writer.WriteElementString("isPassive", "0");
                                // imagePath points at the "~"-prefixed temp copy Layer made;
                                // removing every "~" and keeping the file name turns
                                // .../temp/~cell.png into cell.png. The XML entry and the saved
                                // file go through the same transformation, so their names agree.
                                if (lyr.imagePath != null && lyr.imagePath != "")
                                {
                                    writer.WriteElementString("imagePath", Path.GetFileName(lyr.imagePath.Replace("~","")));
                                    
                                    Draw d = new Draw();
                                    // The bitmap Draw.ResizeImage returns for the layer's width
                                    // and height is what is saved under img, and it is disposed
                                    // right after.
                                    Bitmap tempImage = d.ResizeImage(lyr.image,lyr.width,lyr.height);

                                    tempImage.Save(tmpPrjPath + "/img/" + Path.GetFileName(lyr.imagePath.Replace("~","")));
                                    tempImage.Dispose();
                               }
                                if (lyr.hasScene)
                                {
                                    writer.WriteElementString("hasScene", "1");
                                    writer.WriteElementString("nextSceneID", lyr.nextSceneID.ToString());
                                }else
                                {
                                    writer.WriteElementString("hasScene", "0");
                                }

                                if (lyr.description != null && lyr.description != "") {
                                    writer.WriteElementString("description", Path.GetFileName(lyr.description.Replace("~","")));
                                    // Copies the temp description file under rtf using the same
                                    // stripped name written to the XML, overwriting an earlier
                                    // copy.
                                    File.Copy(lyr.description, tmpPrjPath + "/rtf/" + Path.GetFileName(lyr.description.Replace("~","")),true);
                                }

                                // Only the file name is written; loading rebuilds the path under
                                // the project's snd folder.
                                if (lyr.soundFile != null && lyr.soundFile != "")
                                    writer.WriteElementString("soundFile", Path.GetFileName(lyr.soundFile));

                                writer.WriteElementString("name", lyr.name);
                                writer.WriteElementString("title", lyr.title);
                                

                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                        }


                        writer.WriteEndElement();

                    }
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes into static BaseProject members, so loading replaces the current project's name,
        /// description and author, and Package later zips the folder named by that ProjectName.
        /// </summary>
        private void loadProjectInfo(XmlNode node)
        {
            switch (node.Name)
            {
                case "project_name":
                    BaseProject.ProjectName = node.InnerText;
                    break;
                case "project_description":
                    BaseProject.ProjectDescription = node.InnerText;
                    break;
                case "project_author":
                    BaseProject.ProjectAuthor = node.InnerText;
                    break;
            }
        }

        /// <summary>
        /// Convert.ToInt32 throws FormatException on empty or non-numeric text; for isFirstScene
        /// any text other than "1" means false.
        /// </summary>
        private void LoadSceneData(XmlNode node,Scene scn)
        {
            switch (node.Name)
            {
                case "name":
                    scn.name = node.InnerText;
                    break;
                case "width":
                    scn.width = Convert.ToInt32(node.InnerText);
                    break;
                case "height":
                    scn.height = Convert.ToInt32(node.InnerText);
                    break;
                case "isFirstScene":
                    if (node.InnerText == "1") scn.isFirstScene = true;
                    else scn.isFirstScene = false;
                    break;
                case "previousSceneID":
                    scn.previousSceneID = Convert.ToInt32(node.InnerText);
                    break;
            }
        }

        /// <summary>
        /// Every child node of layers becomes a Layer whatever its element name, and loadLayerData
        /// applies that layer's children in file order.
        /// </summary>
        private List<Layer> getLayers(XmlNode node)
        {
            List<Layer> layerList = new List<Layer>();
            XmlNodeList layerNodes = node.ChildNodes;
            foreach (XmlNode layerNode in layerNodes)
            {
                Layer lyr = new Layer();
                foreach (XmlNode leNode in layerNode) 
                {
                    loadLayerData(leNode,lyr);
                }
                layerList.Add(lyr);
            }

            return layerList;
        }

        /// <summary>
        /// imagePath and description go through Layer's setters, which copy the file from the
        /// project folder into temp (and load the image for imagePath), so File.Copy throws if the
        /// file is missing. soundFile is a plain field and only gets the rebuilt path.
        /// </summary>
        private void loadLayerData(XmlNode node,Layer layer)
        {
            switch (node.Name)
            {
                case "left":
                    layer.left = Convert.ToInt32(node.InnerText);
                    break;
                case "top":
                    layer.top = Convert.ToInt32(node.InnerText);
                    break;
                case "width":
                    layer.width = Convert.ToInt32(node.InnerText);
                    break;
                case "height":
                    layer.height = Convert.ToInt32(node.InnerText);
                    break;
                case "isActive":
                    if (node.InnerText == "1") layer.isActive = true;
                    else layer.isActive = false;
                    break;
                case "imagePath":
                    // E.g. _filePath .../projects/demo with text cell.png gives
                    // .../projects/demo/img/cell.png, which the setter copies to temp/~cell.png.
                    layer.imagePath = _filePath + "/img/" + node.InnerText;
                    break;
                case "hasScene":
                    if (node.InnerText == "1") layer.hasScene = true;
                    else layer.hasScene = false;
                    break;
                case "nextSceneID":
                    layer.nextSceneID = Convert.ToInt32(node.InnerText);
                    break;
                case "name":
                    layer.name = node.InnerText;
                    break;
                case "title":
                    layer.title = node.InnerText;
                    break;
                case "description":
                    layer.description = _filePath + "/rtf/" + node.InnerText;
                    break;
                case "soundFile":
                    layer.soundFile = _filePath + "/snd/" + node.InnerText;
                    break;
                case "isPassive":
                    if (node.InnerText == "1")
                        layer.isPassive = true;
                    else
                        layer.isPassive = false;
                    break;
            }
        }
    }
}
