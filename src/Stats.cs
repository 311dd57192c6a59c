/*
 * Holds game-wide settings as static fields and loads and saves them. readStats first applies an
 * optional config.ini through processLines, then loads input keys, then sets volume, graphics,
 * chat, language and zone from PlayerPrefs or fixed defaults. saveStats writes the same
 * PlayerPrefs keys except the zone. reportBug sends a rate-limited bug report with the calling
 * stack to a web service.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Text;
using System.Reflection;

public class Stats {
    public static float sfxVolumen = 1f;
    public static float msxVolumen = 1f;
    public static int gfxQuality = 1;
    public static int gfxWidth = 1024;
    public static int gfxHeight = 768;
    public static bool gfxFullScreen = false;
    public static bool forceLight = false;
    public static bool chatOn = true;
    public static bool useAnalitycs = true;

    public static string culture = "es-ES";
    public static string zone = "34";

    public const int idJuego = 1;

    public const int version = 4000;
    public const int maxLevel = 30;
    public enum cards { eLast = 4 }
    public const bool beta = true;

    public static bool wrapMode = true;

    public const bool unloadUnusedAssets = false;
    public const bool useLocalText = false;

    public static teamDescriptor currentTeam;
    public static Hashtable loginInfo;

    public const string buildDate = "111216F";

    public const float sellPercent = 0.1f; 

    public const char passChar = '▪';
    /// <summary>
    /// Consola trims its on-screen log against this limit.
    /// </summary>
    public const int maxChatLines = 20;
    public const int maxHistoryLines = 60;
    public const float xDorsal = 120;

    public const float maxLatency = 0.25f;

    public const float checkSessionTime = 1200f; 

    public const float timeScale = 0.9f;

    public const int targetFrameRate = 30;

    public static string baseURL = "http://192.168.1.13:8080/GAME";
    public static string mediaURL = "http://media.example:80";

    public static string URLLobby = "192.168.1.13:8901";
    public static string URLGame = "192.168.1.13:8901";
    public static int portForced = -1;

    public static string keyMode = "en-US";

    public static uint matchID = 1;
    public static uint teamID = 78;
    public static uint userID = 78;

    public const float gravity = 13.81f;
    public const int timeOuts = 2;

    public const float timeToUnlockBall = 3.0f;

    public const int maxPlayers = 15;

    public static int effectivePossessionTime = 14000;
    public static int forceShotTimeThreshold = 3500;
    public static int numberFaultsPerPlayer = 3;

    /// <summary>
    /// Blackboard.AntiFrustration only acts when this is Mode.pve.
    /// </summary>
    public static Mode gameMode;
    public const float interTimeTime = 30.0f;
    public static float startTimeTime = 0.0f;
    public static bool quickReturn = false;

    public static bool useConfig = false;

    public static Texture2D manager;
    public static Texture2D logoType;

    public static void readStats(){
        // Because the PlayerPrefs reads below run afterwards, a config value for a field such as
        // gfxWidth or culture is always replaced by the stored preference or the default.
        if(File.Exists(Application.dataPath + "/Data/config.ini")){
            useConfig = true;
            processLines(File.ReadAllLines(Application.dataPath + "/Data/config.ini"));
        }

        CInput.loadKeys();

        if (PlayerPrefs.HasKey("SFXVolume"))
        {
            sfxVolumen = PlayerPrefs.GetFloat("SFXVolume");
        }
        else
        {
            sfxVolumen = 1f;
        }
        if (PlayerPrefs.HasKey("MSXVolume"))
        {
            msxVolumen = PlayerPrefs.GetFloat("MSXVolume");
        }
        else
        {
            msxVolumen = 1f;
        }

        if (PlayerPrefs.HasKey("resQuality"))
            gfxQuality = PlayerPrefs.GetInt("resQuality");
        else
            gfxQuality = 1;

        if (PlayerPrefs.HasKey("resWidth"))
            gfxWidth = PlayerPrefs.GetInt("resWidth");
        else
            gfxWidth = 1024;

        if (PlayerPrefs.HasKey("resHeight"))
            gfxHeight = PlayerPrefs.GetInt("resHeight");
        else
            gfxHeight = 768;

        if (PlayerPrefs.HasKey("resFullScreen"))
            gfxFullScreen = PlayerPrefs.GetInt("resFullScreen") == 1;
        else
            gfxFullScreen = false;

        if (PlayerPrefs.HasKey("chatOn"))
            chatOn = PlayerPrefs.GetInt("chatOn") == 1;
        else
            chatOn = true;

        if (PlayerPrefs.HasKey("Lenguaje"))
            culture = PlayerPrefs.GetString("Lenguaje");
        else
            culture = "en-US";

        if (PlayerPrefs.HasKey("Zone"))
            zone = PlayerPrefs.GetString("Zone");
        else
        {
            // The default zone is also written back, so the key exists on later runs.
            zone = "34";
            PlayerPrefs.SetString("Zone", zone);
        }

        // Only two-letter codes are mapped: "EN" becomes "en-US" and any other two-letter value,
        // including "en", becomes "es-ES".
        if (culture.Length == 2)
        {
            if (culture == "EN")
                culture = "en-US";
            else
                culture = "es-ES";
        }
    }

    /// <summary>
    /// Each line of the form name=value sets the public static field of that name; for example
    /// "gfxQuality = 2" sets gfxQuality to 2. Only string and int fields are assigned, fields of
    /// other types are found but left unchanged, and unknown names are logged.
    /// </summary>
    public static void processLines(string[] _lines){
        foreach(string line in _lines){
            string l = line.Trim();
            // Trimmed lines of two characters or fewer are skipped, as are lines starting with //.
            if (l.Length > 2) {
                if(l[0] == '/' && l[1] == '/')
                    continue;

                string[] par = l.Split('=');
                // Splitting on every '=' means a value that itself contains '=' gives more than
                // two parts, and the line is ignored.
                if (par.Length == 2){
                    FieldInfo fi = typeof(Stats).GetField(par[0].Trim(), BindingFlags.Static | BindingFlags.Public);
                    if (fi != null){
                        if (fi.FieldType == typeof (string)){
                            fi.SetValue(null, par[1].Trim());
                        }
                        else if(fi.FieldType == typeof (int)){
                            // int.Parse throws on a value that is not a whole number, and nothing
                            // here catches it, so later lines are not applied.
                            fi.SetValue(null, int.Parse(par[1].Trim()));
                        }
                    }else{
                        MyDebug.Log("Intenta cambiar el campo " + par[0] + " pero no existe");
                    }
                }
            }
        }
    }

    public static void saveStats(){
        CInput.saveKeys();
        PlayerPrefs.SetFloat("SFXVolume", sfxVolumen);
        PlayerPrefs.SetFloat("MSXVolume", msxVolumen);
        PlayerPrefs.SetInt("resQuality" , gfxQuality);
        PlayerPrefs.SetInt("resWidth", gfxWidth);
        PlayerPrefs.SetInt("resHeight", gfxHeight);
        PlayerPrefs.SetInt("resFullScreen", gfxFullScreen ? 1 : 0);
        PlayerPrefs.SetInt("chatOn", chatOn ? 1 : 0);
        PlayerPrefs.SetString("Lenguaje", culture);
    }

    public static float m_lastCall = -5.0f;
    public static float m_minBugTime = 5.0f;

    public static void reportBug(string _par1, string _par2){
        // Allows at most one report per m_minBugTime seconds of real time; m_lastCall starts at
        // -5, so a call at time 0 is already allowed.
        if (m_lastCall + m_minBugTime > Time.realtimeSinceStartup)
            return;

        m_lastCall = Time.realtimeSinceStartup;

        System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
        string s = "[";
        // Frame 0 is reportBug and frame 1 is its caller; both are skipped, and the remaining
        // frames are listed outermost first as /Type.Method.
        for(int i=st.FrameCount-1;i>=2;i--)
            s += "/"+st.GetFrame(i).GetMethod().ReflectedType+"."+st.GetFrame(i).GetMethod().Name;
        s += "]";

        WWWForm form = new WWWForm();
        form.AddField("par1", _par1);
        form.AddField("par2", _par2 + " " + s);
        newWSDaemon.callWS("/publicWS/bug.jsp", null, null, form);
    }

}
