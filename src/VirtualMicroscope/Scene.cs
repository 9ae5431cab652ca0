using System.Collections.Generic;

namespace VirtualMicroscope
{
    /// <summary>
    /// One view of a project. previousSceneID, like a layer's nextSceneID, is a place in the
    /// project's scene list.
    /// </summary>
    public class Scene
    {
        public string name;
        public int width;
        public int height;
        public bool isFirstScene;
        public int previousSceneID;
        public List<Layer> layers = new List<Layer>();
    }
}
