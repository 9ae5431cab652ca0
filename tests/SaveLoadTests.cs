/*
 * Round-trips a made project through saveProject and LoadProject, checking scene and layer fields,
 * BaseProject info, the copied rtf and sound files and the resized image.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using VirtualMicroscope;
using Xunit;

namespace VMeditor.Tests
{
    public class SaveLoadTests
    {
        [Fact]
        public void SaveAndLoadKeepTheValuesAndResizeTheImages()
        {
            List<Scene> scenes = new SaveLoad().LoadProject(Ui.MakeProject("kaynak"));
            scenes[0].layers[0].left = 400;
            scenes[1].width = 800;
            // Removing an earlier kayit folder makes the save start from empty.
            if (Directory.Exists(Ui.Projects + "/kayit")) Directory.Delete(Ui.Projects + "/kayit", true);

            new SaveLoad().saveProject("kayit", "Açıklama", "Yazar", scenes);
            Assert.Contains("Hucre zari.", File.ReadAllText(Ui.Projects + "/kayit/rtf/hucre.rtf"));
            // Overwriting the copied rtf shows that loading points description at the file in the
            // new folder, not at the source.
            File.WriteAllText(Ui.Projects + "/kayit/rtf/hucre.rtf", @"{\rtf1\ansi Yeni.\par}");
            List<Scene> loaded = new SaveLoad().LoadProject(Ui.Projects + "/kayit");

            Assert.Equal(new[] { "kayit", "Açıklama", "Yazar" }, new[] { BaseProject.ProjectName, BaseProject.ProjectDescription, BaseProject.ProjectAuthor });
            Assert.Equal(2, loaded.Count);
            Assert.True(loaded[0].isFirstScene);
            // Scene fields come back as saved, including the new width of 800.
            Assert.Equal(new object[] { "İç", 800, 1536, false, 0 }, new object[] { loaded[1].name, loaded[1].width, loaded[1].height, loaded[1].isFirstScene, loaded[1].previousSceneID });
            Layer l = loaded[0].layers[0];
            Assert.Equal(new object[] { 400, 284, 200, 200, false, true, 1, "Hücre", "Hücre başlık" },
                new object[] { l.left, l.top, l.width, l.height, l.isPassive, l.hasScene, l.nextSceneID, l.name, l.title });
            Assert.True(loaded[0].layers[1].isPassive);
            Assert.Contains("Yeni.", File.ReadAllText(l.description));
            // Both the loaded image and the written png must be 200 by 200, the layer's width and
            // height.
            Assert.Equal(new Size(200, 200), l.image.Size);
            using (Image saved = Image.FromFile(Ui.Projects + "/kayit/img/hucre.png"))
                Assert.Equal(new Size(200, 200), saved.Size);
        }

        [Fact]
        public void ALayersSoundIsSavedAndLoadedFromSnd()
        {
            string path = Ui.MakeProject("ses");
            Layer layer = new SaveLoad().LoadProject(path)[0].layers[0];
            Assert.Equal(path + "/snd/hucre.wav", layer.soundFile);

            // Saving a one-layer scene back into the same project must keep the sound path and the
            // wav file itself.
            new SaveLoad().saveProject("ses", "", "", new List<Scene> { new Scene { layers = { layer } } });
            Assert.Equal(path + "/snd/hucre.wav", new SaveLoad().LoadProject(path)[0].layers[0].soundFile);
            Assert.True(File.Exists(layer.soundFile));
        }
    }
}
