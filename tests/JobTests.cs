/*
 * Tests the equipment exporter window end to end. Each test makes a disposable Project, may place
 * asset files with Model, and hands Run a sequence of text commands (menu, click, drop, type,
 * pick, toggle, drag, scroll, close, screen) mixed with lambdas that inspect the scene, windows
 * and files at that point. Run returns the printed text, which the tests search with Contains.
 * Controls are named by label or by the bracketed index seen in screen lines, such as 8 for the
 * preview area. Relative paths like Assets/Sword are read from the current folder, the same folder
 * the stub's Application.dataPath is built on.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

// One test for each job of the window, driven through the example's editor loop.
public class JobTests
{
    /// <summary>
    /// Single throws unless exactly one window is loaded, so every caller also checks that no
    /// second window exists. The stub's FindObjectsOfTypeAll leaves destroyed objects out.
    /// </summary>
    static UgcEquipmentExporter Window()
    {
        return (UgcEquipmentExporter)Resources.FindObjectsOfTypeAll(typeof(UgcEquipmentExporter)).Single();
    }

    [Fact]
    public void MenuOpensWindowInPlayModeWithSceneViewOnFemaleCharacter()
    {
        using var p = new Project();
        UgcEquipmentExporter first = null;
        p.Run(Project.MENU, () =>
        {
            first = Window();
            Assert.Equal(640f, first.minSize.x);
            Assert.Equal(980f, first.minSize.y);
            Assert.True(EditorApplication.isPlaying);
            Assert.Equal(-35f, SceneView.lastActiveSceneView.pivot.x);
            Assert.Equal(22f, SceneView.lastActiveSceneView.pivot.y);
            Assert.Same(SceneView.lastActiveSceneView, EditorWindow.focusedWindow);
            Assert.Equal("pc01_f_idle", Project.Clip("pc01_f_prefab"));
        }, Project.MENU, () =>
        {
            // The instance kept from the first menu call must come back and take the focus, so
            // running the menu again reuses the open window instead of making another.
            Assert.Same(first, Window());
            Assert.Same(first, EditorWindow.focusedWindow);
        });
    }

    [Fact]
    public void HelpShowsDialog()
    {
        using var p = new Project();
        Assert.Contains("UGC Equipment Exporter: 1. Drag and drop the directory", p.Run(Project.MENU, "click \"Help\""));
    }

    [Fact]
    public void DropFolderFillsPathsCreatesMetadataAndLoadsModel()
    {
        using var p = new Project();
        p.Model("Sword", "sword.fbx", "sword.png");
        var screen = p.Run(Project.MENU, "drop \"HERE\" Assets/Sword", "screen", () =>
        {
            // The preview is named sword(Clone) because the stub's Instantiate appends (Clone) to
            // the asset's name. The next two lines check that one copy's parent is the right-hand
            // item bone and that another copy sits two levels below the male prefab.
            Assert.Equal("sword(Clone)", Project.Preview().name);
            Assert.Equal("ch1:item_Hand_0_R", GameObject.Find("PrefabPreviewObject0").transform.parent.name);
            Assert.Equal("pc01_m_prefab", GameObject.Find("PrefabPreviewObject1").transform.parent.parent.name);
        });
        // Screen lines read as [index] kind "label" = value. The directory field is filled from
        // the drop but disabled, and index 8 holds the 360x360 preview image.
        Assert.Contains("[3] text \"Directory \" = \"Assets/Sword\" (disabled)", screen);
        Assert.Contains("[4] text \"FBX \" = \"Assets/Sword/sword.fbx\"", screen);
        Assert.Contains("[6] text \"Texture \" = \"Assets/Sword/sword.png\"", screen);
        Assert.Contains("[8] area \"\" = image 360x360", screen);
        Assert.True(File.Exists("Assets/Sword/UgcEquipment.json"));
    }

    [Fact]
    public void SelectFbxAndTextureReloadModelAndCancelKeepsThem()
    {
        using var p = new Project();
        p.Model("Sword", "sword.fbx", "sword.png", "axe.fbx", "axe.png");
        GameObject before = null;
        // Each click on 5 or 7 is followed by the string that answers its file panel: an absolute
        // path for the FBX, a project path for the texture, and an empty string that cancels and
        // leaves the texture path unchanged.
        var screen = p.Run(Project.MENU, "drop \"HERE\" Assets/Sword", () => { before = Project.Preview(); },
            "click 5", Path.Combine(p.Root, "Assets/Sword/axe.fbx"), () =>
            {
                Assert.Equal("axe(Clone)", Project.Preview().name);
                // The old preview compares equal to null because the stub's == treats destroyed
                // objects as null, so loading another FBX destroys the previous preview.
                Assert.True(before == null);
            },
            "click 7", "Assets/Sword/axe.png", "click 7", "", "screen");
        Assert.Contains("Choose a FBX file (fbx):", screen);
        Assert.Contains("[4] text \"FBX \" = \"Assets/Sword/axe.fbx\"", screen);
        Assert.Contains("[6] text \"Texture \" = \"Assets/Sword/axe.png\"", screen);
    }

    [Fact]
    public void PreviewMouseRotatesMovesZoomsAndResets()
    {
        using var p = new Project();
        p.Model("Sword", "sword.fbx", "sword.png");
        Transform control = null;
        Object[] shown = null;
        // Reset is clicked once before any model is loaded, and the Exception check at the end
        // also covers that call.
        var screen = p.Run(Project.MENU, "click \"Reset\"", "drop \"HERE\" Assets/Sword", () =>
        {
            // Preview images are the unnamed textures 360 wide. After one drag every one of them
            // reads as destroyed, so a redraw frees the images it replaces.
            shown = Resources.FindObjectsOfTypeAll(typeof(Texture2D)).Where(t => t is Texture2D { name: "", width: 360 }).ToArray();
            Assert.NotEmpty(shown);
        }, "drag 8 0 90 0", () =>
        {
            Assert.All(shown, t => Assert.True(t == null));
            control = GameObject.Find("PrefabPreviewObject").transform;
            Assert.Equal(-1f, (control.rotation * Vector3.forward).x, 3);
        }, "drag 8 2 10 5", "scroll 8 5", () =>
        {
            // The next drag and the scroll leave the control at (1, -0.5, 1). Reset then puts it
            // back at the origin with the identity rotation, whose w is 1.
            Assert.Equal(1f, control.position.x, 3);
            Assert.Equal(-0.5f, control.position.y, 3);
            Assert.Equal(1f, control.position.z, 3);
        }, "click \"Reset\"", () =>
        {
            Assert.Equal(0f, control.position.magnitude, 3);
            Assert.Equal(1f, control.rotation.w, 3);
        }, "toggle \"Glow Effect\"", "screen");
        Assert.DoesNotContain("Exception", screen);
        Assert.Contains("toggle \"Glow Effect\" = off", screen);
    }

    [Fact]
    public void ApplyPoseOnlyForBodyAndLegSamplesPoseClip()
    {
        using var p = new Project();
        p.Model("Shirt", "shirt.fbx", "shirt.png");
        // Slot 3 is Body in the popup list checked by another test. The toggles sent before and
        // right after the drop leave the first screen showing the toggle off and disabled. Picking
        // Body again then lets the toggle turn on, which enters animation mode and gives the
        // preview the female pose clip.
        var screen = p.Run(Project.MENU, "pick \"Equip Slot\" 3", "toggle \"Apply Pose\"", "toggle \"Apply Pose\"",
            "drop \"HERE\" Assets/Shirt", "toggle \"Apply Pose\"", "screen",
            "pick \"Equip Slot\" 3", "toggle \"Apply Pose\"", () =>
            {
                Assert.True(AnimationMode.InAnimationMode());
                Assert.Equal("pc01_f_Pose_1", Project.Preview().GetComponent<Animation>().clip.name);
            }, "screen");
        Assert.DoesNotContain("Exception", screen);
        Assert.Contains("toggle \"Apply Pose (BODY,LEG only)\" = off (disabled)", screen);
        Assert.Contains("toggle \"Apply Pose (BODY,LEG only)\" = on", screen);
    }

    [Fact]
    public void CaptureWritesThumbnailAndClearShowsNone()
    {
        using var p = new Project();
        p.Model("Sword", "sword.fbx", "sword.png");
        // Capture is clicked once with no model loaded, and the Exception check on the printed
        // text covers that call.
        var screen = p.Run(Project.MENU, "click \"Capture\"", "drop \"HERE\" Assets/Sword", "click \"Capture\"", "screen", () =>
        {
            // Only the PNG header is read, to get the thumbnail's size.
            var info = StbImageSharp.ImageInfo.FromStream(File.OpenRead("Assets/Sword/UgcEquipment.png")).Value;
            Assert.Equal((360, 360), (info.Width, info.Height));
            var printed = p.Printed();
            Assert.DoesNotContain("Exception", printed);
            // Index 24 is the thumbnail area. Clear swaps its image for the 4x4 ThumbnailNone
            // placeholder.
            Assert.Contains("[24] area \"\" = image UgcEquipment 360x360", printed);
        }, "click \"Clear\"", "screen");
        Assert.Contains("[24] area \"\" = image ThumbnailNone 4x4", screen);
    }

    [Fact]
    public void MetadataFieldsDropControlsCollapseSpacesAndCut()
    {
        using var p = new Project();
        // The tab is dropped and the run of three spaces becomes one, so A\tB   C is shown as AB
        // C. Forty x typed into Creator are cut to thirty.
        var screen = p.Run(Project.MENU, "type \"Name English\" A\tB   C", "type \"Creator\" " + new string('x', 40), "screen");
        Assert.Contains("text \"Name English\" = \"AB C\"", screen);
        Assert.Contains("text \"Creator\" = \"" + new string('x', 30) + "\"", screen);
    }

    [Fact]
    public void SlotAndWeaponPopupsAttachModelAndPlayMotion()
    {
        using var p = new Project();
        p.Model("Fist", "fist.fbx", "fist.png");
        // Weapon type 3 is Glove in the popup list. With it, the model moves to the right forearm
        // bone and the female character plays an attack clip.
        var screen = p.Run(Project.MENU, "drop \"HERE\" Assets/Fist", "screen", "pick \"Weapon Type\" 3", () =>
        {
            Assert.Equal("ch1:forearm_R", GameObject.Find("PrefabPreviewObject0").transform.parent.name);
            Assert.StartsWith("pc01_f_attack", Project.Clip("pc01_f_prefab"));
        });
        Assert.Contains("popup \"Equip Slot\" = R-Hand (0 R-Hand, 1 L-Hand, 2 Head, 3 Body, 4 Leg, 5 Back, 6 Shoulder)", screen);
        Assert.Contains("popup \"Weapon Type\" = Sword (0 Sword, 1 Dagger, 2 Staff, 3 Glove, 4 Gun)", screen);
    }

    [Fact]
    public void PlayAttackMotionPlaysNextClipOnBothCharacters()
    {
        using var p = new Project();
        string before = null;
        // The two clicks are compared. The second changes the female clip, and the male character
        // plays the clip of the same name with pc01_m in place of pc01_f.
        p.Run(Project.MENU, "click \"Play attack\"", () => { before = Project.Clip("pc01_f_prefab"); }, "click \"Play attack\"", () =>
        {
            Assert.NotEqual(before, Project.Clip("pc01_f_prefab"));
            Assert.Equal(Project.Clip("pc01_f_prefab").Replace("pc01_f", "pc01_m"), Project.Clip("pc01_m_prefab"));
        });
    }

    [Fact]
    public void SaveMetadataWritesTrimmedTextsAndVersion()
    {
        using var p = new Project();
        p.Model("Sword", "sword.fbx", "sword.png");
        // Save is clicked once before any folder is dropped. Splitting on the completion message
        // and skipping the first part leaves one part per occurrence, so exactly one save reports
        // completion. The name is typed with spaces around Blade and saved without them.
        var output = p.Run(Project.MENU, "click \"Save Metadata\"", "drop \"HERE\" Assets/Sword", "type \"Name English\"  Blade ",
            "click \"Save Metadata\"");
        Assert.DoesNotContain("Exception", output);
        Assert.Single(output.Split("Complete: Metadata Saved.").Skip(1));
        var json = File.ReadAllText("Assets/Sword/UgcEquipment.json");
        Assert.Contains("\"UGC_NAME_EN\": \"Blade\"", json);
        Assert.Contains("\"PLUGIN_VERSION\": \"1.0.2\"", json);
    }

    [Fact]
    public void ValidateAndExportWritesZip()
    {
        using var p = new Project();
        p.Model("Sword", "sword.fbx", "sword.png");
        var output = p.Run(Project.MENU, "drop \"HERE\" Assets/Sword", "type \"Name English\" Blade",
            "type \"Comment English\" Sharp", "type \"Creator\" Me", "click \"Capture\"", "click \"Validate\"");
        // Validate reports the zip's full path under the project root. The entry names are sorted
        // in ordinal order, so the comparison does not depend on culture.
        Assert.Contains("Complete: Exported\n" + Path.Combine(p.Root, "ZennenixMakerEquipment.zip"), output);
        Assert.DoesNotContain("Exception", output);
        using var zip = ZipFile.OpenRead("ZennenixMakerEquipment.zip");
        Assert.Equal(new[] { "ZennenixMakerEquipment.unitypackage", "metadata.json", "packagedata", "thumbnail.png" },
            zip.Entries.Select(e => e.Name).OrderBy(n => n, System.StringComparer.Ordinal));
        var metadata = new StreamReader(zip.GetEntry("metadata.json").Open()).ReadToEnd();
        // The Japanese name is expected to equal the English one, since only the English name was
        // typed. The slot left at its first entry is exported as R_HAND.
        Assert.Contains("\"UGC_NAME_JA\": \"Blade\",", metadata);
        Assert.Contains("\"UGC_EQUIP_POINT1\": \"R_HAND\",", metadata);
    }

    [Fact]
    public void IsValidDirectoryFilesChecksExportedFolder()
    {
        using var p = new Project();
        p.Model("Out", "thumbnail.png", "metadata.json");
        // ExportPackageFileInfo writes packagedata into the folder. With the thumbnail.png and
        // metadata.json placed by Model the folder passes, and replacing metadata.json with an
        // empty JSON object makes it fail.
        UgcEquipmentExporter.ExportPackageFileInfo("Assets/Out");
        Assert.True(UgcEquipmentExporter.IsValidDirectoryFiles("Assets/Out"));
        File.WriteAllText("Assets/Out/metadata.json", "{}");
        Assert.False(UgcEquipmentExporter.IsValidDirectoryFiles("Assets/Out"));
    }

    [Fact]
    public void ExportPackageFileInfoWritesPackagedata()
    {
        using var p = new Project();
        p.Model("Out", "thumbnail.png");
        UgcEquipmentExporter.ExportPackageFileInfo("Assets/Out");
        Assert.NotEmpty(File.ReadAllText("Assets/Out/packagedata"));
    }

    [Fact]
    public void CloseDestroysPreviewAndLeavesPlayMode()
    {
        using var p = new Project();
        p.Model("Shirt", "shirt.fbx", "shirt.png");
        p.Run(Project.MENU, "drop \"HERE\" Assets/Shirt", "pick \"Equip Slot\" 3", "close", () =>
        {
            Assert.Null(GameObject.Find("PrefabPreviewObject"));
            Assert.NotNull(GameObject.Find("pc01_f_prefab"));
            Assert.False(EditorApplication.isPlaying);
            // The window is destroyed on close, so the stub's object list, which drops destroyed
            // objects, no longer returns it.
            Assert.Empty(Resources.FindObjectsOfTypeAll(typeof(UgcEquipmentExporter)));
        });
    }
}
