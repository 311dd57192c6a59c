/*
 * Bakes team kit textures, per-player body textures and head portraits, and builds dressed player
 * models, using a hidden orthographic camera that renders into a 1024x512 render texture.
 * createTeam queues the needed asset bundles in a StreamingPack. onPackLoaded then renders the
 * shared kit, then each player's body texture, then builds each player's model. Each step sets
 * m_mode and calls camera.Render(); OnPostRender draws the 2D layers for that mode and reads the
 * pixels back into a Texture2D. The current team, player and count live in static fields read by
 * OnPostRender, so the kit render must come before any player render, and calls for different
 * teams must not interleave.
 */
using UnityEngine;


public class TeamRenderer : MonoBehaviour
{
    /// <summary>
    /// Normal and Wait1P carry the values 0 and 31, which setPlayerLayer treats as the active
    /// gameplay layer and the hidden, deactivated layer.
    /// </summary>
    public enum layers { Normal = 0, Wait1P = 31 }

    /// <summary>
    /// Multiplies every drawn texture size, so at 1.0 each layer is drawn at its native pixel size
    /// and the default shoe ID 54 stays 54.
    /// </summary>
    private const float m_scale = 1.0f;
    /// <summary>
    /// Built in onPackLoaded from "H", the shirt and shorts IDs and the six kit colors, then handed
    /// to updatePlayer and model2Texture, which each append the sum of inUse[6], inUse[1] and
    /// inUse[0] to their own copy.
    /// </summary>
    private static string m_currentHash;
    /// <summary>
    /// Singleton owning the camera; only createTeam creates it, so forceEquipation and the static
    /// updatePlayer need createTeam to have run first.
    /// </summary>
    private static TeamRenderer m_teamCreator;
    /// <summary>
    /// Count of leading entries in players that get processed, always clamped to players.Length.
    /// </summary>
    private static int m_currentMax;
    /// <summary>
    /// Current team and player are passed to OnPostRender through these fields instead of
    /// parameters, so they must be set before each camera.Render().
    /// </summary>
    private static teamDescriptor m_currentTeam;
    private static teamDescriptor.playerDescriptor m_currentPlayer;
    /// <summary>
    /// When true, the kit is tinted with color21..color23 instead of color11..color13.
    /// </summary>
    static bool m_secondEquipation = false;

    /// <summary>
    /// Model name of the current player, used by mode 1 to fetch the "Players/" bundle.
    /// </summary>
    string m_currentModel;
    /// <summary>
    /// Size of the render texture and of every player body texture; one world unit maps to one
    /// pixel.
    /// </summary>
    static int m_width = 1024;
    static int m_heigth = 512;
    /// <summary>
    /// The kit occupies this top-left region of the sheet; mode 0 copies it into the team texture
    /// and later modes redraw it at the origin.
    /// </summary>
    static int m_equipationWidth = 433;
    static int m_equipationHeight = 413;
    Texture2D m_currentTexture;
    /// <summary>
    /// Selects the OnPostRender branch: 0 kit, 1 player body, 2 head portrait, 3 kit overlay on an
    /// existing body texture.
    /// </summary>
    int m_mode;
    /// <summary>
    /// Screen position of the player's head, set by model2Texture and used by mode 2 to centre the
    /// portrait crop.
    /// </summary>
    Vector3 m_capPosition;
    static Material m_cookerMaterial;
    static Material m_fontMaterial;

    public delegate void callback();
    /// <summary>
    /// Stored by createTeam and invoked at the end of onPackLoaded, because the bundles finish
    /// loading after createTeam returns.
    /// </summary>
    static callback m_callback;

    /// <summary>
    /// Re-renders the kit and overlays it onto the first _max players' existing body textures
    /// without reloading bundles or rebuilding models; the callback runs synchronously at the end.
    /// Each of those players must already have a texture.
    /// </summary>
    public static void forceEquipation(teamDescriptor _team, callback _callback = null, int _max = 100)
    {
        m_currentTeam = _team;

        if (_max > m_currentTeam.players.Length)
        {
            _max = m_currentTeam.players.Length;
        }

        m_currentMax = _max; 

        // Replaces the team texture first, since mode 3 draws m_currentTeam.texture over each
        // player.
        m_teamCreator.updateEquipation();
        for (int i = 0; i < m_currentMax; ++i)
        {
            m_currentPlayer = m_currentTeam.players[i];
            // Mode 3 reads and rewrites m_currentPlayer.texture in place.
            m_teamCreator.m_mode = 3;
            m_teamCreator.camera.Render();    
        }        

        if (_callback != null)
        {
            _callback();
        }
    }

