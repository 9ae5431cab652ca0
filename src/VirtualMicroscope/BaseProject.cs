namespace VirtualMicroscope
{
    /// <summary>
    /// The open project's info, set by SaveLoad.LoadProject.
    /// </summary>
    public static class BaseProject
    {
        public static string ProjectName;
        public static string ProjectDescription;
        public static string ProjectAuthor;
    }
}
