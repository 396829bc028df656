/*
 * Prepares an equipment model for export in a Unity editor window. From a dropped asset directory
 * it picks the first FBX and a matching PNG or TGA texture, imports the model at a fixed scale,
 * attaches it to two preview characters in play mode, and renders it for a rotatable preview and a
 * thumbnail. A drop runs SearchAssets, LoadMetadata, LoadThumbnail, LoadModel, SetPreviewCamera
 * and RenderPrefabPreview in that order, each reading fields the previous step set. Export
 * validates text and model limits, then zips a unitypackage, rewritten metadata JSON, the
 * thumbnail and an encrypted list of file hashes that IsValidDirectoryFiles can later check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEditor;
using UnityEngine;
using UnityEngine.Rendering;
using Unity.Plastic.Newtonsoft.Json;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Linq;

/// <summary>
/// One window instance is tracked through the static m_window; Init focuses it instead of opening a
/// second one, and OnDisable clears it so the next menu call creates a fresh window.
/// </summary>
public class UgcEquipmentExporter : EditorWindow
{
    /// <summary>
    /// Stamped into the metadata on every SaveMetadata call and shown at the top right of the
    /// window.
    /// </summary>
    public const string PLUGIN_VERSION = "1.0.2";

    /// <summary>
    /// The working directory is concatenated directly after "Assets" in ExportModelPackage, so its
    /// leading and trailing slashes are needed to form a valid staging path.
    /// </summary>
    const string WORKING_DIR = "/ObbeVo/";
    const string SCENE_PATH = "Assets/ObbeVo/UgcEquipmentExporter.unity";
    const string EXPORT_PACKAGE_NAME = "ZennenixMakerEquipment";

    /// <summary>
    /// Both file names are resolved relative to the dropped directory. THUMBNAIL_PATH is also used
    /// by SearchAssets to keep the captured thumbnail out of the texture candidates.
    /// </summary>
    const string METADATA_PATH = "UgcEquipment.json";
    const string THUMBNAIL_PATH = "UgcEquipment.png";

    /// <summary>
    /// Staging root for the copied FBX and texture: ExportModelPackage appends the user id and the
    /// FBX name without extension, then prefixes "Assets".
    /// </summary>
    const string PACKAGE_DIR = WORKING_DIR + "ugc_obj/";
    /// <summary>
    /// These start with a slash because they are appended straight to the temporary export
    /// directory path.
    /// </summary>
    const string EXPORT_THUMBNAIL_PATH = "/thumbnail.png";
    const string EXPORT_METADATA_JSON = "/metadata.json";

    /// <summary>
    /// Checked by CheckFBX, which sums triangles over every MeshFilter and SkinnedMeshRenderer and
    /// material slots over every Renderer in the asset.
    /// </summary>
    const int MAX_POLYGON_COUNT = 2000;
    const int MAX_MATERIAL_COUNT = 1;

    /// <summary>
    /// CheckTexture requires both width and height to be at most this value, so a 512x256 texture
    /// passes and a 1024x512 one fails.
    /// </summary>
    const int MAX_TEXTURE_SIZE = 512;

    /// <summary>
    /// Compared against the bounds of the instance imported at IMPORT_SCALE. The error messages
    /// divide by IMPORT_SCALE, so these limits are reported as 96/320 = 0.300 for the side sum and
    /// 64/320 = 0.200 for the longest side.
    /// </summary>
    const float MAX_BOUNDS_SIZE_SUM = 96f;
    const float MAX_BOUNDS_SIZE_EDGE = 64f;
    /// <summary>
    /// The minimum lengths are checked in ValidateExport after whitespace is removed. The maximum
    /// lengths are enforced while typing, because TextFieldWithUndo truncates. The Japanese limits
    /// are also passed for the Traditional Chinese fields.
    /// </summary>
    const int MIN_METADATA_LEN_NAME = 1;
    const int MAX_METADATA_LEN_NAME = 24;
    const int MIN_METADATA_LEN_NAME_JA = 1;
    const int MAX_METADATA_LEN_NAME_JA = 12;
    const int MAX_METADATA_LEN_CREATOR = 30;
    const int MIN_METADATA_LEN_COMMENT = 2;
    const int MAX_METADATA_LEN_COMMENT = 100;
    const int MAX_METADATA_LEN_COMMENT_JA = 50;
    const int MIN_METADATA_LEN = 1;

    /// <summary>
    /// Stays empty until a directory is dropped. LoadMetadata skips writing a default file while it
    /// is empty, and the Save Metadata button does nothing in that state.
    /// </summary>
    private string m_metadataTempPath = string.Empty;

    private DefaultAsset m_modelDirectoryAsset = null;

    private string m_fbxPath = string.Empty;
    private string m_texturePath = string.Empty;
    private string m_thumbnailPath = string.Empty;

    /// <summary>
    /// Serialized so that Undo.RecordObject(this) in TextFieldWithUndo captures the metadata text.
    /// The private path strings have no such attribute.
    /// </summary>
    [SerializeField] private UgcEquipmentMetadata m_metadata;

    /// <summary>
    /// The selected thumbnail is loaded from disk and is null until one exists. The preview texture
    /// is replaced on every render, and RenderPrefabPreview destroys the old one first. The default
    /// texture is drawn while no thumbnail is selected.
    /// </summary>
    private Texture m_thumbnailSelectedTex = null;
    private Texture m_previewTex = null;
    private Texture m_thumbnailDefaultTex = null;

    /// <summary>
    /// Multipliers for mouse deltas in the preview: one degree of rotation per pixel, 0.1 units of
    /// panning per pixel, and 0.2 units of depth per scroll-wheel step.
    /// </summary>
    private float m_rotationSpeed = 1f;
    private float m_moveSpeed = 0.1f;
    private float m_zoomSpeed = 0.2f;

    private bool m_glowEffect = true;

    const string BUTTON_SELECT = "Select";
    const string MENU_TITLE = "UGC Equipment Exporter";

    /// <summary>
    /// Size in pixels of the preview rectangle and of both render textures, so a captured thumbnail
    /// is 360x360. IMPORT_SCALE is written to ModelImporter.globalScale in LoadModel.
    /// </summary>
    const int THUMBNAIL_SIZE_L = 360;
    const float IMPORT_SCALE = 320;

    /// <summary>
    /// A 1x1 white texture that DrawBorder stretches into lines. OnGUI calls Initialize again when
    /// it is null.
    /// </summary>
    private Texture2D m_borderTexture;
    private Vector2 m_scrollPosition;

    /// <summary>
    /// Scene object names found by GameObject.Find. Index 0 and 1 here line up with m_idleAnime,
    /// the clip pairs in m_animeTable, m_previewModels and m_previewPrefabs.
    /// </summary>
    private static string[] m_previewModelName = { "pc01_f_prefab", "pc01_m_prefab" };
    /// <summary>
    /// Combined renderer bounds of the imported instance, computed in LoadModel and read by
    /// CheckFBX, SetPreviewCamera and ResetPreview, so those must run after a model is loaded.
    /// </summary>
    private Bounds m_bounds;

    /// <summary>
    /// m_prefab is the FBX instance that the preview camera renders. ResetPreview parents it under
    /// m_controlObj, whose transform the mouse handlers rotate and move.
    /// </summary>
    private GameObject m_prefab = null;
    private GameObject m_controlObj = null;

    /// <summary>
    /// The camera is found once by name and renders into m_renderTexture. When glow is on,
    /// m_tmpRenderTexture receives the result of blitting through the glow material.
    /// </summary>
    private Camera m_camera = null;
    private RenderTexture m_renderTexture = null;
    private RenderTexture m_tmpRenderTexture = null;

    /// <summary>
    /// Layer 0; SetPreviewCamera sets the culling mask to 1 &lt;&lt; 0 = 1, so the camera draws
    /// only objects on this layer.
    /// </summary>
    private const int PREVIEW_LAYER = 0;

    /// <summary>
    /// Created once as a GUID and kept in PlayerPrefs, so the same value is reused across sessions.
    /// It becomes one folder level in the staging path used by ExportModelPackage.
    /// </summary>
    private string m_UgcExporterUserId;
    private const string USER_ID_KEY = "UgcExporterUserId";

    private static UgcEquipmentExporter m_window;
    /// <summary>
    /// Countdown used by Update: ApplyCharaPose sets it to 2, Update decrements it each frame, and
    /// the re-render fires only when it reaches exactly zero. After that it keeps going negative,
    /// so it does not fire again until it is reset.
    /// </summary>
    private int m_forceRepaint;
    private bool m_applyPose;
    private AnimationClip m_animClip;
    private Material m_material;
    /// <summary>
    /// Local position, rotation and scale of the FBX instance right after instantiation.
    /// AttachEquipment reapplies them after reparenting each preview copy to a bone.
    /// </summary>
    private Vector3 m_transformPos;
    private Quaternion m_transformRot;
    private Vector3 m_transformScale;
    /// <summary>
    /// The slot applied by the previous AttachEquipment call. ResetBodyLeg uses it to decide
    /// whether a swapped body or leg mesh must be restored.
    /// </summary>
    private UgcEquipmentMetadata.EquipPoint m_prevPoint;
    /// <summary>
    /// Material of the first SkinnedMeshRenderer on the first character. ResetBodyLeg puts it back
    /// on both characters' body or leg renderer.
    /// </summary>
    private Material m_previewMaterial;
    /// <summary>
    /// Countdown like m_forceRepaint: set to 2 when characters are deactivated, and Update
    /// reactivates both characters when it reaches zero.
    /// </summary>
    private int m_forceNonActive;
    private const string PREVIEW_OBJECT_NAME = "PrefabPreviewObject";

    /// <summary>
    /// Menu entry: opens the exporter scene, creates or focuses the window, then switches the
    /// editor into play mode.
    /// </summary>
    [MenuItem("ZennenixMaker/UGC Equipment Exporter")]
    private static void Init()
    {
        // Short-circuits: when the user cancels the save prompt, the scene is not opened, but the
        // window is still shown and play mode is still entered.
        if (!EditorApplication.isPlaying && UnityEditor.SceneManagement.EditorSceneManager.SaveCurrentModifiedScenesIfUserWantsTo())
        {
            UnityEditor.SceneManagement.EditorSceneManager.OpenScene(SCENE_PATH);
        }

        if (m_window == null)
        {
            // CreateInstance runs OnEnable, which already sets m_window and calls Initialize
            // before Show.
            m_window = ScriptableObject.CreateInstance<UgcEquipmentExporter>();
            m_window.minSize = new Vector2(640, 980);
            m_window.Show();
        }
        else
        {
            UgcEquipmentExporter.m_window.Focus();
        }

        EditorApplication.isPlaying = true;
    }

    /// <summary>
    /// Unsubscribing before subscribing keeps exactly one play-mode handler when OnEnable runs more
    /// than once on the same window.
    /// </summary>
    private void OnEnable()
    {
        m_window = this;

        Initialize();

        EditorApplication.playModeStateChanged -= OnPlayModeStateChanged;
        EditorApplication.playModeStateChanged += OnPlayModeStateChanged;
    }

    /// <summary>
    /// Builds runtime state in dependency order: user id, border texture, clips, the glow material,
    /// then the scene characters. It requires the exporter scene to be loaded, because the
    /// characters are looked up by name and used without a null check.
    /// </summary>
    private void Initialize()
    {
        if (PlayerPrefs.HasKey(USER_ID_KEY))
        {
            m_UgcExporterUserId = PlayerPrefs.GetString(USER_ID_KEY);
        }
        else
        {
            m_UgcExporterUserId = System.Guid.NewGuid().ToString();
            PlayerPrefs.SetString(USER_ID_KEY, m_UgcExporterUserId);
        }

        m_borderTexture = new Texture2D(1, 1);
        m_borderTexture.SetPixel(0, 0, Color.white);
        m_borderTexture.Apply();

        m_thumbnailDefaultTex = AssetDatabase.LoadAssetAtPath<Texture>(
            "Assets/ObbeVo/ThumbnailNone.png");

        m_idleAnime[0] = AssetDatabase.LoadAssetAtPath<AnimationClip>(
            "Assets/ObbeVo/model_preview/char/pc01_f/pc01_f_idle.anim");
        m_idleAnime[1] = AssetDatabase.LoadAssetAtPath<AnimationClip>(
            "Assets/ObbeVo/model_preview/char/pc01_m/pc01_m_idle.anim");

        // The clip table is static, so it is filled only once per domain load. A clip is null when
        // its asset is missing.
        if (m_animeTable.Count == 0)
        {
            foreach (string typeName in Enum.GetNames(typeof(MotionType)))
            {
                MotionType motionType = (MotionType)Enum.Parse(typeof(MotionType), typeName);

                string file;
                if (m_fileTable.ContainsKey(motionType))
                {
                    file = m_fileTable[motionType];
                }
                else
                {
                    // Motions without an explicit file name use the lowercased enum name minus the
                    // prefix: MOTION_ATTACK07_R becomes "attack07_r", loaded from each character's
                    // folder with that character's file prefix.
                    file = typeName.ToLower().Replace("motion_", "");
                }

                AnimationClip clip1 = AssetDatabase.LoadAssetAtPath<AnimationClip>(
                    "Assets/ObbeVo/model_preview/char/pc01_f/pc01_f_" + file + ".anim");
                AnimationClip clip2 = AssetDatabase.LoadAssetAtPath<AnimationClip>(
                    "Assets/ObbeVo/model_preview/char/pc01_m/pc01_m_" + file + ".anim");

                m_animeTable.Add(motionType, new AnimationClip[] { clip1, clip2 });
            }
        }

        m_material = AssetDatabase.LoadAssetAtPath<Material>(
            "Assets/ObbeVo/Resources/PostEffectGlow.mat");

        for (int i = 0; i < m_previewModelName.Length; i++)
        {
            m_previewModels[i] = GameObject.Find(m_previewModelName[i]);

            // Copies of the original body and leg meshes are cached under renderer name plus
            // character index, such as "ch1:body0", so ResetBodyLeg can undo the swap made by
            // AttachEquipment.
            foreach (var smr in m_previewModels[i].GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                if (smr.name == m_attachPoints[UgcEquipmentMetadata.EquipPoint.body]
                    || smr.name == m_attachPoints[UgcEquipmentMetadata.EquipPoint.leg])
                {
                    m_previewModelMesh[smr.name + i.ToString()] = Instantiate<Mesh>(smr.sharedMesh);
                }
            }

            Animation anime = m_previewModels[i].GetComponent<Animation>();
            // Only the first AnimationState is handled: its clip is replaced by the idle clip,
            // which is played, and the break leaves the loop right after the collection changes. A
            // character with no states keeps its animation unchanged.
            foreach (AnimationState state in anime)
            {
                anime.RemoveClip(state.clip);
                anime.AddClip(m_idleAnime[i], m_idleAnime[i].name);

                anime.clip = m_idleAnime[i];
                anime.Play(m_idleAnime[i].name);
                break;
            }
        }

        m_previewMaterial = m_previewModels[0].GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial;
        // Returns null here unless a model is already loaded, since RenderPrefabPreview needs
        // m_prefab.
        m_previewTex = RenderPrefabPreview();

        Repaint();
    }

    private void OnGUI()
    {
        // Rebuilds runtime state when the border texture is missing. LoadMetadata with an empty
        // path creates blank metadata without writing any file.
        if (m_borderTexture == null)
        {
            Initialize();
        }

        if (m_metadata == null)
        {
            LoadMetadata();
        }

        m_scrollPosition = EditorGUILayout.BeginScrollView(m_scrollPosition);

        using (var horizontalScope = new GUILayout.HorizontalScope())
        {
            GUILayout.FlexibleSpace();
            GUILayout.Label("Version:" + UgcEquipmentExporter.PLUGIN_VERSION);
        }

        using (var horizontalScopeH = new GUILayout.HorizontalScope())
        {
            GUILayout.Label("3D Model", EditorStyles.boldLabel);

            GUILayout.FlexibleSpace();
            if (GUILayout.Button(new GUIContent("Help", EditorGUIUtility.IconContent("_help").image)))
            {
                OpenHelpDialog();
            }
        }

        // Narrows the label width to the width of "Directory" for the three path rows; the
        // original width is restored after the texture row.
        var originLabelWidth = EditorGUIUtility.labelWidth;
        EditorGUIUtility.labelWidth = new GUIStyle(GUI.skin.label).CalcSize(new GUIContent("Directory")).x;

        var buttonWidth = new GUIStyle(GUI.skin.button).CalcSize(new GUIContent(BUTTON_SELECT)).x;

        var dropArea = GUILayoutUtility.GetRect(0.0f, 50.0f, GUILayout.ExpandWidth(true));
        var originalColor = GUI.backgroundColor;
        {
            GUI.backgroundColor = Color.blue;
            var style = new GUIStyle(GUI.skin.box);
            style.normal.textColor = Color.white;
            style.richText = true;
            GUI.Box(dropArea, "\n<b>Drag & Drop the model asset directory HERE.</b>", style);
        }

        GUI.backgroundColor = originalColor;

        // DragUpdated only shows the copy cursor. DragPerform takes the first dragged object and
        // continues only for a DefaultAsset with a non-empty asset path that is a directory.
        if (dropArea.Contains(Event.current.mousePosition))
        {
            switch (Event.current.type)
            {
                case EventType.DragUpdated:
                    {
                        DragAndDrop.visualMode = DragAndDropVisualMode.Copy;
                        Event.current.Use();
                        break;
                    }

                case EventType.DragPerform:
                    {
                        DragAndDrop.AcceptDrag();
                        var objectReferences = DragAndDrop.objectReferences;

                        if (objectReferences.Length != 0)
                        {
                            var directoryAsset = objectReferences[0] as DefaultAsset;
                            if (directoryAsset == null)
                            {
                                break;
                            }

                            // Cleared before the directory test, so dropping a DefaultAsset that
                            // is not a folder leaves no directory selected.
                            m_modelDirectoryAsset = null;
                            var path = AssetDatabase.GetAssetPath(directoryAsset);

                            if (string.IsNullOrEmpty(path))
                            {
                                break;
                            }

                            if (File.GetAttributes(path).HasFlag(FileAttributes.Directory))
                            {
                                m_modelDirectoryAsset = directoryAsset;
                                // This order matters: SearchAssets sets the paths LoadModel
                                // imports, LoadModel sets the bounds SetPreviewCamera frames, and
                                // the render needs both the camera and the model.
                                SearchAssets(path);

                                m_metadataTempPath = string.Format("{0}/{1}", path, METADATA_PATH);
                                LoadMetadata();

                                m_thumbnailPath = string.Format("{0}/{1}", path, THUMBNAIL_PATH);
                                LoadThumbnail();

                                LoadModel();

                                SetPreviewCamera();
                                m_previewTex = RenderPrefabPreview();
                            }
                        }

                        DragAndDrop.activeControlID = 0;
                        Event.current.Use();
                        Repaint();

                        break;
                    }
            }
        }

        using (var horizontalScope = new GUILayout.HorizontalScope())
        {
            string path = string.Empty;
            if (m_modelDirectoryAsset != null)
            {
                path = AssetDatabase.GetAssetPath(m_modelDirectoryAsset);
            }

            // 任意のディレクトリを選択しないようにReadOnly
            EditorGUI.BeginDisabledGroup(true);
            // Shows the dropped directory read-only; choosing a directory is only possible by
            // dropping.
            EditorGUILayout.TextField("Directory ", path, GUILayout.ExpandWidth(true));
            EditorGUI.EndDisabledGroup();
        }

        using (var horizontalScope = new GUILayout.HorizontalScope())
        {
            // Text typed into this field changes the path but does not reload the model; only the
            // Select button triggers LoadModel and a re-render.
            m_fbxPath = TextFieldWithUndo("FBX ", m_fbxPath, 1024, GUILayout.ExpandWidth(true));

            if (GUILayout.Button(BUTTON_SELECT, GUILayout.Width(buttonWidth)))
            {
                var temp = m_fbxPath;

                // OpenFilePanel returns an absolute path, or an empty string on cancel. The
                // Replace turns a path under Application.dataPath into an "Assets/..." path that
                // AssetDatabase can load, and cancelling restores the previous value.
                m_fbxPath = EditorUtility.OpenFilePanel("Choose a FBX file", Path.GetDirectoryName(m_fbxPath), "fbx");
                m_fbxPath = m_fbxPath.Replace(Application.dataPath, "Assets");
                if (string.IsNullOrEmpty(m_fbxPath))
                {
                    m_fbxPath = temp;
                }

                if (temp != m_fbxPath)
                {
                    LoadModel();

                    SetPreviewCamera();
                    m_previewTex = RenderPrefabPreview();
                    Repaint();
                }
            }
        }

        using (var horizontalScope = new GUILayout.HorizontalScope())
        {
            m_texturePath = TextFieldWithUndo("Texture ", m_texturePath, 1024, GUILayout.ExpandWidth(true));

            if (GUILayout.Button(BUTTON_SELECT, GUILayout.Width(buttonWidth)))
            {
                var temp = m_texturePath;

                // The filter accepts the same png and tga extensions that SearchAssets collects.
                m_texturePath = EditorUtility.OpenFilePanel("Choose a Texture file",
                    Path.GetDirectoryName(m_texturePath), "png,tga");
                m_texturePath = m_texturePath.Replace(Application.dataPath, "Assets");
                if (string.IsNullOrEmpty(m_texturePath))
                {
                    m_texturePath = temp;
                }

                if (temp != m_texturePath)
                {
                    LoadModel();

                    SetPreviewCamera();
                    m_previewTex = RenderPrefabPreview();
                    Repaint();
                }
            }
        }

        EditorGUIUtility.labelWidth = originLabelWidth;

        using (var horizontalScope = new EditorGUILayout.HorizontalScope())
        {
            GUILayout.Label("", GUILayout.Width(5));

            var rect = GUILayoutUtility.GetRect(THUMBNAIL_SIZE_L, THUMBNAIL_SIZE_L);
            var e = Event.current;
            // Mouse input in the preview is handled only over the preview rectangle and only once
            // a model instance exists.
            if (rect.Contains(e.mousePosition) && m_prefab != null)
            {
                bool isMouseDrag = false;

                // Left drag rotates around world Y and X. For example, a drag of 10 pixels to the
                // right turns the control object by -10 degrees around Y. Ctrl+left is excluded
                // here because it pans further below.
                if ((e.type == EventType.MouseDrag && e.button == 0 && !e.control))
                {
                    float deltaX = e.delta.x * m_rotationSpeed;
                    float deltaY = e.delta.y * m_rotationSpeed;

                    if (deltaX != 0.0f || deltaY != 0.0f)
                    {
                        m_controlObj.transform.Rotate(Vector3.up, -deltaX, Space.World);
                        m_controlObj.transform.Rotate(Vector3.right, -deltaY, Space.World);

                        isMouseDrag = true;
                    }
                }

                // Right drag rolls around world Z and tilts around X; Ctrl+right is excluded here
                // because it zooms instead.
                if ((e.type == EventType.MouseDrag && e.button == 1 && !e.control))
                {
                    float deltaX = e.delta.x * m_rotationSpeed;
                    float deltaY = e.delta.y * m_rotationSpeed;

                    if (deltaX != 0.0f || deltaY != 0.0f)
                    {
                        m_controlObj.transform.Rotate(Vector3.forward, deltaX, Space.World);
                        m_controlObj.transform.Rotate(Vector3.right, -deltaY, Space.World);

                        isMouseDrag = true;
                    }
                }

                // Zoom moves the control object along Z; with the camera looking down +Z, a
                // positive wheel delta pushes the model away.
                if ((e.type == EventType.ScrollWheel)
                    || (e.type == EventType.MouseDrag && e.button == 1 && e.control))
                {
                    float deltaY = e.delta.y * m_zoomSpeed;
                    if (deltaY != 0.0f)
                    {
                        Vector3 pos = m_controlObj.transform.position;
                        pos.z += deltaY;
                        m_controlObj.transform.position = pos;

                        isMouseDrag = true;
                    }
                }

                // Panning adds X and subtracts Y because GUI coordinates grow downward while world
                // Y grows upward.
                if ((e.type == EventType.MouseDrag && e.button == 2)
                    || (e.type == EventType.MouseDrag && e.button == 0 && e.control))
                {
                    float deltaX = e.delta.x * m_moveSpeed;
                    float deltaY = e.delta.y * m_moveSpeed;

                    if (deltaX != 0.0f || deltaY != 0.0f)
                    {
                        Vector3 pos = m_controlObj.transform.position;
                        pos.x += deltaX;
                        pos.y += -deltaY;
                        m_controlObj.transform.position = pos;

                        isMouseDrag = true;
                    }
                }

                // Re-renders only when a handler changed the transform, so plain mouse moves do
                // not allocate new textures.
                if (isMouseDrag)
                {
                    m_previewTex = RenderPrefabPreview();
                    Repaint();
                }
            }

            DrawBorder(rect, 1);
            if (m_previewTex != null)
            {
                GUI.DrawTexture(rect, m_previewTex, ScaleMode.ScaleToFit);
            }

            GUILayout.Label("", GUILayout.Width(0));

            using (new EditorGUILayout.VerticalScope())
            {
                using (new EditorGUILayout.HorizontalScope())
                {
                    if (GUILayout.Button("Capture as thumbnail"))
                    {
                        CapturePreview();
                    }

                    GUILayout.FlexibleSpace();
                }

                using (new EditorGUILayout.HorizontalScope())
                {
                    if (GUILayout.Button("Reset"))
                    {
                        ResetPreview();
                        m_previewTex = RenderPrefabPreview();
                        Repaint();
                    }

                    GUILayout.FlexibleSpace();
                }

                // The toggle affects only the window preview; CapturePreview renders with mode 1,
                // which always applies glow.
                bool newGlowEffect = EditorGUILayout.ToggleLeft("Glow Effect", m_glowEffect);
                if (newGlowEffect != m_glowEffect)
                {
                    m_glowEffect = newGlowEffect;
                    m_previewTex = RenderPrefabPreview();
                }

                GUILayout.Space(5);

                GUILayout.Label("Rotate XY: Left Drag");
                GUILayout.Label("Rotate YZ: Right Drag");
                GUILayout.Label("Move: Middle Drag , Ctrl+Left Drag");
                GUILayout.Label("Zoom: Wheel , Ctrl+Right Drag");

                GUILayout.Space(10);

                // Pose is only offered for body and leg slots, and ApplyCharaPose runs only when
                // the toggle actually flips.
                EditorGUI.BeginDisabledGroup(!(m_metadata.UGC_EQUIP_POINT1 == UgcEquipmentMetadata.EquipPoint.body
                                               || m_metadata.UGC_EQUIP_POINT1 ==
                                               UgcEquipmentMetadata.EquipPoint.leg));

                var oldApplyPose = m_applyPose;
                m_applyPose = EditorGUILayout.ToggleLeft("Apply Pose (BODY,LEG only)", m_applyPose);
                if (oldApplyPose != m_applyPose)
                {
                    ApplyCharaPose(m_applyPose);
                }

                EditorGUI.EndDisabledGroup();
            }

            GUILayout.FlexibleSpace();
        }

        EditorGUILayout.Space(10f);

        GUILayout.Label("Metadata", EditorStyles.boldLabel);
        {
            EditorGUIUtility.labelWidth = 204.0f;
            // Sizes the name fields to fit 24 of the wide 'W' character plus the label and
            // padding, so the longest allowed name fits.
            var width = GUI.skin.textField.CalcSize(new GUIContent(new string('W', MAX_METADATA_LEN_NAME))).x +
                        EditorGUIUtility.labelWidth + GUI.skin.textField.padding.left;
            m_metadata.UGC_NAME_EN = TextFieldWithUndo("Name English", m_metadata.UGC_NAME_EN, MAX_METADATA_LEN_NAME,
                GUILayout.Width(width));
            m_metadata.UGC_NAME_JA = TextFieldWithUndo("Name Japanese(Optional)", m_metadata.UGC_NAME_JA,
                MAX_METADATA_LEN_NAME_JA, GUILayout.Width(width));
            m_metadata.UGC_NAME_ZH_TW = TextFieldWithUndo("Name Trad.Chinese(Optional)", m_metadata.UGC_NAME_ZH_TW,
                MAX_METADATA_LEN_NAME_JA, GUILayout.Width(width));

            m_metadata.UGC_COMMENT_EN = TextFieldWithUndo("Comment English", m_metadata.UGC_COMMENT_EN,
                MAX_METADATA_LEN_COMMENT, GUILayout.ExpandWidth(true));
            m_metadata.UGC_COMMENT_JA = TextFieldWithUndo("Comment Japanese(Optional)", m_metadata.UGC_COMMENT_JA,
                MAX_METADATA_LEN_COMMENT_JA, GUILayout.ExpandWidth(true));
            m_metadata.UGC_COMMENT_ZH_TW = TextFieldWithUndo("Comment Trad.Chinese(Optional)",
                m_metadata.UGC_COMMENT_ZH_TW, MAX_METADATA_LEN_COMMENT_JA, GUILayout.ExpandWidth(true));

            m_metadata.UGC_CREATOR =
                TextFieldWithUndo("Creator", m_metadata.UGC_CREATOR, MAX_METADATA_LEN_CREATOR,
                    GUILayout.ExpandWidth(true));

            var oldPoint = m_metadata.UGC_EQUIP_POINT1;
            m_metadata.UGC_EQUIP_POINT1 = UnformattedEnumPopup("Equip Slot", m_metadata.UGC_EQUIP_POINT1);

            EditorGUI.indentLevel++;

            var oldType = m_metadata.UGC_WEAPON_TYPE;
            switch (m_metadata.UGC_EQUIP_POINT1)
            {
                // When the stored weapon type is not one of the right-hand types, it falls back to
                // sword before the popup. The casts between the enums depend on them sharing
                // numeric values.
                case UgcEquipmentMetadata.EquipPoint.r_hand:
                {
                    if (!Enum.IsDefined(typeof(UgcEquipmentMetadata.WeaponTypesRight),
                        (UgcEquipmentMetadata.WeaponTypesRight)m_metadata.UGC_WEAPON_TYPE))
                    {
                        m_metadata.UGC_WEAPON_TYPE = UgcEquipmentMetadata.WeaponTypes.sword;
                    }

                    using (var horizontalScope = new EditorGUILayout.HorizontalScope())
                    {
                        var value = UnformattedEnumPopup("Weapon Type",
                            (UgcEquipmentMetadata.WeaponTypesRight)m_metadata.UGC_WEAPON_TYPE);
                        m_metadata.UGC_WEAPON_TYPE = (UgcEquipmentMetadata.WeaponTypes)value;

                    }

                    break;
                }
                // Same as the right-hand case, limited to left-hand types. Other slots show no
                // weapon popup and keep whatever weapon type was stored before.
                case UgcEquipmentMetadata.EquipPoint.l_hand:
                {
                    if (!Enum.IsDefined(typeof(UgcEquipmentMetadata.WeaponTypesLeft),
                        (UgcEquipmentMetadata.WeaponTypesLeft)m_metadata.UGC_WEAPON_TYPE))
                    {
                        m_metadata.UGC_WEAPON_TYPE = UgcEquipmentMetadata.WeaponTypes.sword;
                    }

                    using (var horizontalScope = new EditorGUILayout.HorizontalScope())
                    {
                        var value = UnformattedEnumPopup("Weapon Type",
                            (UgcEquipmentMetadata.WeaponTypesLeft)m_metadata.UGC_WEAPON_TYPE);
                        m_metadata.UGC_WEAPON_TYPE = (UgcEquipmentMetadata.WeaponTypes)value;
                    }

                    break;
                }
            }

            using (var horizontalScope = new EditorGUILayout.HorizontalScope())
            {
                GUILayout.Space(208.0f);
                if (GUILayout.Button(
                    new GUIContent("Play attack motion　", EditorGUIUtility.IconContent("PlayButton").image)))
                {
                    // Attack motions play only in play mode, so the button switches play mode on
                    // before cycling to the next motion.
                    if (!EditorApplication.isPlaying)
                    {
                        EditorApplication.isPlaying = true;
                    }

                    changeCharaMotion(m_metadata.UGC_WEAPON_TYPE);
                }

                GUILayout.FlexibleSpace();
            }

            EditorGUI.indentLevel--;

            EditorGUIUtility.labelWidth = originLabelWidth;

            // After both popups: the pose is re-evaluated on a slot change, the equipment is
            // reattached when the slot or the weapon type changes (the type decides hand or
            // forearm bone), and the motion is cycled on a type change.
            if (oldPoint != m_metadata.UGC_EQUIP_POINT1)
            {
                ApplyCharaPose(m_applyPose);
            }

            if ((oldPoint != m_metadata.UGC_EQUIP_POINT1) || (oldType != m_metadata.UGC_WEAPON_TYPE))
            {
                AttachEquipment(m_metadata.UGC_EQUIP_POINT1, m_metadata.UGC_WEAPON_TYPE);
            }

            if (oldType != m_metadata.UGC_WEAPON_TYPE)
            {
                changeCharaMotion(m_metadata.UGC_WEAPON_TYPE);
            }

            using (var horizontalScope = new EditorGUILayout.HorizontalScope())
            {
                // The click is ignored without any message when no directory has been dropped,
                // because there is no metadata path to write to.
                if (GUILayout.Button("Save Metadata") && !string.IsNullOrEmpty(m_metadataTempPath))
                {
                    SaveMetadata();
                    EditorUtility.DisplayDialog("Complete", "Metadata Saved.", "OK");
                }

                GUILayout.FlexibleSpace();
            }
        }

        EditorGUILayout.Space(10f);

        GUILayout.Label("Thumbnail", EditorStyles.boldLabel);

        using (var horizontalScope = new EditorGUILayout.HorizontalScope())
        {
            GUILayout.Label("", GUILayout.Width(5));

            // Falls back to the placeholder image until a thumbnail has been captured or found in
            // the dropped directory.
            var thumbnailTex = m_thumbnailDefaultTex;
            if (m_thumbnailSelectedTex != null)
            {
                thumbnailTex = m_thumbnailSelectedTex;
            }

            Rect r = GUILayoutUtility.GetRect(120, 120);
            DrawBorder(r, 1);

            GUI.DrawTexture(r, thumbnailTex, ScaleMode.ScaleToFit);

            GUILayout.Label("", GUILayout.Width(0));

            using (new GUILayout.VerticalScope())
            {
                using (new EditorGUILayout.HorizontalScope())
                {
                    if (GUILayout.Button("Clear"))
                    {
                        ClearThumbnail();
                    }

                    GUILayout.FlexibleSpace();
                }

                GUILayout.Label("(Glow effects are forced on.)");
            }

            GUILayout.FlexibleSpace();
        }

        EditorGUILayout.Space(10f);

        GUILayout.Label("Export", EditorStyles.boldLabel);
        string exportPath = string.Empty;

        using (var horizontalScope = new EditorGUILayout.HorizontalScope())
        {
            if (GUILayout.Button(new GUIContent("Validate & Export to zip",
                EditorGUIUtility.IconContent("SaveAs").image)))
            {
                // ValidateExport returns an empty string on success, or newline-separated errors
                // that are shown together in one dialog.
                var ret = ValidateExport();

                if (string.IsNullOrEmpty(ret))
                {
                    exportPath = ExecuteExport();
                    EditorUtility.DisplayDialog("Complete", "Exported\n" + exportPath, "OK");
                }
                else
                {
                    EditorUtility.DisplayDialog("Error", ret, "OK");
                }
            }

            GUILayout.FlexibleSpace();
        }

        EditorGUILayout.EndScrollView();

        // Opens the folder that contains the zip through the shell, only during the GUI pass in
        // which an export just finished.
        if (!string.IsNullOrEmpty(exportPath))
        {
            System.Diagnostics.Process.Start(
                new System.Diagnostics.ProcessStartInfo(Path.GetDirectoryName(exportPath)) { UseShellExecute = true });
        }
    }

    /// <summary>
    /// Reads the metadata JSON from the dropped directory. If the file is missing, it creates
    /// default metadata and writes it there, except while no directory is set. A parse result of
    /// null also falls back to defaults.
    /// </summary>
    private void LoadMetadata()
    {
        string metaPath = m_metadataTempPath;

        if (File.Exists(metaPath))
        {
            string json = File.ReadAllText(metaPath);
            m_metadata = JsonUtility.FromJson<UgcEquipmentMetadata>(json);

            if (m_metadata == null)
            {
                m_metadata = new UgcEquipmentMetadata();
            }
        }
        else
        {
            m_metadata = new UgcEquipmentMetadata();

            if (metaPath == string.Empty)
            {
                return;
            }

            string json = JsonUtility.ToJson(m_metadata, true);
            File.WriteAllText(metaPath, json);
        }
    }

    /// <summary>
    /// Copies the FBX and texture into a per-user staging folder under Assets and exports both as a
    /// unitypackage. For example, "Assets/M/Sword.fbx" is copied to "Assets" + PACKAGE_DIR + userId
    /// + "/Sword/Sword.fbx".
    /// </summary>
    private void ExportModelPackage(string exportDir)
    {
        string tempDirName = Path.GetFileName(exportDir);

        if (m_modelDirectoryAsset != null)
        {
            var names = new List<string>();

            string outputDir =
                "Assets" + PACKAGE_DIR + m_UgcExporterUserId + "/" + Path.GetFileNameWithoutExtension(m_fbxPath) + "/";
            if (!Directory.Exists(outputDir))
            {
                Directory.CreateDirectory(outputDir);
            }

            string filePath = outputDir + Path.GetFileName(m_fbxPath);
            // Copies overwrite earlier exports of the same FBX name. The Refresh call makes the
            // copied files known to the AssetDatabase before ExportPackage needs them as assets.
            File.Copy(m_fbxPath, filePath, true);
            names.Add(filePath);

            filePath = outputDir + Path.GetFileName(m_texturePath);
            File.Copy(m_texturePath, filePath, true);
            names.Add(filePath);

            AssetDatabase.Refresh();

            // Only the folder name of the temporary directory is used, a path relative to the
            // project root. That works because ExecuteExport creates the temporary directory
            // directly in the project root.
            string packageName = tempDirName + "/" + EXPORT_PACKAGE_NAME + ".unitypackage";
            AssetDatabase.ExportPackage(names.ToArray(), packageName, ExportPackageOptions.Recurse);
        }
    }

    /// <summary>
    /// Runs deferred work two frames after it was requested: a re-render after ApplyCharaPose, and
    /// reactivation of the characters deactivated by AttachEquipment or ResetBodyLeg.
    /// </summary>
    private void Update()
    {
        if (--m_forceRepaint == 0)
        {
            m_previewTex = RenderPrefabPreview();
            Repaint();
        }

        if (--m_forceNonActive == 0)
        {
            for (int i = 0; i < m_previewModels.Length; i++)
            {
                m_previewModels[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Stamps the plugin version, trims the text fields, writes indented JSON to the dropped
    /// directory and refreshes the AssetDatabase.
    /// </summary>
    private void SaveMetadata()
    {
        m_metadata.PLUGIN_VERSION = PLUGIN_VERSION;
        m_metadata.TrimString();

        string path = m_metadataTempPath;
        string json = JsonUtility.ToJson(m_metadata, true);

        File.WriteAllText(path, json);
        AssetDatabase.Refresh();
    }

    /// <summary>
    /// Saves first so the file on disk matches the edited metadata, then copies it line by line
    /// through FormatData. Lines for which FormatData returns an empty string are left out.
    /// </summary>
    private void CopyExportMetadata(string exportDir)
    {
        string srcPath = m_metadataTempPath;

        SaveMetadata();

        string exportPath = exportDir + EXPORT_METADATA_JSON;

        using (var reader = new StreamReader(srcPath))
        {
            using (var writer = new StreamWriter(exportPath))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var newLine = FormatData(line);
                    if (newLine != string.Empty)
                    {
                        writer.WriteLine(newLine);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rewrites one line of the indented JSON that JsonUtility produced. This works because each
    /// field sits on its own line and keeps its indentation and key in group 1, and it assumes the
    /// rewritten fields are never the last field in the object.
    /// </summary>
    private string FormatData(string line)
    {
        System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(line, @"(^\s*\""UGC_NAME_JA\""\s*:\s*)");
        if (m.Success)
        {
            if (!string.IsNullOrEmpty(m_metadata.UGC_NAME_JA))
            {
                return line;
            }

            // An empty optional name is replaced by the English one, escaped and quoted by
            // JsonConvert.ToString. For example, an empty Japanese name with English name "Blade"
            // becomes the key followed by "Blade",.
            line = m.Groups[1] + JsonConvert.ToString(m_metadata.UGC_NAME_EN) + ",";
            return line;
        }

        m = System.Text.RegularExpressions.Regex.Match(line, @"(^\s*\""UGC_NAME_ZH_TW\""\s*:\s*)");
        if (m.Success)
        {
            if (!string.IsNullOrEmpty(m_metadata.UGC_NAME_ZH_TW))
            {
                return line;
            }

            line = m.Groups[1] + JsonConvert.ToString(m_metadata.UGC_NAME_EN) + ",";
            return line;
        }

        m = System.Text.RegularExpressions.Regex.Match(line, @"(^\s*\""UGC_COMMENT_JA\""\s*:\s*)");
        if (m.Success)
        {
            if (!string.IsNullOrEmpty(m_metadata.UGC_COMMENT_JA))
            {
                return line;
            }

            // Empty optional comments fall back to the English comment the same way, always ending
            // with a comma.
            line = m.Groups[1] + JsonConvert.ToString(m_metadata.UGC_COMMENT_EN) + ",";
            return line;
        }

        m = System.Text.RegularExpressions.Regex.Match(line, @"(^\s*\""UGC_COMMENT_ZH_TW\""\s*:\s*)");
        if (m.Success)
        {
            if (!string.IsNullOrEmpty(m_metadata.UGC_COMMENT_ZH_TW))
            {
                return line;
            }

            line = m.Groups[1] + JsonConvert.ToString(m_metadata.UGC_COMMENT_EN) + ",";
            return line;
        }

        // Body, head, back, shoulder and leg slots all count as armor; only the two hand slots
        // keep a weapon category.
        bool isHandWeapon = (m_metadata.UGC_EQUIP_POINT1 == UgcEquipmentMetadata.EquipPoint.r_hand
                             || m_metadata.UGC_EQUIP_POINT1 == UgcEquipmentMetadata.EquipPoint.l_hand);

        // 武器の種類
        m = System.Text.RegularExpressions.Regex.Match(line, @"(^\s*\""UGC_WEAPON_TYPE\""\s*:\s*)(\d+)(.+)");
        // Turns the stored enum number into its uppercase name for hand slots, or "ARMOR"
        // otherwise, and keeps the rest of the line from group 3, such as the trailing comma.
        if (m.Success)
        {
            string weaponType = "ARMOR";

            if (isHandWeapon)
            {
                weaponType = Enum.GetName(
                    typeof(UgcEquipmentMetadata.WeaponTypes), int.Parse(m.Groups[2].ToString())).ToUpper();
            }

            line = m.Groups[1] + "\"" + weaponType + "\"" + m.Groups[3];
            return line;
        }

        // 装備の種類
        m = System.Text.RegularExpressions.Regex.Match(line, @"(^\s*\""UGC_EQUIP_TYPE\""\s*:\s*)");
        // The value is taken from the in-memory weapon type, not from the file, and the line
        // always ends with a comma.
        if (m.Success)
        {
            string equipType = "ARMOR";

            if (isHandWeapon)
            {
                equipType = Enum.GetName(typeof(UgcEquipmentMetadata.WeaponTypes), m_metadata.UGC_WEAPON_TYPE)
                    .ToUpper();
            }

            line = m.Groups[1] + "\"" + equipType + "\"" + ",";
            return line;
        }

        // 装備スロットの変換
        m = System.Text.RegularExpressions.Regex.Match(line, @"(^\s*\""UGC_EQUIP_POINT1\""\s*:\s*)(\d+)(.+)");
        // The slot number becomes its uppercase name, such as "R_HAND"; body and leg are renamed
        // "CHEST" and "LEGS".
        if (m.Success)
        {
            string name = Enum.GetName(typeof(UgcEquipmentMetadata.EquipPoint),
                int.Parse(m.Groups[2].ToString())).ToUpper();
            if (m_metadata.UGC_EQUIP_POINT1 == UgcEquipmentMetadata.EquipPoint.body)
            {
                name = "CHEST";
            }
            else if (m_metadata.UGC_EQUIP_POINT1 == UgcEquipmentMetadata.EquipPoint.leg)
            {
                name = "LEGS";
            }

            line = m.Groups[1] + "\"" + name + "\"" + m.Groups[3];
            return line;
        }

        // 装備部位の変換
        m = System.Text.RegularExpressions.Regex.Match(line, @"(^\s*\""UGC_EQUIP_ATTACH_ID1\""\s*:\s*)");
        // Built from the in-memory slot. A hand slot holding an arm-type weapon becomes "_ARM",
        // for example R_HAND becomes R_ARM, matching the forearm bone AttachEquipment uses for
        // those weapons.
        if (m.Success)
        {
            string name = Enum.GetName(typeof(UgcEquipmentMetadata.EquipPoint), m_metadata.UGC_EQUIP_POINT1)
                .ToUpper();

            if ((m_metadata.UGC_EQUIP_POINT1 == UgcEquipmentMetadata.EquipPoint.r_hand
                 && Enum.IsDefined(typeof(UgcEquipmentMetadata.WeaponTypesRightArm),
                     (UgcEquipmentMetadata.WeaponTypesRightArm)m_metadata.UGC_WEAPON_TYPE))
                || (m_metadata.UGC_EQUIP_POINT1 == UgcEquipmentMetadata.EquipPoint.l_hand
                    && Enum.IsDefined(typeof(UgcEquipmentMetadata.WeaponTypesLeftArm),
                        (UgcEquipmentMetadata.WeaponTypesLeftArm)m_metadata.UGC_WEAPON_TYPE)))
            {
                name = name.Replace("_HAND", "_ARM");
            }
            else if (m_metadata.UGC_EQUIP_POINT1 == UgcEquipmentMetadata.EquipPoint.body)
            {
                name = "CHEST";
            }
            else if (m_metadata.UGC_EQUIP_POINT1 == UgcEquipmentMetadata.EquipPoint.leg)
            {
                name = "LEGS";
            }

            line = m.Groups[1] + "\"" + name + "\"" + ",";
            return line;
        }

        // 捨てフラグ1
        m = System.Text.RegularExpressions.Regex.Match(line, @"(^\s*\""UGC_ARM_FLAG\""\s*:\s*)");
        // The arm flag line is left out of the exported file completely.
        if (m.Success)
        {
            return string.Empty;
        }

        // 捨てフラグ2
        m = System.Text.RegularExpressions.Regex.Match(line, @"(^\s*\""UGC_HEAD_FLAG\""\s*:\s*)(true|false)(.*)");
        // The boolean head flag is replaced by the string "0", whatever its value, and the rest of
        // the line is kept.
        if (m.Success)
        {
            line = m.Groups[1] + "\"0\"" + m.Groups[3];
            return line;
        }

        return line;
    }

    /// <summary>
    /// Only forgets the loaded texture; the PNG stays on disk, so LoadThumbnail would find it again
    /// on the next drop.
    /// </summary>
    void ClearThumbnail()
    {
        m_thumbnailSelectedTex = null;
        AssetDatabase.Refresh();
    }

    /// <summary>
    /// Loads the thumbnail only when the file exists; otherwise the field stays null and
    /// ValidateExport asks for a capture.
    /// </summary>
    void LoadThumbnail()
    {
        m_thumbnailSelectedTex = null;

        string assetPath = m_thumbnailPath.Replace(Application.dataPath, "Assets");

        if (File.Exists(m_thumbnailPath))
        {
            m_thumbnailSelectedTex = AssetDatabase.LoadAssetAtPath<Texture>(assetPath);
        }
    }

    /// <summary>
    /// Copies without overwrite, which is enough because ExecuteExport always passes a freshly
    /// created directory.
    /// </summary>
    private void CopyExportThumbnail(string exportDir)
    {
        string srcPath = m_thumbnailPath;
        string exportPath = exportDir + EXPORT_THUMBNAIL_PATH;

        File.Copy(srcPath, exportPath);
    }

    /// <summary>
    /// Collects every problem instead of stopping at the first, one per line, and drops the final
    /// newline. The CheckFBX and CheckTexture results are ignored here because their messages
    /// already carry the outcome.
    /// </summary>
    string ValidateExport()
    {
        var message = new System.Text.StringBuilder();

        if (m_modelDirectoryAsset == null)
        {
            message.Append("Error:Please Set Model Asset Directory");
            message.Append("\n");
        }

        if (string.IsNullOrEmpty(m_metadata.UGC_NAME_EN))
        {
            message.Append("Error:Please Input \"Name English\"");
            message.Append("\n");
        }
        else if (IsShortString(m_metadata.UGC_NAME_EN, MIN_METADATA_LEN_NAME))
        {
            message.Append("Error:Too short \"Name English\" (Min:" + MIN_METADATA_LEN_NAME.ToString() + ")");
            message.Append("\n");
        }

        if (!UgcMetadataText.ValidateEnglish(m_metadata.UGC_NAME_EN))
        {
            message.Append("Error:Invalid characters used in \"Name English\"");
            message.Append("\n");
        }

        if (string.IsNullOrEmpty(m_metadata.UGC_COMMENT_EN))
        {
            message.Append("Error:Please Input \"Comment English\"");
            message.Append("\n");
        }
        else if (IsShortString(m_metadata.UGC_COMMENT_EN, MIN_METADATA_LEN_COMMENT))
        {
            message.Append("Error:Too short \"Comment English\" (Min:" + MIN_METADATA_LEN_COMMENT.ToString() + ")");
            message.Append("\n");
        }

        if (!UgcMetadataText.ValidateEnglish(m_metadata.UGC_COMMENT_EN))
        {
            message.Append("Error:Invalid characters used in \"Comment English\"");
            message.Append("\n");
        }

        if (string.IsNullOrEmpty(m_metadata.UGC_CREATOR))
        {
            message.Append("Error:Please Input \"Creator\"");
            message.Append("\n");
        }
        else if (IsShortString(m_metadata.UGC_CREATOR, MIN_METADATA_LEN))
        {
            message.Append("Error:Too short \"Creator\" (Min:" + MIN_METADATA_LEN.ToString() + ")");
            message.Append("\n");
        }

        if (!UgcMetadataText.ValidateAllLang(m_metadata.UGC_CREATOR))
        {
            message.Append("Error:Invalid characters used in \"Creator\"");
            message.Append("\n");
        }

        // Optional

        if (!string.IsNullOrEmpty(m_metadata.UGC_NAME_JA) &&
            IsShortString(m_metadata.UGC_NAME_JA, MIN_METADATA_LEN_NAME_JA))
        {
            // Optional fields are checked for length only when not empty, but their character
            // check runs either way.
            message.Append("Error:Too short \"Name Japanese\" (Min:" + MIN_METADATA_LEN_NAME_JA.ToString() +
                           " or Empty)\n");
        }

        if (!UgcMetadataText.ValidateJapanese(m_metadata.UGC_NAME_JA))
        {
            message.Append("Error:Invalid characters used in \"Name Japanese\"");
            message.Append("\n");
        }

        if (!string.IsNullOrEmpty(m_metadata.UGC_NAME_ZH_TW) &&
            IsShortString(m_metadata.UGC_NAME_ZH_TW, MIN_METADATA_LEN_NAME_JA))
        {
            message.Append("Error:Too short \"Name Trad.Chinese\" (Min:" + MIN_METADATA_LEN_NAME_JA.ToString() +
                           " or Empty)\n");
        }

        if (!UgcMetadataText.ValidateChinese(m_metadata.UGC_NAME_ZH_TW))
        {
            message.Append("Error:Invalid characters used in \"Name Trad.Chinese\"");
            message.Append("\n");
        }

        if (!string.IsNullOrEmpty(m_metadata.UGC_COMMENT_JA) &&
            IsShortString(m_metadata.UGC_COMMENT_JA, MIN_METADATA_LEN_COMMENT))
        {
            message.Append("Error:Too short \"Comment Japanese\" (Min:" + MIN_METADATA_LEN_COMMENT.ToString() +
                           " or Empty)\n");
        }


        if (!UgcMetadataText.ValidateJapanese(m_metadata.UGC_COMMENT_JA))
        {
            message.Append("Error:Invalid characters used in \"Comment Japanese\"");
            message.Append("\n");
        }

        if (!string.IsNullOrEmpty(m_metadata.UGC_COMMENT_ZH_TW) &&
            IsShortString(m_metadata.UGC_COMMENT_ZH_TW, MIN_METADATA_LEN_COMMENT))
        {
            message.Append("Error:Too short \"Comment Trad.Chinese\" (Min:" + MIN_METADATA_LEN_COMMENT.ToString() +
                           " or Empty)\n");
        }

        if (!UgcMetadataText.ValidateChinese(m_metadata.UGC_COMMENT_ZH_TW))
        {
            message.Append("Error:Invalid characters used in \"Comment Trad.Chinese\"");
            message.Append("\n");
        }

        if (m_thumbnailSelectedTex == null)
        {
            message.Append("Error:Please Capture Thumbnail");
            message.Append("\n");
        }

        if (m_fbxPath == string.Empty)
        {
            message.Append("Error:Please Input FBX Path");
            message.Append("\n");
        }
        else
        {
            CheckFBX(message);
        }

        if (m_texturePath == string.Empty)
        {
            message.Append("Error:Please Input Texture Path");
            message.Append("\n");
        }
        else
        {
            CheckTexture(message);
        }

        // The EquipPoint member with value 0 counts as no slot chosen.
        if (m_metadata.UGC_EQUIP_POINT1 == 0)
        {
            message.Append("Error:Please Input Equip Slot");
            message.Append("\n");
        }

        string ret = message.ToString();
        if (!string.IsNullOrEmpty(ret))
        {
            ret = ret.Substring(0, ret.Length - 1);
        }

        return ret;
    }

    /// <summary>
    /// Whitespace is removed before counting. For example, " a " becomes "a" with length 1, which
    /// fails a minimum of 2.
    /// </summary>
    private bool IsShortString(string str, int min=MIN_METADATA_LEN)
    {
        str = System.Text.RegularExpressions.Regex.Replace(str, @"\s", "");
        return str.Length < min;
    }

    /// <summary>
    /// Builds the export in a randomly named folder in the project root and zips it to a fixed name
    /// there, replacing any previous zip. The package data file is written last so that it hashes
    /// the package, metadata and thumbnail.
    /// </summary>
    string ExecuteExport()
    {
        string tempDirPath = Application.dataPath + "/../" + Path.GetRandomFileName();
        string zipPath = Application.dataPath + "/../" + EXPORT_PACKAGE_NAME + ".zip";

        // Only top-level files are deleted, which covers what the export steps write into this
        // folder.
        if (Directory.Exists(tempDirPath))
        {
            foreach (var temp in Directory.GetFiles(tempDirPath))
            {
                File.Delete(temp);
            }

            Directory.Delete(tempDirPath);
        }

        Directory.CreateDirectory(tempDirPath);

        ExportModelPackage(tempDirPath);
        CopyExportMetadata(tempDirPath);
        CopyExportThumbnail(tempDirPath);
        ExportPackageFileInfo(tempDirPath);

        if (File.Exists(zipPath))
        {
            File.Delete(zipPath);
        }

        ZipFile.CreateFromDirectory(tempDirPath, zipPath);

        foreach (var temp in Directory.GetFiles(tempDirPath))
        {
            File.Delete(temp);
        }

        Directory.Delete(tempDirPath);

        return Path.GetFullPath(zipPath);
    }

    /// <summary>
    /// Picks the first FBX returned by the directory search and one texture. Backslashes are
    /// normalised to forward slashes so the paths work with AssetDatabase.
    /// </summary>
    void SearchAssets(string dir)
    {
        m_fbxPath = string.Empty;
        m_texturePath = string.Empty;

        var fbxFiles = Directory.GetFiles(dir, "*.fbx", SearchOption.AllDirectories);
        if (fbxFiles.Length != 0)
        {
            m_fbxPath = fbxFiles[0];
        }

        m_fbxPath = m_fbxPath.Replace("\\", "/");

        var pngFiles = Directory.GetFiles(dir, "*.png", SearchOption.AllDirectories);
        var tgaFiles = Directory.GetFiles(dir, "*.tga", SearchOption.AllDirectories);
        var textures = pngFiles.Concat(tgaFiles).ToArray();
        List<string> textureFiles = new List<string>(textures);

        // Excludes any file whose name ends with the thumbnail file name, so a captured thumbnail
        // is never taken as the model texture.
        textureFiles.RemoveAll(file => file.EndsWith(THUMBNAIL_PATH));
        textures = textureFiles.ToArray();

        if (textures.Length == 1)
        {
            m_texturePath = textures[0];
        }
        else if (textures.Length >= 2)
        {
            string fbxFileNameWithoutExtension = Path.GetFileNameWithoutExtension(m_fbxPath);

            // モデル名が同じでないか調べる
            foreach (var v in textures)
            {
                // With several textures, the first one whose name contains the FBX name, ignoring
                // case, wins: "Sword.fbx" picks "sword_diffuse.png". Without an FBX the name is
                // empty, Contains("") is true, and the first texture is chosen.
                var textureFileNameWithoutExtension = Path.GetFileNameWithoutExtension(v);

                if (textureFileNameWithoutExtension.ToLower().Contains(fbxFileNameWithoutExtension.ToLower()))
                {
                    m_texturePath = v;
                    break;
                }
            }

            // なかったら最初の一つ
            if (m_texturePath == string.Empty)
            {
                m_texturePath = textures[0];
            }
        }

        m_texturePath = m_texturePath.Replace("\\", "/");
    }

    /// <summary>
    /// Draws four strips just outside the rectangle; the left and right strips are taller so that
    /// the corners are filled.
    /// </summary>
    void DrawBorder(Rect rect, float thickness)
    {
        // Left
        GUI.DrawTexture(new Rect(rect.xMin - thickness, rect.yMin - 1f, thickness, rect.height + 2.0f * thickness),
            m_borderTexture);
        // Right
        GUI.DrawTexture(new Rect(rect.xMax, rect.yMin - 1f, thickness, rect.height + 2.0f * thickness),
            m_borderTexture);
        // Top
        GUI.DrawTexture(new Rect(rect.xMin, rect.yMin - thickness, rect.width, thickness), m_borderTexture);
        // Bottom
        GUI.DrawTexture(new Rect(rect.xMin, rect.yMax, rect.width, thickness), m_borderTexture);
    }

    /// <summary>
    /// Shows the usage steps; the caller ignores the returned button result.
    /// </summary>
    bool OpenHelpDialog()
    {
        return EditorUtility.DisplayDialog(
            MENU_TITLE,
            "1. Drag and drop the directory containing the target assets. The first fbx and texture found will be automatically set.\n2. Capture a thumbnail.\n3. Enter various metadata.(See Guidelines)\n4. Click [Validate && Export to zip] button to output a zip file.",
            "OK");
    }

    /// <summary>
    /// Loads the FBX as an asset, so m_fbxPath must be an "Assets/..." path. Triangle counts come
    /// from index counts divided by 3: 6000 indices give 2000 triangles, which is exactly at the
    /// limit and passes. Every check runs and appends its own error.
    /// </summary>
    bool CheckFBX(StringBuilder sb)
    {
        bool result = true;

        var source = AssetDatabase.LoadAssetAtPath<GameObject>(m_fbxPath);
        if (source == null)
        {
            sb.Append("Error:FBX not found" + "\n");
            return false;
        }

        int materialCount = 0, polygonCount = 0;

        var meshFilters = source.GetComponentsInChildren<MeshFilter>();
        foreach (var meshFilter in meshFilters)
        {
            polygonCount += meshFilter.sharedMesh.triangles.Length / 3;
        }

        var skinnedMeshRenderers = source.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (var smr in skinnedMeshRenderers)
        {
            polygonCount += smr.sharedMesh.triangles.Length / 3;
        }

        var renderers = source.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            materialCount += renderer.sharedMaterials.Length;
        }

        if (materialCount > MAX_MATERIAL_COUNT)
        {
            sb.Append("Error:Too many materials(" + materialCount + "). Max:" + MAX_MATERIAL_COUNT + "\n");
            result = false;
        }

        if (polygonCount > MAX_POLYGON_COUNT)
        {
            sb.Append("Error:Too many polygons(" + polygonCount + "). Max:" + MAX_POLYGON_COUNT + "\n");
            result = false;
        }

        // The size checks use the bounds of the scene instance from the last LoadModel, not the
        // asset itself. For example, a 40x30x30 box sums to 100 > 96 and is reported as 0.313
        // against a maximum of 0.300.
        float totalSize = m_bounds.size.x + m_bounds.size.y + m_bounds.size.z;
        if (totalSize > MAX_BOUNDS_SIZE_SUM)
        {
            sb.Append("Error:Too large model size(sum of 3 sides)(" + (totalSize / IMPORT_SCALE).ToString("F3") +
                      "). Max:" + (MAX_BOUNDS_SIZE_SUM / IMPORT_SCALE).ToString("F3") + "\n");
            result = false;
        }

        float edgeMax = Mathf.Max(m_bounds.size.x, m_bounds.size.y, m_bounds.size.z);
        if (edgeMax > MAX_BOUNDS_SIZE_EDGE)
        {
            sb.Append("Error:Too large model size(longest side)(" + (edgeMax / IMPORT_SCALE).ToString("F3") +
                      "). Max:" + (MAX_BOUNDS_SIZE_EDGE / IMPORT_SCALE).ToString("F3") + "\n");
            result = false;
        }

        // Any Camera or Light component anywhere in the imported hierarchy rejects the model.
        var cameras = source.GetComponentsInChildren<Camera>();
        if (cameras.Length != 0)
        {
            sb.Append("Error:Camera Detected in FBX" + "\n");
            result = false;
        }

        var lights = source.GetComponentsInChildren<Light>();
        if (lights.Length != 0)
        {
            sb.Append("Error:Light Detected in FBX" + "\n");
            result = false;
        }

        Debug.Log("materialCount=" + materialCount + " ,polygonCount=" + polygonCount + " ,modelSize=" +
                  totalSize.ToString("F1"));

        return result;
    }

    /// <summary>
    /// Loads the texture as a Texture2D and checks its width and height against MAX_TEXTURE_SIZE,
    /// reporting the size it found.
    /// </summary>
    bool CheckTexture(StringBuilder sb)
    {
        bool result = true;

        var tex = AssetDatabase.LoadAssetAtPath<Texture2D>(m_texturePath);
        if (tex == null)
        {
            sb.Append("Error:Texture not found" + "\n");
            return false;
        }

        if ((tex.width > MAX_TEXTURE_SIZE) || (tex.height > MAX_TEXTURE_SIZE))
        {
            sb.Append("Error:Texture size too large(" + tex.width + "x" + tex.height + "). Max:" + MAX_TEXTURE_SIZE +
                      "x" + MAX_TEXTURE_SIZE + "\n");
            result = false;
        }

        Debug.Log("TextureSize=" + tex.width + "x" + tex.height);
        return result;
    }

    /// <summary>
    /// Replaces the current preview. It destroys the old instance, undoes a body or leg swap,
    /// forces the import settings and reimports, then instantiates, restyles and attaches the
    /// model. It returns early, without a new instance, when the path has no model importer or when
    /// the model or texture cannot be loaded.
    /// </summary>
    void LoadModel()
    {
        if (m_prefab != null)
        {
            DestroyImmediate(m_prefab);
        }

        if (m_controlObj == null)
        {
            m_controlObj = new GameObject(PREVIEW_OBJECT_NAME);
        }

        ResetBodyLeg();

        var modelImporter = AssetImporter.GetAtPath(m_fbxPath) as ModelImporter;
        if (modelImporter == null)
        {
            return;
        }

        // Legacy animation, external materials, readable meshes and the fixed global scale are
        // forced on every load, and SaveAndReimport applies them before the asset is loaded below.
        modelImporter.animationType = ModelImporterAnimationType.Legacy;
        modelImporter.animationCompression = ModelImporterAnimationCompression.KeyframeReduction;
        modelImporter.removeConstantScaleCurves = false;
        modelImporter.materialLocation = ModelImporterMaterialLocation.External;
        modelImporter.generateAnimations = ModelImporterGenerateAnimations.InRoot;
        modelImporter.animationWrapMode = WrapMode.Default;
        modelImporter.importNormals = ModelImporterNormals.Import;

        modelImporter.isReadable = true;
        modelImporter.globalScale = IMPORT_SCALE;
        modelImporter.SaveAndReimport();

        var model = AssetDatabase.LoadAssetAtPath<GameObject>(m_fbxPath);
        var texture = AssetDatabase.LoadAssetAtPath<Texture2D>(m_texturePath);

        if (model == null || texture == null)
        {
            return;
        }

        m_prefab = Instantiate<GameObject>(model);
        m_transformPos = m_prefab.transform.localPosition;
        m_transformRot = m_prefab.transform.localRotation;
        m_transformScale = m_prefab.transform.localScale;

        var shader = Shader.Find("ObbeVo/TEKO_Char_LTN");
        var ramp_tex = AssetDatabase.LoadAssetAtPath<Texture2D>(
            "Assets/ObbeVo/Resources/Ramp_toon_00.png");
        var matcap_tex = AssetDatabase.LoadAssetAtPath<Texture2D>(
            "Assets/ObbeVo/Resources/MatCap_metal_00.png");

        // Sets the shader and the main, ramp and matcap textures on each shared material, so the
        // preview copies made further down show the same look.
        foreach (var renderer in m_prefab.GetComponentsInChildren<Renderer>())
        {
            renderer.sharedMaterial.shader = shader;
            renderer.sharedMaterial.SetTexture("_MainTex", texture);
            renderer.sharedMaterial.SetTexture("_Ramp", ramp_tex);
            renderer.sharedMaterial.SetTexture("_Matcap_metal", matcap_tex);
        }

        // The pose is sampled before the bounds are measured, so the bounds reflect the posed
        // model.
        ApplyCharaPose(m_applyPose);

        Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
        foreach (var renderer in m_prefab.GetComponentsInChildren<Renderer>())
        {
            // Starts from the first renderer's own bounds instead of encapsulating the zero box,
            // so the world origin is not pulled into the result.
            if (bounds.max.magnitude == 0)
            {
                bounds = renderer.bounds;
            }
            else
            {
                bounds.Encapsulate(renderer.bounds);
            }
        }

        m_bounds = bounds;

        // Makes one copy of the instance per character, placed at that character and named with
        // the character index, destroying any copy from the previous load.
        for (int i = 0; i < m_previewModels.Length; i++)
        {
            if (m_previewPrefabs[i] != null)
            {
                DestroyImmediate(m_previewPrefabs[i]);
            }

            m_previewPrefabs[i] = Instantiate<GameObject>(m_prefab);

            var eTransform = m_previewModels[i].transform;
            m_previewPrefabs[i].transform.position = eTransform.position;

            m_previewPrefabs[i].name = PREVIEW_OBJECT_NAME + i.ToString();
        }

        AttachEquipment(m_metadata.UGC_EQUIP_POINT1, m_metadata.UGC_WEAPON_TYPE);

        ResetPreview();
        SetLayerRecursively(m_prefab, PREVIEW_LAYER);
    }

    /// <summary>
    /// Configures the scene camera to frame m_bounds, so it must run after LoadModel. The camera
    /// clears to transparent, draws only the preview layer and renders into a 360x360 texture.
    /// </summary>
    private void SetPreviewCamera()
    {
        if (m_camera == null)
        {
            m_camera = GameObject.Find("PrefabPreviewCamera").GetComponent<Camera>();
        }

        m_camera.clearFlags = CameraClearFlags.Color;
        m_camera.backgroundColor = Color.clear;
        m_camera.cullingMask = 1 << PREVIEW_LAYER;
        m_camera.fieldOfView = 30.0f;
        m_camera.transform.rotation = Quaternion.identity;
        m_camera.depthTextureMode = DepthTextureMode.Depth;

        { // カメラの初期位置とモデルの表示倍率を調整(プレビュー画像でみる限り問題無さそうなので大味に調整)
            // The camera starts on the bounds' front face and backs off by maxSize * 1.1 /
            // tan(15°). With extents 10 by 20, it moves 22 / 0.268 ≈ 82 units back, and LookAt
            // then aims it at the bounds centre.
            m_camera.transform.position = new Vector3(
                m_bounds.center.x,
                m_bounds.center.y,
                m_bounds.center.z - m_bounds.extents.z
            );
            float maxSize = Math.Max(m_bounds.extents.x, m_bounds.extents.y);
            m_camera.transform.position -= (
                m_camera.transform.forward
                * maxSize
                * 1.1f
                / Mathf.Tan(m_camera.fieldOfView / 2f * Mathf.Deg2Rad)
            );
            m_camera.transform.LookAt(m_bounds.center);
        }

        if (m_renderTexture == null)
        {
            // Both render textures are created only once, with 16-bit depth, ARGB32 and 2x
            // anti-aliasing, and they are destroyed in OnDestroy.
            m_renderTexture = new RenderTexture(THUMBNAIL_SIZE_L, THUMBNAIL_SIZE_L, 16, RenderTextureFormat.ARGB32)
                { antiAliasing = 2 };
        }

        m_camera.targetTexture = m_renderTexture;

        if (m_tmpRenderTexture == null)
        {
            m_tmpRenderTexture = new RenderTexture(THUMBNAIL_SIZE_L, THUMBNAIL_SIZE_L, 16, RenderTextureFormat.ARGB32)
                { antiAliasing = 2 };
        }
    }

    /// <summary>
    /// Shows the equipment on both characters. Body and leg slots replace the character's own
    /// skinned mesh with the equipment mesh. Other known slots reparent a copy to a named bone.
    /// Slots missing from m_attachPoints return before m_prevPoint is updated.
    /// </summary>
    private void AttachEquipment(UgcEquipmentMetadata.EquipPoint slot, UgcEquipmentMetadata.WeaponTypes weaponType)
    {
        if (m_previewPrefabs[0] == null)
        {
            return;
        }

        if (slot == UgcEquipmentMetadata.EquipPoint.body || slot == UgcEquipmentMetadata.EquipPoint.leg)
        {
            string tgtName = m_attachPoints[slot];

            // キャラクターのメッシュを非表示にする
            for (int c = 0; c < m_previewModels.Length; c++)
            {
                // For body and leg the equipment copy is hidden, because its mesh and material are
                // moved onto the character's matching renderer instead.
                m_previewPrefabs[c].SetActive(false);

                // 差し替え
                foreach (var smr in m_previewModels[c].GetComponentsInChildren<SkinnedMeshRenderer>())
                {
                    if (smr.name == tgtName)
                    {
                        var newSmr = m_previewPrefabs[c].GetComponentInChildren<SkinnedMeshRenderer>();
                        if (newSmr != null)
                        {
                            smr.sharedMesh = newSmr.sharedMesh;
                            smr.material = newSmr.sharedMaterial;
                        }
                    }
                }

                // メッシュ無効化
                m_previewModels[c].SetActive(false);
            }

            // 同期消去した場合にモデルの位置がずれるのを防止するために、次のUpdate関数での処理に繰り越す
            m_forceNonActive = 2;
        }
        else if (m_attachPoints.ContainsKey(slot))
        {
            // Arm-type weapons attach to the forearm instead of the hand: "ch1:item_Hand_0_R"
            // becomes "ch1:forearm_R".
            string parentName = m_attachPoints[slot];
            if (Enum.IsDefined(typeof(UgcEquipmentMetadata.WeaponTypesRightArm),
                    (UgcEquipmentMetadata.WeaponTypesRightArm)weaponType) ||
                Enum.IsDefined(typeof(UgcEquipmentMetadata.WeaponTypesLeftArm),
                    (UgcEquipmentMetadata.WeaponTypesLeftArm)weaponType))
            {
                parentName = parentName.Replace("item_Hand_0_", "forearm_");
            }

            for (int c = 0; c < m_previewModels.Length; c++)
            {
                m_previewPrefabs[c].SetActive(true);

                Transform newparent = RecursiveFindTransform(m_previewModels[c].transform, parentName);
                if (newparent == null)
                {
                    // 見つからなかったら諦める
                    continue;
                }

                // The stored local transform of the original instance is reapplied relative to the
                // new bone.
                m_previewPrefabs[c].transform.parent = newparent;
                m_previewPrefabs[c].transform.localPosition = m_transformPos;
                m_previewPrefabs[c].transform.localRotation = m_transformRot;
                m_previewPrefabs[c].transform.localScale = m_transformScale;
            }
        }
        else
        {
            return;
        }

        // ResetBodyLeg works on the slot recorded by the previous call, which is updated only
        // afterwards.
        ResetBodyLeg();
        m_prevPoint = slot;
    }

    /// <summary>
    /// Searches one level of children before descending into each child in turn, and returns the
    /// first transform with that exact name, or null.
    /// </summary>
    private Transform RecursiveFindTransform(Transform parent, string name)
    {
        foreach (Transform c in parent)
        {
            if (c.name == name)
            {
                return c;
            }
        }

        foreach (Transform c in parent)
        {
            Transform c2 = RecursiveFindTransform(c, name);
            if (c2 != null)
            {
                return c2;
            }
        }

        return null;
    }

    /// <summary>
    /// Restores the cached original mesh and the stored material on every renderer whose name
    /// starts with the previous slot's renderer name, on both characters. It then deactivates them
    /// for Update to reactivate two frames later.
    /// </summary>
    private void ResetBodyLeg()
    {
        if (m_prevPoint == UgcEquipmentMetadata.EquipPoint.body || m_prevPoint == UgcEquipmentMetadata.EquipPoint.leg)
        {
            string tgtName = m_attachPoints[m_prevPoint];

            for (int c = 0; c < m_previewModels.Length; c++)
            {
                // 差し替えを戻す
                foreach (var smr in m_previewModels[c].GetComponentsInChildren<SkinnedMeshRenderer>())
                {
                    if (smr.name.StartsWith(tgtName))
                    {
                        smr.sharedMesh = m_previewModelMesh[smr.name + c.ToString()];
                        smr.sharedMaterial = m_previewMaterial;
                    }
                }

                // メッシュ非表示
                m_previewModels[c].SetActive(false);
            }

            // 同期消去した場合にモデルの位置がずれるのを防止するために、次のUpdate関数での処理に繰り越す
            m_forceNonActive = 2;
        }
    }

    /// <summary>
    /// 指定したプレハブだけをレンダーテクスチャに描画して、Texture2Dで返す
    /// </summary>
    private Texture2D RenderPrefabPreview(int mode = 0)
    {
        // Mode 0 is the window preview and replaces m_previewTex. Mode 1 is a capture that leaves
        // m_previewTex alone and always applies glow. The caller owns the returned texture.
        if (mode == 0 && m_previewTex != null)
        {
            DestroyImmediate(m_previewTex);
        }

        if (m_prefab == null)
        {
            return null;
        }

        m_camera.Render();
        RenderTexture tmp = m_renderTexture;

        // With glow, the camera output is blitted through the glow material into the second render
        // texture, and that result is read back.
        if (mode == 1 || (mode == 0 && m_glowEffect))
        {
            if (m_tmpRenderTexture == null)
            {
                m_tmpRenderTexture = new RenderTexture(THUMBNAIL_SIZE_L, THUMBNAIL_SIZE_L, 16,
                    RenderTextureFormat.ARGB32)
                    { antiAliasing = 2 };
            }

            Graphics.Blit(m_renderTexture, m_tmpRenderTexture, m_material);
            tmp = m_tmpRenderTexture;
        }

        Texture2D image = new Texture2D(tmp.width, tmp.height, TextureFormat.RGBA32, false);

        // ReadPixels copies from the active render texture, so it must be set just before reading.
        RenderTexture.active = tmp;
        image.ReadPixels(new Rect(0, 0, tmp.width, tmp.height), 0, 0);
        image.Apply();

        return image;
    }

    /// <summary>
    /// Moves the object and all its descendants onto one layer, so the preview camera's culling
    /// mask includes the whole model.
    /// </summary>
    void SetLayerRecursively(GameObject obj, int newLayer)
    {
        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
            SetLayerRecursively(child.gameObject, newLayer);
    }

    /// <summary>
    /// Captures with glow forced, writes a PNG to the dropped directory, and refreshes and reloads
    /// it so the thumbnail shows in the window and passes validation.
    /// </summary>
    private void CapturePreview()
    {
        var captureTexture = RenderPrefabPreview(1);
        if (captureTexture == null)
        {
            return;
        }

        byte[] bytes = captureTexture.EncodeToPNG();

        DestroyImmediate(captureTexture);

        File.WriteAllBytes(m_thumbnailPath, bytes);

        AssetDatabase.Refresh();
        LoadThumbnail();
    }

    private void ResetPreview()
    {
        if (m_prefab == null)
        {
            return;
        }

        // Puts the control object at (cx, cy, -cz) and the model, turned 180° around Y, at local
        // (cx, -cy, cz). For a centre of (0, 10, 5), that gives control (0, 10, -5) and local (0,
        // -10, 5), so the model pivot ends up at the world origin.
        m_controlObj.transform.position = new Vector3(m_bounds.center.x, m_bounds.center.y, -m_bounds.center.z);
        m_controlObj.transform.rotation = Quaternion.identity;

        m_prefab.transform.parent = m_controlObj.transform;
        m_prefab.transform.rotation = Quaternion.AngleAxis(180.0f, new Vector3(0.0f, 1.0f, 0.0f));

        Vector3 pos = m_controlObj.transform.position;
        pos.y = pos.y * -1;
        pos.z = pos.z * -1;
        m_prefab.transform.localPosition = pos;
    }

    private void OnDisable()
    {
        m_window = null;
    }

    /// <summary>
    /// Undoes everything the window created or changed. It stops animation sampling, destroys
    /// instances and textures (detaching the camera target first), restores body and leg meshes,
    /// reactivates both characters right away since no Update will follow, and leaves play mode.
    /// </summary>
    private void OnDestroy()
    {
        AnimationMode.StopAnimationMode();

        if (m_prefab != null)
        {
            DestroyImmediate(m_prefab);
        }

        if (m_controlObj != null)
        {
            DestroyImmediate(m_controlObj);
        }

        if (m_renderTexture != null)
        {
            m_camera.targetTexture = null;
            DestroyImmediate(m_renderTexture);
        }

        if (m_tmpRenderTexture != null)
        {
            DestroyImmediate(m_tmpRenderTexture);
        }

        if (m_previewTex != null)
        {
            DestroyImmediate(m_previewTex);
        }

        for (int i = 0; i < m_previewPrefabs.Length; i++)
        {
            if (m_previewPrefabs[i] != null)
            {
                DestroyImmediate(m_previewPrefabs[i]);
            }
        }

        ResetBodyLeg();
        for (int c = 0; c < m_previewModels.Length; c++)
        {
            // 胴装備と脚装備の表示をもとに戻す
            m_previewModels[c].SetActive(true);
        }

        UnityEditor.EditorApplication.playModeStateChanged -= OnPlayModeStateChanged;
        UnityEditor.EditorApplication.isPlaying = false;
    }

    /// <summary>
    /// Schedules a re-render two frames later in every case. The pose is sampled only when enabled,
    /// a model exists and the slot is body or leg; otherwise animation mode is stopped, which
    /// reverts a pose sampled earlier.
    /// </summary>
    private void ApplyCharaPose(bool enable)
    {
        m_forceRepaint = 2;

        if (!enable || m_prefab == null
            || !(m_metadata.UGC_EQUIP_POINT1 == UgcEquipmentMetadata.EquipPoint.body
                 || m_metadata.UGC_EQUIP_POINT1 == UgcEquipmentMetadata.EquipPoint.leg))
        {
            UnityEditor.AnimationMode.StopAnimationMode();
            return;
        }

        if (m_animClip == null)
        {
            m_animClip = AssetDatabase.LoadAssetAtPath<AnimationClip>(
                "Assets/ObbeVo/Resources/pc01_f_Pose_1.anim");
        }

        Animation anime = m_prefab.GetComponent<Animation>();
        if (anime == null)
        {
            anime = m_prefab.AddComponent<Animation>();
        }

        // The clip is added to the instance's legacy Animation component and sampled at time 0, so
        // the model holds the first frame of the pose.
        anime.AddClip(m_animClip, m_animClip.name);
        anime.clip = m_animClip;

        UnityEditor.AnimationMode.StartAnimationMode();

        AnimationMode.BeginSampling();
        AnimationMode.SampleAnimationClip(anime.gameObject, m_animClip, 0);
        AnimationMode.EndSampling();
    }

    /// <summary>
    /// Returns the edited text only when the field changed, after recording undo for this window.
    /// </summary>
    private string TextFieldWithUndo(string label, string textField, int maxLength, params GUILayoutOption[] options)
    {
        EditorGUI.BeginChangeCheck();
        string newText = EditorGUILayout.TextField(label, textField, options);
        if (EditorGUI.EndChangeCheck())
        {
            Undo.RecordObject(this, "TextChanged");

            // 制御文字を取り除き、連続する空白をまとめる
            newText = new string(newText.Where(c => !char.IsControl(c)).ToArray());
            newText = System.Text.RegularExpressions.Regex.Replace(newText, "[\u3000]+", "\u3000");
            if (System.Text.RegularExpressions.Regex.IsMatch(newText, " "))
            {
                newText = System.Text.RegularExpressions.Regex.Replace(newText, "[ \u3000]+", " ");
            }

            if (maxLength > 0 && newText.Length > maxLength)
            {
                newText = newText.Substring(0, maxLength);
            }

            textField = newText;
        }

        return textField;
    }

    /// <summary>
    /// Shows formatted enum names but returns the real enum value. A value not found among the
    /// members selects the first entry. Names and values line up because both are listed in the
    /// same order.
    /// </summary>
    private T UnformattedEnumPopup<T>(string label, T selectedEnum) where T : Enum
    {
        string[] names = Enum.GetNames(typeof(T)).Select(FormatEnumName).ToArray();
        T[] values = (T[])Enum.GetValues(typeof(T));

        int index = Array.IndexOf(values, selectedEnum);
        if (index == -1)
        {
            index = 0;
        }

        index = EditorGUILayout.Popup(label, index, names);
        return values[index];
    }

    /// <summary>
    /// Uppercases the first letter and each letter after an underscore, turning underscores into
    /// hyphens: "r_hand" becomes "R-Hand".
    /// </summary>
    private static string FormatEnumName(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return input;
        }

        input = char.ToUpper(input[0]).ToString() + input.Substring(1);
        input = input.Replace('_', '-');
        return new string(input
            .Select((ch, index) => index > 0 && input[index - 1] == '-' ? char.ToUpper(ch) : ch)
            .ToArray());
    }

    /// <summary>
    /// Hashes every file under the directory, including subfolders, keyed by file name only,
    /// leaving out the package data file itself. It writes the list encrypted as Base64 text and
    /// does nothing when the directory does not exist.
    /// </summary>
    public static void ExportPackageFileInfo(string targetDir)
    {
        if (Directory.Exists(targetDir))
        {
            var jsonObj = new PackageDataJson();

            var files = Directory.GetFiles(targetDir, "*.*", SearchOption.AllDirectories);
            foreach (var file in files)
            {
                var fileName = Path.GetFileName(file);
                if (fileName.Equals(PackageDataJson.FILE_NAME)) continue;

                // Jsonにファイル名とハッシュ値を追加
                var hash = CreateHash(File.ReadAllBytes(file));
                // Files with the same name in different subfolders share one key, so Add keeps
                // only the last one hashed.
                jsonObj.Add(fileName, hash);
            }

            // Jsonを書き出し
            var packageDataPath = targetDir + "/" + PackageDataJson.FILE_NAME;
            var crypt = PackageDataAes.Encrypt(jsonObj);

            if (File.Exists(packageDataPath))
            {
                File.Delete(packageDataPath);
            }

            File.WriteAllText(packageDataPath, crypt);
        }
    }

    /// <summary>
    /// Serializable so JsonUtility writes the version and file list as JSON fields.
    /// </summary>
    [Serializable]
    class PackageDataJson
    {
        public const string FILE_NAME = "packagedata";

        const string VERSION = "1";
        public string version = VERSION;
        public List<FileInfo> list = new List<FileInfo>();

        /// <summary>
        /// A file name already present is removed and appended again, so each name appears at most
        /// once with its newest hash.
        /// </summary>
        public void Add(string fileName, string fileHash)
        {
            int index = list.FindIndex((o) => o.fileName.Equals(fileName));
            if (index >= 0)
            {
                list.RemoveAt(index);
            }

            var info = new PackageDataJson.FileInfo();
            info.fileName = fileName;
            info.fileHash = fileHash;
            list.Add(info);
        }

        public bool Contains(string fileName)
        {
            return list.FindIndex((o) => o.fileName.Equals(fileName)) >= 0;
        }

        /// <summary>
        /// False when the file name is not listed, as well as when the hash differs.
        /// </summary>
        public bool IsEqualsHash(string fileName, string fileHash)
        {
            var info = list.Find((o) => o.fileName.Equals(fileName));
            return (info != null) && info.fileHash.Equals(fileHash);
        }

        [Serializable]
        public class FileInfo
        {
            public string fileName;
            public string fileHash;
        }
    }

    /// <summary>
    /// AES with a 128-bit block, CBC mode and PKCS7 padding, using a 32-byte key and 16-byte IV
    /// taken from the UTF-8 bytes of the constants. Encrypt and Decrypt must keep these settings
    /// identical.
    /// </summary>
    class PackageDataAes
    {
        const string AES_IV_256 = "IV_PLACEHOLDER16";
        const string AES_Key_256 = "AES_KEY_PLACEHOLDER_32_BYTES____";

        /// <summary>
        /// Serializes the list to indented JSON, encrypts its UTF-8 bytes, and returns the
        /// ciphertext as Base64.
        /// </summary>
        public static string Encrypt(PackageDataJson json)
        {
            var text = JsonUtility.ToJson(json, true);

            var rm = new System.Security.Cryptography.RijndaelManaged()
            {
                BlockSize = 128,
                KeySize = 256,
                Padding = System.Security.Cryptography.PaddingMode.PKCS7,
                Mode = System.Security.Cryptography.CipherMode.CBC,
                Key = System.Text.Encoding.UTF8.GetBytes(AES_Key_256),
                IV = System.Text.Encoding.UTF8.GetBytes(AES_IV_256)
            };

            var encryptor = rm.CreateEncryptor();
            MemoryStream mStream = new MemoryStream();
            CryptoStream ctStream = new CryptoStream(mStream, encryptor, System.Security.Cryptography.CryptoStreamMode.Write);
            byte[] toEncryptBytes = System.Text.Encoding.UTF8.GetBytes(text);
            ctStream.Write(toEncryptBytes, 0, toEncryptBytes.Length);
            ctStream.FlushFinalBlock();

            return System.Convert.ToBase64String(mStream.ToArray());
        }

        /// <summary>
        /// The output buffer is as long as the ciphertext, which is enough because the padded
        /// plaintext is never longer. The loop reads until the stream returns 0, and the decoded
        /// JSON is parsed back into the list.
        /// </summary>
        public static PackageDataJson Decrypt(string cryptText)
        {
            var rm = new System.Security.Cryptography.RijndaelManaged()
            {
                BlockSize = 128,
                KeySize = 256,
                Padding = System.Security.Cryptography.PaddingMode.PKCS7,
                Mode = System.Security.Cryptography.CipherMode.CBC,
                Key = System.Text.Encoding.UTF8.GetBytes(AES_Key_256),
                IV = System.Text.Encoding.UTF8.GetBytes(AES_IV_256)
            };

            var decryptor = rm.CreateDecryptor();
            var toDecrypt64 = System.Convert.FromBase64String(cryptText);
            var outputBytes = new byte[toDecrypt64.Length];

            var mStream = new MemoryStream(toDecrypt64);
            var ctStream = new CryptoStream(mStream, decryptor, System.Security.Cryptography.CryptoStreamMode.Read);
            int total = 0, count;
            while ((count = ctStream.Read(outputBytes, total, outputBytes.Length - total)) > 0)
            {
                total += count;
            }

            var json = Encoding.UTF8.GetString(outputBytes, 0, total);
            return JsonUtility.FromJson<PackageDataJson>(json);
        }
    }

    /// <summary>
    /// Returns the SHA-256 digest as 64 lowercase hex characters, two per byte.
    /// </summary>
    static string CreateHash(byte[] bytes)
    {
        var algorithm = new SHA256CryptoServiceProvider();
        var hash = algorithm.ComputeHash(bytes);
        algorithm.Clear();

        StringBuilder sb = new StringBuilder();
        foreach (byte b in hash)
        {
            sb.Append(b.ToString("x2"));
        }

        return sb.ToString();
    }

    /// <summary>
    /// True only when the package data file exists, decrypts, and every top-level file it lists has
    /// a matching hash. Unlisted files are ignored, and listed files that are absent do not cause a
    /// failure.
    /// </summary>
    public static bool IsValidDirectoryFiles(string targetDir)
    {
        var jsonText = targetDir + "/" + PackageDataJson.FILE_NAME;
        if (File.Exists(jsonText))
        {
            try
            {
                // PackageDataJsonの復号化失敗時の例外はハンドルされないため、メソッドで囲む
                var jsonObj = PackageDataAes.Decrypt(File.ReadAllText(jsonText));

                // Any decoding or parsing exception is logged and ends in the false return below.
                if (jsonObj != null)
                {
                    var files = Directory.GetFiles(targetDir, "*.*");
                    foreach (var file in files)
                    {
                        var fileName = Path.GetFileName(file);
                        if (jsonObj.Contains(fileName))
                        {
                            var hash = CreateHash(File.ReadAllBytes(file));
                            if (!jsonObj.IsEqualsHash(fileName, hash))
                            {
                                return false;
                            }
                        }
                    }

                    // A null result from decryption skips this return and also ends in false.
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        return false;
    }

    private void OnPlayModeStateChanged(PlayModeStateChange state)
    {
        // ProjectビューのPlayボタン押下などで同様の処理を行う
        if (state == PlayModeStateChange.EnteredPlayMode)
        {
            // On entering play mode, the scene view is framed on the first character. The pivot
            // sits at offset (-15, 22, -30) and looks along (30, 0, 30), a level view at 45°
            // between X and Z.
            var sceneView = UnityEditor.EditorWindow.GetWindow<SceneView>();
            if (sceneView != null)
            {
                sceneView.Focus();
                var v = SceneView.lastActiveSceneView;
                if (m_previewModels[0] != null && v != null)
                {
                    var from = m_previewModels[0].transform.position;
                    var pivot = from + new Vector3(-15, 22, -30);
                    var rotate = Quaternion.LookRotation((from + new Vector3(15, 22, 0)) - pivot);

                    try
                    {
                        v.LookAt(from, rotate);
                        v.pivot = pivot;
                    }
                    catch (Exception ex)
                    {
                        Debug.LogWarning(ex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each member maps to one clip file per character, named through m_fileTable or by lowercasing
    /// the name without the prefix; Initialize walks them in declaration order.
    /// </summary>
    private enum MotionType
    {
        MOTION_ATK1,
        MOTION_ATK3,
        MOTION_ATK4,
        MOTION_ATK5,
        MOTION_ATK6,
        MOTION_ATK7,
        MOTION_ATTACK07_R,
        MOTION_ATTACK08_R,
        MOTION_ATTACK09_R,
        MOTION_ATTACK10_R,
        MOTION_ATTACK11_R,
        MOTION_ATTACK12_R,
        MOTION_ATTACK13_R,
        MOTION_ATTACK14_R,

        MOTION_ATTACK02_L,
        MOTION_ATTACK15_R,
        MOTION_ATTACK16_R,
        MOTION_ATTACK03_L,
        MOTION_ATTACK04_L,
        MOTION_ATTACK05_L,
        MOTION_ATTACK06_L,
        MOTION_ATTACK07_L,
        MOTION_ATTACK08_L,
        MOTION_ATTACK09_L,
    }

    /// <summary>
    /// Cycles the attack motion on both characters from a list chosen by weapon type; a gun always
    /// plays the single MOTION_ATK4 clip.
    /// </summary>
    private void changeCharaMotion(UgcEquipmentMetadata.WeaponTypes type)
    {
        bool isGun = type == UgcEquipmentMetadata.WeaponTypes.gun;
        bool needsBothArms = false;
        bool needsBothLegs = false;
        bool needsLarge = false;

        MotionType[] list;
        if (isGun)
        {
            list = new MotionType[] { MotionType.MOTION_ATK4 };
        }
        else if (needsBothArms)
        {
            list = new MotionType[]
            {
                MotionType.MOTION_ATK5,
                MotionType.MOTION_ATK6,
                MotionType.MOTION_ATK7,
                MotionType.MOTION_ATTACK07_R,
                MotionType.MOTION_ATTACK08_R,
                MotionType.MOTION_ATTACK09_R,
                MotionType.MOTION_ATTACK12_R,
                MotionType.MOTION_ATTACK13_R,
                MotionType.MOTION_ATTACK14_R,
            };
        }
        else if (type == UgcEquipmentMetadata.WeaponTypes.glove)
        {
            list = new MotionType[]
            {
                MotionType.MOTION_ATK1,
                MotionType.MOTION_ATK5,
                MotionType.MOTION_ATK6,
                MotionType.MOTION_ATK7,
                MotionType.MOTION_ATTACK12_R,
                MotionType.MOTION_ATTACK13_R,
                MotionType.MOTION_ATTACK14_R,
                MotionType.MOTION_ATTACK02_L,
            };
        }
        else if (type == UgcEquipmentMetadata.WeaponTypes.staff)
        {
            list = new MotionType[]
            {
                MotionType.MOTION_ATK1,
                MotionType.MOTION_ATK6,
                MotionType.MOTION_ATK7,
                MotionType.MOTION_ATTACK07_R,
                MotionType.MOTION_ATTACK08_R,
                MotionType.MOTION_ATTACK09_R,
                MotionType.MOTION_ATTACK12_R,
            };
        }
        else if (needsBothLegs)
        {
            list = new MotionType[]
            {
                MotionType.MOTION_ATTACK15_R,
                MotionType.MOTION_ATTACK03_L,
            };
        }
        else if (needsLarge)
        {
            list = new MotionType[]
            {
                MotionType.MOTION_ATK1,
                MotionType.MOTION_ATK3,
                MotionType.MOTION_ATK6,
                MotionType.MOTION_ATK7,
                MotionType.MOTION_ATTACK07_R,
                MotionType.MOTION_ATTACK08_R,
                MotionType.MOTION_ATTACK09_R,
                MotionType.MOTION_ATTACK12_R,
                MotionType.MOTION_ATTACK13_R,
                MotionType.MOTION_ATTACK14_R,
            };
        }
        else
        {
            list = new MotionType[]
            {
                MotionType.MOTION_ATK1,
                MotionType.MOTION_ATK6,
                MotionType.MOTION_ATK7,
                MotionType.MOTION_ATTACK07_R,
                MotionType.MOTION_ATTACK08_R,
                MotionType.MOTION_ATTACK09_R,
                MotionType.MOTION_ATTACK12_R,
                MotionType.MOTION_ATTACK13_R,
                MotionType.MOTION_ATTACK14_R,
            };
        }

        // The static counter is incremented before indexing and shared across types. The first
        // call on the default list of 9 motions picks index 1 % 9 = 1, which is MOTION_ATK6.
        m_motionCnt++;
        MotionType newType = list[m_motionCnt % list.Length];

        // Both characters play the same motion, each with its own clip from the pair stored in
        // m_animeTable.
        for (int c = 0; c < m_previewModels.Length; c++)
        {
            AnimationClip clip = m_animeTable[newType][c];

            Animation anime = m_previewModels[c].GetComponent<Animation>();
            foreach (AnimationState state in anime)
            {
                anime.RemoveClip(state.clip);
                anime.AddClip(clip, clip.name);

                anime.clip = clip;
                anime.Play(clip.name);
                break;
            }
        }
    }

    /// <summary>
    /// Body and leg map to skinned renderer names that are swapped; the other slots map to bone
    /// names used as parents. Back and shoulder share the waist bone.
    /// </summary>
    private Dictionary<UgcEquipmentMetadata.EquipPoint, string> m_attachPoints =
        new Dictionary<UgcEquipmentMetadata.EquipPoint, string>()
        {
            { UgcEquipmentMetadata.EquipPoint.r_hand, "ch1:item_Hand_0_R" },
            { UgcEquipmentMetadata.EquipPoint.l_hand, "ch1:item_Hand_0_L" },
            { UgcEquipmentMetadata.EquipPoint.head, "ch1:head" },
            { UgcEquipmentMetadata.EquipPoint.back, "ch1:waist" },
            { UgcEquipmentMetadata.EquipPoint.shoulder, "ch1:waist" },
            { UgcEquipmentMetadata.EquipPoint.body, "ch1:body" },
            { UgcEquipmentMetadata.EquipPoint.leg, "ch1:leg" },
        };

    // ウィンドウ:表示用モデル
    private GameObject[] m_previewModels = new GameObject[m_previewModelName.Length];

    // ウィンドウ:表示用装備
    private GameObject[] m_previewPrefabs = new GameObject[m_previewModelName.Length];

    // ウィンドウ:アニメーション用ファイル
    private static Dictionary<MotionType, string> m_fileTable =
        new Dictionary<MotionType, string>()
        {
            { MotionType.MOTION_ATK1, "attack01_r" },
            { MotionType.MOTION_ATK3, "attack04_l" },
            { MotionType.MOTION_ATK4, "attack03_r" },
            { MotionType.MOTION_ATK5, "attack02_r" },
            { MotionType.MOTION_ATK6, "attack04_r" },
            { MotionType.MOTION_ATK7, "attack06_r" },
        };

    // ウィンドウ:プレビューアニメーション
    private static Dictionary<MotionType, AnimationClip[]> m_animeTable =
        new Dictionary<MotionType, AnimationClip[]>();

    /// <summary>
    /// Static, so the motion sequence continues across window instances within one domain load.
    /// </summary>
    private static int m_motionCnt = 0;

    // ウィンドウ:アイドル状態
    private static AnimationClip[] m_idleAnime = new AnimationClip[2];

    // メッシュを差し替えるために必要
    private Dictionary<string, Mesh> m_previewModelMesh = new Dictionary<string, Mesh>();
}