    /// <summary>
    /// Rebuilds one player, chosen by index, after an appearance change: a new body texture through
    /// mode 1, then a new model. The team's kit texture must already exist, or mode 1 draws
    /// nothing.
    /// </summary>
    public static void updatePlayer(teamDescriptor _team, int _player, callback _callback = null)
    {
        m_currentTeam = _team;
        m_currentPlayer = m_currentTeam.players[_player];

        // If getByID returns null, pmd.Value throws InvalidOperationException.
        playerModelDescriptor? pmd = playerModelDescriptor.getByID(m_currentPlayer.modelID);
        m_teamCreator.m_currentModel = pmd.Value.model;
        if(m_currentPlayer.texture != null)
            DestroyImmediate(m_currentPlayer.texture, true);

        m_teamCreator.m_mode = 1;
        m_teamCreator.camera.Render();
        
        // Must follow the render, because mode 1 is what stores the player's bundle that loadModel
        // instantiates.
        m_teamCreator.loadModel();

        if (_callback != null)
        {
            _callback();
        }
    }


    /// <summary>
    /// Starts loading everything a team needs; actual rendering happens later in onPackLoaded,
    /// which the pack receives as its callback.
    /// </summary>
    public static void createTeam(teamDescriptor _team, bool _secondEquipation = false, callback _callback = null, int _max = 100)
    {        
        // AddComponent on the new active GameObject runs Awake at once, so the camera exists
        // before any render.
        if (m_teamCreator == null)
            m_teamCreator = new GameObject("teamCreator").AddComponent<TeamRenderer>();

        m_secondEquipation = _secondEquipation;

        m_currentTeam = _team;
        m_callback = _callback;
        

        StreamingPack pack = new StreamingPack("Needs", onPackLoaded);
        pack.addPackFile("Equipations");
        pack.addPackFile("Tattoes");
        pack.addPackFile("Armbands");
        pack.addPackFile("Wristbands");
        pack.addPackFile("Shoes");

        // With the default _max of 100 and a 12-player team, _max becomes 12; a negative _max
        // makes every loop below run zero times.
        if (_max > m_currentTeam.players.Length)
        {
            _max = m_currentTeam.players.Length;
        }

        m_currentMax = _max;

        for (int i = 0; i < m_currentMax; ++i)
        {
            if(m_currentTeam.players[i]==null)
                Debug.LogError("ERR >>> "+i);
            playerModelDescriptor? pmd = playerModelDescriptor.getByID(m_currentTeam.players[i].modelID);
            if (pmd != null)
            {
                // Once a player bundle loads, its main asset's first two characters choose the
                // animation bundle, e.g. a main asset named "MS..." adds "AnimsMS", which
                // loadModel instantiates later.
                pack.addPackFile("Players/" + pmd.Value.model, (object _assetBundle) =>
                {                    
                    // CARGAMOS LAS ANIMACIONES EN BASE AL CONTENIDO DEL BUNDLE
                    if (_assetBundle != null)
                    {
                        AssetBundle bundle = _assetBundle as AssetBundle;
                        string s = bundle.mainAsset.name.Substring(0, 2);
                        pack.addPackFile("Anims" + s);
                    }
                });
            }
            else
            {
                Debug.LogError("No se puede encontrar el modelo " + m_currentTeam.players[i].modelID); 
            }
        }

        // createTeam itself renders nothing; everything else happens in onPackLoaded.
        pack.close();
    }

    public static void onPackLoaded(object _userData)
    {
        // Color.ToString produces "RGBA(r, g, b, a)" text, so the hash changes with any kit ID or
        // color change.
        m_currentHash = "H" + m_currentTeam.tshirt + m_currentTeam.shorts + m_currentTeam.color11.ToString() + m_currentTeam.color12.ToString() + m_currentTeam.color13.ToString()
                                                                          + m_currentTeam.color21.ToString() + m_currentTeam.color22.ToString() + m_currentTeam.color23.ToString();

        float a = Time.realtimeSinceStartup;

        // The kit render comes first because mode 1 draws nothing until the team texture exists.
        m_teamCreator.updateEquipation();        
        for (int i = 0; i < m_currentMax; ++i)
        {
            m_currentPlayer = m_currentTeam.players[i];
            // Players with id 0 are skipped here and in the model loop.
            if (m_currentPlayer.id != 0)
                m_teamCreator.updatePlayer(m_currentHash);
        }        
        

        // All body textures are finished before any model is built; loadModel relies on the bundle
        // and texture set during each player's mode 1 render.
        for (int i = 0; i < m_currentMax; ++i)
        {
            m_currentPlayer = m_currentTeam.players[i];
            if (m_currentPlayer.id != 0)
                m_teamCreator.loadModel();
        }

        if (m_callback != null)
        {
            m_callback();
        }
    }


