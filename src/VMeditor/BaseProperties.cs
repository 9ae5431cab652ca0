/*
 * Enumerations naming which object owns an editable property (scene, layer or project), the
 * properties each owner has, and the kinds of value a property can hold.
 */
using System.Collections.Generic;

namespace VMeditor
{
    public class BaseProperties
    {
        public BaseProperties()
        {
        }

        public enum Property_Parent
        {
            Scene = 0, Layer = 1, Project = 2
        }

        /// <summary>
        /// Member numbers equal Property_Type values, e.g. Width 3 is Numeric and IsFirstScene 0 is
        /// Bool.
        /// </summary>
        public enum SceneProperties
        {
            Name = 1, Width = 3, Height = 3, IsFirstScene = 0, PreviousSceneID = 3
        }

        public enum LayerProperties
        {
            Expression = 1, Image = 2, SoundFile = 2
        }

        public enum ProjectProperties
        {
            Project_Name = 1, Project_Description = 1, Project_Author = 1
        }

        public enum Property_Type
        {
            Bool = 0, Text = 1, File = 2, Numeric = 3, List = 4
        }
    }
}
