/*
 * Drives the exporter window through Project's scripted loop and pins the rules the export rests
 * on. Each test builds a fresh temporary project, which becomes the current folder, so relative
 * Assets/ paths and the zip name resolve inside it. The test then feeds command lines and checks
 * the printed text, the written zip, or scene objects inside Actions placed between commands. The
 * window is only open while steps remain, so any live state has to be checked inside those
 * Actions. The last tests call the static text validators and the directory check directly.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on: validation, metadata.json, the asset search, the text fields,
// the slot and weapon popups, the text sets and packagedata.
public class RuleTests
{
    /// <summary>
    /// Opens the window and fills each value that the first test reports as missing; the FBX and
    /// texture paths are expected to come from dropping Assets/Sword, so every test using this
    /// first creates that folder.
    /// </summary>
    static readonly string[] m_valid =
    {
        Project.MENU, "drop \"HERE\" Assets/Sword", "type \"Name English\" Blade", "type \"Comment English\" Sharp",
        "type \"Creator\" Me", "click \"Capture\""
    };

    /// <summary>
    /// Validate writes the zip into the current folder; the using releases the archive before
    /// returning, so the loop can go on and overwrite it on a later Validate.
    /// </summary>
    static string Metadata()
    {
        using var zip = ZipFile.OpenRead("ZennenixMakerEquipment.zip");
        return new StreamReader(zip.GetEntry("metadata.json").Open()).ReadToEnd();
    }

    [Fact]
    public void ValidateListsEveryMissingValueInOneDialog()
    {
        using var p = new Project();
        var output = p.Run(Project.MENU, "click \"Validate\"");
        // All missing values go into one dialog, printed after a single leading "Error:" line;
        // EndsWith also fixes their order.
        Assert.EndsWith("\nError: Error:Please Set Model Asset Directory\nError:Please Input \"Name English\"\n"
            + "Error:Please Input \"Comment English\"\nError:Please Input \"Creator\"\nError:Please Capture Thumbnail\n"
            + "Error:Please Input FBX Path\nError:Please Input Texture Path\n", output);
        // A failed validation must write no zip.
        Assert.False(File.Exists("ZennenixMakerEquipment.zip"));
    }

    [Fact]
    public void ValidateChecksLengthsCharactersAndPaths()
    {
        using var p = new Project();
        // Type commands name shortened labels ("Name Trad"), while messages use the full field
        // name. One-character inputs test minimum lengths, and the foreign scripts test each
        // field's allowed set.
        var output = p.Run(Project.MENU, "type \"Name English\"  ", "type \"Comment English\" é", "type \"Creator\" 한",
            "type \"Name Japanese\" 한글", "type \"Name Trad\" あ", "type \"Comment Japanese\" x", "type \"Comment Trad\" カナ",
            "type \"FBX\" Assets/none.fbx", "type \"Texture\" Assets/none.png", "click \"Validate\"");
        foreach (var message in new[]
        {
            "Too short \"Name English\" (Min:1)", "Too short \"Comment English\" (Min:2)",
            "Invalid characters used in \"Comment English\"", "Invalid characters used in \"Creator\"",
            "Invalid characters used in \"Name Japanese\"", "Invalid characters used in \"Name Trad.Chinese\"",
            "Too short \"Comment Japanese\" (Min:2 or Empty)", "Invalid characters used in \"Comment Trad.Chinese\"",
            "FBX not found", "Texture not found"
        })
        {
            Assert.Contains("Error:" + message, output);
        }

        // A blank English name must count as too short without also failing the character check.
        Assert.DoesNotContain("Invalid characters used in \"Name English\"", output);
    }

    [Fact]
    public void ValidateChecksModelAndTextureLimits()
    {
        using var p = new Project();
        p.Model("Sword", "sword.fbx");
        File.WriteAllBytes("Assets/Sword/sword.png", Project.Png(600, 600));
        var model = AssetDatabase.LoadAssetAtPath<GameObject>("Assets/Sword/sword.fbx");
        // 2001 triangles, one over the 2000 limit; the two materials, the camera, the light and
        // the 600x600 texture each break one further rule.
        model.AddComponent<MeshFilter>().sharedMesh = new Mesh { triangles = new int[2001 * 3] };
        var renderer = model.AddComponent<SkinnedMeshRenderer>();
        renderer.sharedMesh = new Mesh();
        renderer.sharedMaterials = new[] { new Material(), new Material() };
        renderer.bounds = new Bounds(Vector3.zero, new Vector3(70f, 30f, 1f));
        model.AddComponent<Camera>();
        model.AddComponent<Light>();

        // Validate comes after a valid filling, so only the model and texture limits can fail.
        var output = p.Run(m_valid.Append("click \"Validate\"").ToArray());
        foreach (var message in new[]
        {
            "Too many materials(2). Max:1", "Too many polygons(2001). Max:2000",
            "Too large model size(sum of 3 sides)(0.316). Max:0.300", "Too large model size(longest side)(0.219). Max:0.200",
            "Camera Detected in FBX", "Light Detected in FBX", "Texture size too large(600x600). Max:512x512"
        })
        {
            Assert.Contains("Error:" + message, output);
        }
    }

    [Fact]
    public void MetadataJsonConvertsNamesAndKeepsGivenTranslations()
    {
        using var p = new Project();
        p.Model("Sword", "sword.fbx", "sword.png");
        // Each Validate rewrites the zip, and the following Action reads it, so one window session
        // checks three slot choices in turn.
        p.Run(m_valid.Concat(new object[]
        {
            "type \"Name Trad\" 劍", "pick \"Equip Slot\" 1", "pick \"Weapon Type\" 1", "click \"Validate\"", () =>
            {
                var json = Metadata();
                Assert.Contains("\"UGC_NAME_ZH_TW\": \"劍\"", json);
                // No Traditional Chinese comment was typed, so the English comment fills that key
                // while the given name is kept.
                Assert.Contains("\"UGC_COMMENT_ZH_TW\": \"Sharp\",", json);
                Assert.Contains("\"UGC_WEAPON_TYPE\": \"GLOVE\",", json);
                Assert.Contains("\"UGC_EQUIP_TYPE\": \"GLOVE\",", json);
                Assert.Contains("\"UGC_EQUIP_POINT1\": \"L_HAND\",", json);
                Assert.Contains("\"UGC_EQUIP_ATTACH_ID1\": \"L_ARM\",", json);
                Assert.Contains("\"UGC_HEAD_FLAG\": \"0\",", json);
            },
            "pick \"Equip Slot\" 3", "click \"Validate\"", () =>
            {
                var json = Metadata();
                // Moving to slot 3 replaces the Glove weapon type with ARMOR without a new weapon
                // pick.
                Assert.Contains("\"UGC_WEAPON_TYPE\": \"ARMOR\",", json);
                Assert.Contains("\"UGC_EQUIP_TYPE\": \"ARMOR\",", json);
                Assert.Contains("\"UGC_EQUIP_POINT1\": \"CHEST\",", json);
                Assert.Contains("\"UGC_EQUIP_ATTACH_ID1\": \"CHEST\",", json);
            },
            "pick \"Equip Slot\" 4", "click \"Validate\"", () =>
            {
                Assert.Contains("\"UGC_EQUIP_POINT1\": \"LEGS\",", Metadata());
                // Beyond single keys, the whole file must parse as JSON.
                Newtonsoft.Json.Linq.JObject.Parse(Metadata());
            }
        }).ToArray());
    }

    [Fact]
    public void DropPicksTextureLoadsSavedFilesAndIgnoresAFile()
    {
        using var p = new Project();
        // The Axe folder offers a.png, axe_diffuse.png and UgcEquipment.png; the texture chosen is
        // axe_diffuse.png. UgcEquipment.png is never picked as a texture.
        p.Model("Axe", "axe.fbx", "a.png", "axe_diffuse.png", "UgcEquipment.png");
        p.Model("Bow", "bow.fbx", "skin.png", "UgcEquipment.png");
        // The saved json gives a name and an equip point of 200, which the popup shows as L-Hand.
        File.WriteAllText("Assets/Bow/UgcEquipment.json", "{\"UGC_NAME_EN\": \"Saved bow\", \"UGC_EQUIP_POINT1\": 200}");
        var output = p.Run(Project.MENU, "drop \"HERE\" Assets/Axe", "screen", "drop \"HERE\" Assets/Bow",
            "drop \"HERE\" Assets/Bow/bow.fbx", "screen");
        // Splits at the last "> screen", so the Axe part holds the first screen and the Bow part
        // the second.
        var axe = output.Substring(0, output.LastIndexOf("> screen"));
        var bow = output.Substring(output.LastIndexOf("> screen"));
        Assert.Contains("text \"Texture \" = \"Assets/Axe/axe_diffuse.png\"", axe);
        Assert.Contains("text \"Texture \" = \"Assets/Bow/skin.png\"", bow);
        Assert.Contains("text \"Directory \" = \"Assets/Bow\"", bow);
        Assert.Contains("text \"Name English\" = \"Saved bow\"", bow);
        Assert.Contains("popup \"Equip Slot\" = L-Hand", bow);
        // The saved UgcEquipment.png is shown as the thumbnail at the 4x4 size that Model writes.
        Assert.Contains("area \"\" = image UgcEquipment 4x4", bow);
    }

    [Fact]
    public void TextFieldsCutToTheirMaximaAndCollapseIdeographicSpaces()
    {
        using var p = new Project();
        var fields = new[]
        {
            ("Name English", 24), ("Name Japanese(Optional)", 12), ("Name Trad.Chinese(Optional)", 12),
            ("Comment English", 100), ("Comment Japanese(Optional)", 50), ("Comment Trad.Chinese(Optional)", 50)
        };
        // Every field gets 120 characters, more than any maximum, so each one must be cut to its
        // own length.
        var output = p.Run(fields.Select(f => "type \"" + f.Item1 + "\" " + new string('w', 120))
            .Prepend(Project.MENU).Append("type \"Creator\" あ\u3000\u3000い").Append("screen")
            .Append("type \"Creator\" a \u3000b").Append("screen").ToArray());
        foreach (var (label, length) in fields)
        {
            Assert.Contains("text \"" + label + "\" = \"" + new string('w', length) + "\"", output);
        }

        // Two ideographic spaces in a row become one. A plain space followed by an ideographic one
        // becomes one plain space.
        Assert.Contains("text \"Creator\" = \"あ\u3000い\"", output);
        Assert.Contains("text \"Creator\" = \"a b\"", output);
    }

    [Fact]
    public void HandChangeResetsWeaponTypeTheHandDoesNotAllow()
    {
        using var p = new Project();
        p.Model("Fist", "fist.fbx", "fist.png");
        // The first pick of index 1 falls in slot 0's list, where index 1 is Dagger. Slot 1's list
        // lacks Dagger, so the popup falls back to Sword. Glove, picked next, is also in slot 0's
        // list, so it survives the change back.
        var output = p.Run(Project.MENU, "drop \"HERE\" Assets/Fist", "pick \"Weapon Type\" 1", "pick \"Equip Slot\" 1", "screen",
            "pick \"Weapon Type\" 1", "pick \"Equip Slot\" 0", "screen", () =>
            {
                // With slot 0 the preview model hangs under the character's right forearm bone.
                Assert.Equal("ch1:forearm_R", GameObject.Find("PrefabPreviewObject0").transform.parent.name);
            });
        Assert.Contains("popup \"Weapon Type\" = Sword (0 Sword, 1 Glove, 2 Shield)", output);
        Assert.Contains("popup \"Weapon Type\" = Glove (0 Sword, 1 Dagger", output);
    }

    [Fact]
    public void BodySlotReplacesCharacterMeshUntilClosed()
    {
        using var p = new Project();
        p.Model("Shirt", "shirt.fbx", "shirt.png");
        var model = AssetDatabase.LoadAssetAtPath<GameObject>("Assets/Shirt/shirt.fbx");
        var renderer = model.AddComponent<SkinnedMeshRenderer>();
        renderer.sharedMesh = new Mesh();
        renderer.sharedMaterial = new Material();
        // The character's body mesh is the first SkinnedMeshRenderer under its object.
        Mesh Body() => GameObject.Find("pc01_m_prefab").GetComponentsInChildren<SkinnedMeshRenderer>()[0].sharedMesh;
        Mesh own = null;
        // Slot 3 puts the shirt's own mesh on the body. After close, the body holds a mesh named
        // ch1:body(Clone) again.
        p.Run(Project.MENU, () => { own = Body(); }, "drop \"HERE\" Assets/Shirt", "pick \"Equip Slot\" 3",
            () => Assert.Same(renderer.sharedMesh, Body()), "close", () => Assert.Equal("ch1:body(Clone)", Body().name));
        // That restored mesh is a new instance, not the one seen when the window opened.
        Assert.NotSame(own, Body());
    }

    [Fact]
    public void MetadataTextSetsPerLanguage()
    {
        // An empty string passes. English rejects accented letters and emoji.
        Assert.True(UgcMetadataText.ValidateEnglish(""));
        Assert.True(UgcMetadataText.ValidateEnglish("Iron Sword ~!"));
        Assert.False(UgcMetadataText.ValidateEnglish("Café"));
        Assert.False(UgcMetadataText.ValidateEnglish("Sword 😀"));
        // Japanese accepts kanji, kana, the ideographic space, full-width punctuation and ASCII,
        // but not Hangul. Chinese rejects kana.
        Assert.True(UgcMetadataText.ValidateJapanese("鉄の剣　カタナ！ok"));
        Assert.False(UgcMetadataText.ValidateJapanese("검"));
        Assert.True(UgcMetadataText.ValidateChinese("鐵劍，好"));
        Assert.False(UgcMetadataText.ValidateChinese("鉄のカタナ"));
        // The all-language set accepts ASCII mixed with Japanese but still rejects a diaeresis
        // letter.
        Assert.True(UgcMetadataText.ValidateAllLang("Me 鉄の剣"));
        Assert.False(UgcMetadataText.ValidateAllLang("Zoë"));
    }

    [Fact]
    public void PackagedataMissingOrUnreadableIsInvalid()
    {
        using var p = new Project();
        p.Model("Out", "metadata.json");
        // metadata.json alone is not enough: without packagedata the folder is invalid.
        Assert.False(UgcEquipmentExporter.IsValidDirectoryFiles("Assets/Out"));
        File.WriteAllText("Assets/Out/packagedata", "not encrypted");
        // A packagedata file whose content can't be read back also leaves the folder invalid.
        Assert.False(UgcEquipmentExporter.IsValidDirectoryFiles("Assets/Out"));
    }
}