    /// <summary>
    /// Sets up the offscreen camera used for every bake.
    /// </summary>
    private void Awake()
    {
        // ARGB32 with a 16-bit depth buffer; the size matches the sheet layout used by all modes.
        RenderTexture m_mainCookerRenderTexture = new RenderTexture(m_width, m_heigth, 16, RenderTextureFormat.ARGB32);
        m_mainCookerRenderTexture.name = "CookerRenderTexture";
        m_mainCookerRenderTexture.isPowerOfTwo = true;
        m_mainCookerRenderTexture.Create();

        gameObject.AddComponent<Camera>();
        // Clearing to transparent black each render means each bake starts from an empty sheet.
        camera.backgroundColor = new Color(0, 0, 0, 0);
        camera.targetTexture = m_mainCookerRenderTexture;

        camera.clearFlags = CameraClearFlags.Color;
        // Centred at (512, 256) with half-height 256 and the texture's 2:1 aspect, the view spans
        // x 0..1024 and y 0..512 world units, matching the sheet pixels.
        camera.transform.position = new Vector3(m_width / 2, m_heigth / 2, 1 );
        camera.transform.rotation = Quaternion.Euler(0, 180, 180);
        // Only layer 29 is rendered; model2Texture moves a model there just for its portrait.
        camera.cullingMask = 1 << 29;//Cooker        
        camera.orthographic = true;
        camera.orthographicSize = m_heigth/2;
        camera.ResetAspect();
        camera.ResetProjectionMatrix();
        camera.ResetReplacementShader();
        camera.ResetWorldToCameraMatrix();
        // Disabled so the camera renders only on the explicit Render() calls.
        camera.enabled = false;

        gameObject.active = false;
        gameObject.layer = 31;

        // Adds the FXAA3 image effect with its shader loaded from Resources, so it applies to the
        // camera output.
        gameObject.AddComponent<FXAA3ImageEffect>().shader = Resources.Load("Shaders/FXAA3Shader", typeof(Shader)) as Shader;
    }

    /// <summary>
    /// Created lazily on first use and then reused; each draw sets its own color first.
    /// </summary>
    static Material cookerMaterial
    {
        get
        {
            if (m_cookerMaterial == null)
            {
                m_cookerMaterial = new Material(Resources.Load("Shaders/cookerBase") as Shader);
            }
            return m_cookerMaterial;
        }
    }


    static Material fontMaterial
    {
        get
        {
            if (m_fontMaterial == null)
            {
                m_fontMaterial = new Material(Resources.Load("Shaders/cookerFont") as Shader);
            }
            return m_fontMaterial;
        }
    }


    /// <summary>
    /// Runs right after each explicit Render(), while the camera's target texture is the active
    /// render target, so ReadPixels copies the freshly drawn sheet.
    /// </summary>
    void OnPostRender()
    {
        switch (m_mode)
        {
            case 0:
                {
                    // Mode 0: each garment is three mask layers drawn over each other, each tinted
                    // with one of the three kit colors.
                    AssetBundle bundle = StreamingDaemon.getPackFile("Equipations");
                    Texture t = bundle.Load("TShirts" + m_currentTeam.tshirt + "_1", typeof(Texture2D)) as Texture2D;
                    cookerMaterial.color = m_secondEquipation ? m_currentTeam.color21 : m_currentTeam.color11;
                    Graphics.DrawTexture(new Rect(0, 0, t.width * m_scale, t.height * m_scale), t, cookerMaterial);

                    t = bundle.Load("TShirts" + m_currentTeam.tshirt + "_2", typeof(Texture2D)) as Texture2D;
                    cookerMaterial.color = m_secondEquipation ? m_currentTeam.color22 : m_currentTeam.color12;
                    Graphics.DrawTexture(new Rect(0, 0, t.width * m_scale, t.height * m_scale), t, cookerMaterial);

                    t = bundle.Load("TShirts" + m_currentTeam.tshirt + "_3", typeof(Texture2D)) as Texture2D;
                    cookerMaterial.color = m_secondEquipation ? m_currentTeam.color23 : m_currentTeam.color13;
                    Graphics.DrawTexture(new Rect(0, 0, t.width * m_scale, t.height * m_scale), t, cookerMaterial);

                    // Shorts are looked up by m_currentTeam.shorts and drawn starting at x=236.
                    t = bundle.Load("Shorts" + m_currentTeam.shorts + "_1", typeof(Texture2D)) as Texture2D;
                    // The shorts layers reuse the same three tints as the shirt layers, in the
                    // same order.
                    cookerMaterial.color = m_secondEquipation ? m_currentTeam.color21 : m_currentTeam.color11;
                    Graphics.DrawTexture(new Rect(236, 0, t.width * m_scale, t.height * m_scale), t, cookerMaterial);

                    t = bundle.Load("Shorts" + m_currentTeam.shorts + "_2", typeof(Texture2D)) as Texture2D;
                    cookerMaterial.color = m_secondEquipation ? m_currentTeam.color22 : m_currentTeam.color12;
                    Graphics.DrawTexture(new Rect(236, 0, t.width * m_scale, t.height * m_scale), t, cookerMaterial);

                    t = bundle.Load("Shorts" + m_currentTeam.shorts + "_3", typeof(Texture2D)) as Texture2D;
                    cookerMaterial.color = m_secondEquipation ? m_currentTeam.color23 : m_currentTeam.color13;
                    Graphics.DrawTexture(new Rect(236, 0, t.width * m_scale, t.height * m_scale), t, cookerMaterial);
                    // This final layer is drawn untinted at x=351.
                    t = bundle.Load("TShirts_L1", typeof(Texture2D)) as Texture2D;
                    cookerMaterial.color = Color.white;
                    Graphics.DrawTexture(new Rect(351 , 0, t.width * m_scale, t.height * m_scale), t, cookerMaterial);


                    // RGB24 drops alpha; only the 433x413 kit region is kept.
                    m_currentTeam.texture = new Texture2D(m_equipationWidth, m_equipationHeight, TextureFormat.RGB24, false);
                    m_currentTeam.texture.ReadPixels(new Rect(0, 0, m_equipationWidth, m_equipationHeight), 0, 0, false);
                    m_currentTeam.texture.Apply();
                }
                break;

            case 1:
                // Mode 1 does nothing without a kit texture, leaving the player's texture
                // unassigned.
                if (m_currentTeam.texture != null)
                {
                    // Also stored on the player, because loadModel instantiates this bundle's main
                    // asset.
                    AssetBundle bundle = m_currentPlayer.bundle = StreamingDaemon.getPackFile("Players/" + m_currentModel);

                    //BODY
                    Graphics.DrawTexture(new Rect(0, 0, m_equipationWidth, m_equipationHeight), m_currentTeam.texture);
                    
                    // Skin sits just right of the kit region at x=432, and eyes just below it at
                    // y=414; either may be absent.
                    Texture t = bundle.Load("skin", typeof(Texture2D)) as Texture2D;
                    if(t!= null)
                        Graphics.DrawTexture(new Rect(432, 0, t.width * m_scale, t.height * m_scale), t);

                    t = bundle.Load("eyes", typeof(Texture2D)) as Texture2D;
                    if (t != null)
                        Graphics.DrawTexture(new Rect(0, 414, t.width * m_scale, t.height * m_scale), t);

                    //DEFAULT
                    clothDescriptor? cd = clothDescriptor.getByID(m_currentPlayer.inUse[6] != 0 ? m_currentPlayer.inUse[6] : (int)(54 * m_scale));
                    if (cd != null)
                    {
                        bundle = StreamingDaemon.getPackFile("Shoes");
                        t = bundle.Load("Shoes" + cd.Value.model + "_" + cd.Value.texture, typeof(Texture2D)) as Texture2D;
                        if (t != null)
                        {
                            Graphics.DrawTexture(new Rect(868, 0, t.width * m_scale, t.height * m_scale), t);
                        }                      
                    }

                    // inUse[0] and inUse[1] are tattoo slots drawn at y=424 and y=272; a value of
                    // 0 means no tattoo.
                    if (m_currentPlayer.inUse[0] != 0)
                    {
                        cd = clothDescriptor.getByID(m_currentPlayer.inUse[0]);
                        if (cd != null)
                        {                 

                            bundle = StreamingDaemon.getPackFile("Tattoes");

                            t = bundle.Load("tattoo" + cd.Value.texture, typeof(Texture2D)) as Texture2D;
                            if (t != null)
                            {

                                Graphics.DrawTexture(new Rect(614, 424, t.width * m_scale, t.height * m_scale), t);
                            }
                        }
                    }

                    if (m_currentPlayer.inUse[1] != 0)
                    {
                        cd = clothDescriptor.getByID(m_currentPlayer.inUse[1]);
                        if (cd != null)
                        {                            
                            bundle = StreamingDaemon.getPackFile("Tattoes");

                            t = bundle.Load("tattoo" + cd.Value.texture, typeof(Texture2D)) as Texture2D;
                            if (t != null)
                            {
                                Graphics.DrawTexture(new Rect(614, 272, t.width * m_scale, t.height * m_scale), t, new Rect(0, 0, 1, 1), 0, 0, 0, 0);                                
                            }
                        }
                    }
                    fontMaterial.color = Color.white;
                    // The "00" format pads the number, e.g. 7 becomes "07".
                    NumberRenderer.instance.drawNumber(m_currentPlayer.number.ToString("00"), 120, 310, 1, .7F, false, fontMaterial);
                    NumberRenderer.instance.drawNumber(m_currentPlayer.number.ToString("00"), 120, 100, 1, 1F, true, fontMaterial);
                    // Unlike the kit texture, the player texture captures the full 1024x512 sheet.
                    m_currentPlayer.texture = new Texture2D(m_width, m_heigth, TextureFormat.RGB24, false);
                    m_currentPlayer.texture.ReadPixels(new Rect(0, 0, m_width, m_heigth), 0, 0, false);
                    m_currentPlayer.texture.Apply();
                }
                break;

            case 2:
                // Mode 2: crops a 128x128 portrait around m_capPosition; for a head at screen
                // (512, 240) the rect starts at (448, 512 - 240 - 80 = 192).
                m_currentTexture = new Texture2D(128, 128, TextureFormat.ARGB32, false);
                m_currentTexture.wrapMode = TextureWrapMode.Clamp;
                Rect cr = new Rect(m_capPosition.x - 64, m_heigth - m_capPosition.y - 80, 128, 128);
                m_currentTexture.ReadPixels(cr, 0, 0, false);
                m_currentTexture.Apply();
                break;

            case 3:
                {
                    // Mode 3 needs an existing player texture; point filtering copies it pixel for
                    // pixel, and bilinear is restored before the new kit and numbers are drawn
                    // over it.
                    m_currentPlayer.texture.filterMode = FilterMode.Point;
                    Graphics.DrawTexture(new Rect(0, 0, m_width, m_heigth), m_currentPlayer.texture);
                    m_currentPlayer.texture.filterMode = FilterMode.Bilinear;
                    Graphics.DrawTexture(new Rect(0, 0, m_equipationWidth, m_equipationHeight), m_currentTeam.texture);
                    fontMaterial.color = Color.white;
                    NumberRenderer.instance.drawNumber(m_currentPlayer.number.ToString("00"), 120, 310, 1, .7F, false, fontMaterial);
                    NumberRenderer.instance.drawNumber(m_currentPlayer.number.ToString("00"), 120, 100, 1, 1F, true, fontMaterial);
                    // Reads back into the same texture that was just drawn, overwriting it in
                    // place.
                    m_currentPlayer.texture.ReadPixels(new Rect(0, 0, m_width, m_heigth), 0, 0, false);
                    m_currentPlayer.texture.Apply();
                }
                break;
        }

    }



    /// <summary>
    /// Attaches a shoe mesh to the player's skeleton, using the model from the inUse[6] cloth
    /// descriptor.
    /// </summary>
    public void setShoes(teamDescriptor.playerDescriptor _currentPlayer)
    {
        // Packs model and texture as model << 8 | texture, defaulting to model 1, texture 1; e.g.
        // model 3, texture 2 gives 770, and 770 >> 8 recovers 3. This holds only while texture is
        // below 256.
        int b = (1 << 8) | 1;

        clothDescriptor? cd = clothDescriptor.getByID(_currentPlayer.inUse[6]);
        if (cd != null)
        {
            b = (int)(cd.Value.model << 8) | (int)cd.Value.texture;
        }

        int m = b >> 8;

        Transform root = _currentPlayer.gameObject.transform;

        AssetBundle bundle = StreamingDaemon.getPackFile("Shoes");


        // The model's two-letter prefix selects the shoe prefab, e.g. "MS" with model 3 loads
        // "MS_Shoes03".
        GameObject g = bundle.Load(root.name.Substring(0, 2) + "_Shoes" + m.ToString("00")) as GameObject;

        // The mesh child may be named "shoes" or "Shoes".
        Transform mesh = g.transform.Find("shoes");
        if (mesh == null)
        {
            mesh = g.transform.Find("Shoes");
        }
        GameObject model = Instantiate(mesh.gameObject) as GameObject;
        model.transform.parent = root;


        // Rebinds the first six bones of the shoe mesh by name to the matching transforms of the
        // player's own skeleton, so the shoes follow its animation; a bone not named here stays
        // null.
        Transform[] boneTransforms = new Transform[6];
        for (int i = 0; i < 6; ++i)
        {
            string boneName = (model.renderer as SkinnedMeshRenderer).bones[i].name;
            switch (boneName)
            {
                case "Bip01 L Calf": boneTransforms[i] = root.FindChild("Bip01/Bip01 Pelvis/Bip01 L Thigh/Bip01 L Calf"); break;
                case "Bip01 L Foot": boneTransforms[i] = root.FindChild("Bip01/Bip01 Pelvis/Bip01 L Thigh/Bip01 L Calf/Bip01 L Foot"); break;
                case "Bip01 L Toe0": boneTransforms[i] = root.FindChild("Bip01/Bip01 Pelvis/Bip01 L Thigh/Bip01 L Calf/Bip01 L Foot/Bip01 L Toe0"); break;
                case "Bip01 R Calf": boneTransforms[i] = root.FindChild("Bip01/Bip01 Pelvis/Bip01 R Thigh/Bip01 R Calf"); break;
                case "Bip01 R Foot": boneTransforms[i] = root.FindChild("Bip01/Bip01 Pelvis/Bip01 R Thigh/Bip01 R Calf/Bip01 R Foot"); break;
                case "Bip01 R Toe0": boneTransforms[i] = root.FindChild("Bip01/Bip01 Pelvis/Bip01 R Thigh/Bip01 R Calf/Bip01 R Foot/Bip01 R Toe0"); break;
            }
        }
        (model.renderer as SkinnedMeshRenderer).bones = boneTransforms;
        (model.renderer as SkinnedMeshRenderer).updateWhenOffscreen = true;
        // Borrows the body's second material if present, else the first; loadModel has already set
        // the player texture on both.
        Material[] ms = root.Find("body").renderer.materials;

        if (ms.Length > 1)
        {
            model.renderer.material = ms[1];
        }
        else
        {
            model.renderer.material = ms[0];
        }
        // The name "shoes" is what setPlayerLayer looks up.
        model.name = "shoes";

    }


    /// <summary>
    /// _type 0..3 picks right armband, left armband, right wristband or left wristband, read from
    /// inUse[2]..inUse[5]; the item must already exist as a child on the skeleton.
    /// </summary>
    void setItem(teamDescriptor.playerDescriptor _currentPlayer, int _type)
    {
        Transform root = _currentPlayer.gameObject.transform;
        clothDescriptor? c_cd;
        c_cd = null;
        string child1 = string.Empty;
        string child2 = string.Empty;

        switch (_type)
        {
            case 0: child1 = "Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/"; child2 = "Armband_right"; c_cd = clothDescriptor.getByID(_currentPlayer.inUse[2]); break;
            case 1: child1 = "Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/"; child2 = "Armband_left";   c_cd = clothDescriptor.getByID(_currentPlayer.inUse[3]); break;
            case 2: child1 = "Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/"; child2 = "Wristband_right";  c_cd = clothDescriptor.getByID(_currentPlayer.inUse[4]); break;
            case 3: child1 = "Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/"; child2 = "Wristband_left";   c_cd = clothDescriptor.getByID(_currentPlayer.inUse[5]); break;
        }

        Transform wb = root.Find(child1 + child2);
        if (wb != null)
        {
            MeshFilter mf = (MeshFilter)wb.GetComponent(typeof(MeshFilter));
            if (mf != null)
            {
                // With no descriptor the mesh is cleared, which hides that item.
                if (c_cd == null)
                {
                    mf.sharedMesh = null;
                }
                else
                {
                    if (_type < 2)//armband
                    {
                        mf.sharedMesh = StreamingDaemon.getPackFile("Armbands").Load(child2) as Mesh;
                        // Right-side items get a horizontally mirrored texture scale of (-1, 1).
                        if(_type == 0)
                            wb.renderer.material.mainTextureScale = new Vector2(-1, 1);
                        wb.renderer.material.mainTexture = StreamingDaemon.getPackFile("Armbands").Load("armband" + c_cd.Value.model + "_" + c_cd.Value.texture) as Texture2D;
                    }
                    else //wristbands
                    {
                        mf.sharedMesh = StreamingDaemon.getPackFile("Wristbands").Load(child2) as Mesh;
                        if (_type == 2)
                            wb.renderer.material.mainTextureScale = new Vector2(-1, 1);
                        wb.renderer.material.mainTexture = StreamingDaemon.getPackFile("Wristbands").Load("wristband" + c_cd.Value.model + "_" + c_cd.Value.texture) as Texture2D;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Builds the current player's model: it merges the model bundle's parts onto the animation
    /// prefab, textures and dresses it, captures a portrait and leaves it hidden.
    /// </summary>
    public void loadModel()
    {
        // Works on m_currentPlayer, whose bundle and texture come from an earlier mode 1 render.
        teamDescriptor.playerDescriptor p = m_currentPlayer;
        playerModelDescriptor? pmd = playerModelDescriptor.getByID(p.modelID);
        string modelPrefix = "MM";

        if (pmd != null)
        {

            GameObject root = Instantiate(p.bundle.mainAsset) as GameObject;
            // The two-letter prefix of the model's name selects the animation bundle and the
            // player type.
            modelPrefix = root.name.Substring(0, 2);


            //Destruimos el modelo anterior.
            if (p.gameObject != null)
            {
                // Any previous model for this player is destroyed before the new one replaces it.
                DestroyImmediate(p.gameObject);
            }

            //Instanciamos nuevo modelo.
            p.gameObject = Instantiate(StreamingDaemon.getPackFile("Anims" + modelPrefix).mainAsset) as GameObject;
            // The model's name is needed by setShoes, which reads its prefix.
            p.gameObject.name = root.name;


            // Each reparent removes child 0 from root, so looping until childCount is 0 moves
            // every child onto the animated object.
            while (root.transform.childCount != 0)
            {
                root.transform.GetChild(0).parent = p.gameObject.transform;
            }

            // The emptied bundle instance is no longer needed.
            DestroyImmediate(root);

            Transform body = p.gameObject.transform.Find("body");

            if (body != null)
            {
                // Both body material slots get the baked body texture when present.
                body.renderer.materials[0].mainTexture = p.texture;

                if (body.renderer.materials.Length > 1)
                {
                    body.renderer.materials[1].mainTexture = p.texture;
                }
            }


            //Colocamos las zapas.
            setShoes(p);
            
            
            // Teams marked fake get no BasketPlayer component.
            if (!m_currentTeam.fake)
            {
                BasketPlayer bp = p.gameObject.AddComponent<BasketPlayer>();
                bp.descriptor = p;
               
                    // The index becomes the type: MU 0, MT 1, MS 2, MM 3; any other prefix leaves
                    // type unchanged.
                    string[] s = { "MU", "MT", "MS", "MM" };
                    for (int i = 0; i < s.Length; ++i)
                    {
                        if (modelPrefix == s[i])
                        {
                            bp.type = i;
                            break;
                        }
                    }
                

            }
           

            //1.-Right Armband.
            setItem(p, 0);
            //2.-Left Armband.
            setItem(p, 1);
            //3.-Right Wristband.
            setItem(p, 2);
            //4.-Left Wristband.
            setItem(p, 3);

            //6.-Creamos un frame 

            model2Texture(p, m_currentHash);
            // Renamed after the portrait capture, since setShoes used the earlier name.
            p.gameObject.name = pmd.Value.model;

            // Layer 31 deactivates the model until setPlayerLayer moves it to layer 0.
            setPlayerLayer(p.gameObject, 31);
            
        }



    }


    /// <summary>
    /// Captures the front portrait. It moves the model onto the camera's layer 29 and places it in
    /// a fixed pose, renders mode 2, then restores the original layer and transform.
    /// </summary>
    public void model2Texture(teamDescriptor.playerDescriptor _currentPlayer, string _hash)
    {
        _hash += (_currentPlayer.inUse[6] + _currentPlayer.inUse[1] + _currentPlayer.inUse[0]);
        GameObject go = _currentPlayer.gameObject;



        // setPlayerLayer with 29 also activates the model, makes its collider a trigger and
        // disables its state machine while it is staged.
        int layer = go.layer;
        setPlayerLayer(go, 29 );

        Vector3 pos = go.transform.position;
        Vector3 scale = go.transform.localScale;
        Quaternion rot = go.transform.rotation;

        go.transform.position = new Vector3(m_heigth, m_heigth, -100);
        go.transform.rotation = Quaternion.Euler(0, 0, 180);
        // The model is scaled by 130 and rotated 180 degrees around z to fit the camera's world
        // space.
        go.transform.localScale = new Vector3(130, 130, 130.1f);
                                     
        float head = go.transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head").position.y;
        // Shifts the model so the head lands at y = 256 + 16 = 272; e.g. a head at y=300 gives
        // diff 28, and the model moves from y=512 to y=484.
        float diff = head - ((((float)m_heigth) * .5f) + 16.0f); //16.0f el radio del jugador;
        go.transform.position = new Vector3(m_heigth, m_heigth - diff, -100);
        m_capPosition = camera.WorldToScreenPoint(go.transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head").position);
        m_mode = 2;
        camera.Render();

        setPlayerLayer(go, layer);

        // Points at the texture mode 2 created for this capture.
        _currentPlayer.front = m_currentTexture;

        // The saved transform is restored.
        go.transform.position = pos;
        go.transform.localScale = scale;
        go.transform.rotation = rot;
    }


    /// <summary>
    /// Rebakes the current player's body texture through mode 1; the team's kit texture must
    /// already exist.
    /// </summary>
    public void updatePlayer(string _hash)
    {

        playerModelDescriptor? pmd = playerModelDescriptor.getByID(m_currentPlayer.modelID);
        m_currentModel = pmd.Value.model;

        // Nulling after destroy ensures the check below triggers the mode 1 render.
        if (m_currentPlayer.texture != null)
        {
            DestroyImmediate(m_currentPlayer.texture, true);
            m_currentPlayer.texture = null;
        }
        _hash += (m_currentPlayer.inUse[6] + m_currentPlayer.inUse[1] + m_currentPlayer.inUse[0]);

        if (m_currentPlayer.texture == null)
        {
            m_mode = 1;
            camera.Render();
        }

        if (m_currentPlayer.texture != null)
        {
            m_currentPlayer.texture.Apply();
        }
    }

    /// <summary>
    /// Destroys the old kit texture, then renders mode 0 to build a new one from the current team.
    /// </summary>
    public void updateEquipation()
    {
        if (m_currentTeam.texture != null)
        {
            DestroyImmediate(m_currentTeam.texture, true);
        }

        m_mode = 0;
        camera.Render();
    }


    /// <summary>
    /// Moves a player model between layers and sets the state that goes with each: 31 deactivates
    /// it, 0 makes it a solid, active player, and any other layer makes it a passive trigger. A
    /// null object is ignored.
    /// </summary>
    public static void setPlayerLayer(GameObject _go, int _layer)
    {
        if (_go == null)
        {
            return;
        }

        _go.layer = _layer;

        if (_layer == 31)
        {
            Utils.activeRecursive(_go, false);
        }
        else
        {
            Utils.activeRecursive(_go, true);
        }


        // A parent's layer does not carry over to its children, so each rendered part is set by
        // its own path.
        Transform t = _go.transform.Find("body");
        if (t != null)
        {
            t.gameObject.layer = _layer;
        }
        t = _go.transform.Find("shoes");
        if (t != null)
        {
            t.gameObject.layer = _layer;
        }

        t = _go.transform.Find("blob");
        if (t != null)
        {
            t.gameObject.layer = _layer;
        }
        t = _go.transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Armband_right");
        if (t != null)
        {
            t.gameObject.layer = _layer;
        }
        t = _go.transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Wristband_right");
        if (t != null)
        {
            t.gameObject.layer = _layer;
        }
        t = _go.transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Armband_left");
        if (t != null)
        {
            t.gameObject.layer = _layer;
        }
        t = _go.transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Wristband_left");
        if (t != null)
        {
            t.gameObject.layer = _layer;
        }

      

        BasketPlayer bp = _go.GetComponent<BasketPlayer>();

        if (_layer == 0)
        {
            // On layer 0 the collider becomes solid but ignores the ball, when one exists.
            if (_go.collider != null)
            {
                _go.collider.isTrigger = false;
                if(BasketCourt.ball)
                    Physics.IgnoreCollision(_go.collider, BasketCourt.ball.collider);
            }

            if (bp != null)
            {
                bp.stateMachine.enabled = true;
            }
        }
        else
        {
            // Any non-zero layer, including 29 during portrait capture, turns the collider into a
            // trigger and stops the state machine.
            if (_go.collider != null)
            {
                _go.collider.isTrigger = true;
            }

            if (bp != null)
            {
                bp.stateMachine.enabled = false;
            }
        }
    }
}
