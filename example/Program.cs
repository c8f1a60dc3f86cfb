// The host: plays the engine's part for the scripts. It builds each scene's objects (the engine's scene
// files are not part of this code), runs frames and hands in a user's input, one command a line.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using Image = UnityEngine.UI.Image;

public static class Host
{
    static readonly string[] ARScenes = { "AR_test", "AR_zhiye", "AR_shengxiao", "AR_jieri", "AR_jiaotong", "five" };

    /// <summary>
    /// Commands are read until input ends or a script sets Engine.quit; a command that throws, such
    /// as one with a missing word, a non-numeric count or an unknown enum name, prints its message
    /// and the loop goes on.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "AR_test");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            try { Run(line); }
            catch (Exception e) { Console.WriteLine($"cannot run \"{line}\": {e.Message}"); }
    }

    /// <summary>
    /// Reset runs first so nothing from an earlier scene is left. The two hooks are set before the
    /// load so that Engine.Load builds the scene through Build and bundle reads go through Bundle.
    /// </summary>
    public static void Start(string scene)
    {
        Engine.Reset();
        SceneManager.sceneBuilder = Build;
        AssetBundle.reader = Bundle;
        Engine.Load(scene);
    }

    public static void Run(string line)
    {
        // Splits on whitespace, but a double-quoted run stays one word without its quotes: show
        // "Main Camera" gives the two words show and Main Camera.
        var words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        if (words.Length == 0) return;
        GameObject Target() => words.Length > 1 ? Engine.Find(words[1]) : null;
        // Gives word i as an integer, or the default when the line has fewer words; a word that is
        // not a number throws, and Main reports it.
        int Number(int i, int otherwise) => words.Length > i ? int.Parse(words[i]) : otherwise;
        switch (words[0])
        {
            case "load": Engine.Load(words[1]); break;
            // frames N runs N frames, one when N is left out, and stops early once a script sets
            // quit.
            case "frames": for (int i = Number(1, 1); i > 0 && !Engine.quit; i--) Engine.Frame(); break;
            case "key":
                var key = Enum.Parse<KeyCode>(words[1]);
                // key NAME N holds the key over N frames, one by default, with the second argument
                // true only on the first of them, and releases it after the last.
                for (int i = 0; i < Number(2, 1) && !Engine.quit; i++) { Input.Hold(key, i == 0); Engine.Frame(); }
                Input.Release(key);
                break;
            case "touch":
                // The phase name is matched in any case and a missing coordinate is 0, so touch
                // began 100 200 sets that phase at (100, 200); one frame then runs so that scripts
                // see the touch.
                Input.SetTouch(Enum.Parse<TouchPhase>(words[1], true), new Vector2(Number(2, 0), Number(3, 0)));
                Engine.Frame();
                break;
            case "camera": CameraDevice.Instance.SetPicture(words[1]); break;
            default:
                // Every other command names its object in the second word. Engine.Find also finds
                // inactive objects, and an unknown name or a one-word line reports the whole line.
                var target = Target();
                if (target == null) { Console.WriteLine("unknown command or object: " + line); return; }
                // click sends the third word as the message name; visible sends OnBecameVisible
                // for on and OnBecameInvisible for any other word.
                if (words[0] == "click") target.SendMessage(words[2]);
                else if (words[0] == "visible") target.SendMessage(words[2] == "on" ? "OnBecameVisible" : "OnBecameInvisible");
                else if (words[0] == "track") target.GetComponent<TrackableBehaviour>().OnTrackerUpdate(Enum.Parse<TrackableBehaviour.Status>(words[2]));
                else if (words[0] == "show") Show(target);
                else Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// Prints the object's state, then one indented line per component, skipping components whose
    /// Describe gives null.
    /// </summary>
    static void Show(GameObject o)
    {
        var t = o.transform;
        Console.WriteLine($"{o.name} active={o.activeInHierarchy} position={t.position} rotation={t.rotation.eulerAngles} scale={t.localScale}");
        foreach (var line in o.GetComponents<Component>().Select(c => c.Describe()).Where(d => d != null))
            Console.WriteLine("  " + line);
    }

    /// <summary>
    /// Position and rotation are set as local values after parenting, so a child sits relative to
    /// its parent; a null parent makes a root object.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.transform.localPosition = position;
        go.transform.localRotation = Quaternion.identity;
        return go;
    }

    static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite { name = n }).ToArray();

    /// <summary>
    /// Reached through SceneManager.sceneBuilder from Engine.Load. A scene name that no branch
    /// matches builds nothing, so the scene stays empty.
    /// </summary>
    static void Build(string scene)
    {
        if (ARScenes.Contains(scene)) BuildAR();
        else if (scene == "AR_lifangti")
        {
            var camera = ARCamera();
            camera.AddComponent<DatabaseLoadBehaviour>();
            Obj("Canvas");
            Obj("ArLifangti").AddComponent<ArLifangti>();
        }
        else if (scene == "ShowingScene")
        {
            var camera = Obj("Main Camera", null, new Vector3(0, 2, 0));
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            Obj("Directional Light").AddComponent<AudioSource>();
            var stands = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // The stands sit 120 degrees apart on a circle of radius 10 around the origin,
                // each turned a further 180 degrees to face the centre: for i = 1 the stand is at
                // about (8.66, 0, -5) and faces along (-0.87, 0, 0.5), toward the origin.
                float angle = i * 120;
                stands[i] = Obj("Stand" + (i + 1), null, Quaternion.Euler(0, angle, 0) * new Vector3(0, 0, 10));
                stands[i].transform.rotation = Quaternion.Euler(0, angle + 180, 0);
                var model = Obj("Model" + (i + 1), stands[i]);
                model.tag = "Model";
                model.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
                model.AddComponent<Animation>();
            }
            camera.AddComponent<CamAround>().threePlane = stands;
        }
        else if (scene == "HelpScene")
        {
            Obj("Directional Light").AddComponent<AudioSource>();
            var canvas = Obj("Canvas");
            var help = Obj("Help").AddComponent<HelpScripts>();
            help.helpSprites = Sprites("help1", "help2", "help3");
            help.image = Obj("Image", canvas).AddComponent<Image>();
            // The image starts on the first help sprite, and only the first dot stays active.
            help.image.sprite = help.helpSprites[0];
            help.dianSprites = Enumerable.Range(1, 3).Select(i => Obj("Dot" + i, canvas)).ToArray();
            help.dianSprites[1].SetActive(false);
            help.dianSprites[2].SetActive(false);
        }
        else if (scene == "LoadingScene")
            Obj("Loading").AddComponent<Loading2>().slider = Obj("Slider", Obj("Canvas")).AddComponent<Slider>();
    }

    static GameObject ARCamera()
    {
        var camera = Obj("ARCamera");
        // Tagged MainCamera so that Camera.main finds its Camera.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        camera.AddComponent<VuforiaBehaviour>();
        return camera;
    }

    static void BuildAR()
    {
        ARCamera();
        var light = Obj("Directional light");
        light.AddComponent<AudioSource>();
        var game = light.AddComponent<GameCollion>();
        // Engine.Prefab takes Jishiqi out of the scene's object list, so name lookups and frames
        // don't reach it and it is held only through game.jishi.
        game.jishi = Engine.Prefab(Obj("Jishiqi"));
        game.jishi.AddComponent<TimeScript>();
        game.beginorstopImages = Sprites("btn_REC_begin", "btn_REC_stop");
        game.language = Sprites("btn_CH", "btn_ENG");
        game.lock_unlock = Sprites("btn_unlock", "btn_lock");
        Obj("NameText").AddComponent<Text>();
        var canvas = Obj("Canvas");
        // TimeOver and Logo start inactive; Engine.Find still reaches them.
        Obj("TimeOver", canvas).SetActive(false);
        Obj("Logo", canvas).SetActive(false);
        var panel = Obj("MainPanel", canvas);
        var right = Obj("Right", panel);
        right.AddComponent<Animation>();
        Obj("btn_REC", right).AddComponent<Image>().sprite = game.beginorstopImages[0];
        Obj("btn_Language", right).AddComponent<Image>().sprite = game.language[0];
        Obj("btn_Lock", right).AddComponent<Image>().sprite = game.lock_unlock[0];
        Obj("Text", Obj("Buttom", panel)).AddComponent<Text>();
        for (int i = 1; i <= 2; i++)
        {
            var card = Obj("card" + i, null, new Vector3(i == 1 ? -3 : 3, 0, 10));
            card.AddComponent<TrackableBehaviour>();
            card.AddComponent<DefaultTrackableEventHandler_Color>();
            Obj("Quad", card).AddComponent<MeshRenderer>().sharedMaterial = new Material("Guide");
            Obj("TruePos", card);
            for (int j = 0; j < 4; j++)
            {
                // Corners go row by row: j = 0 and 1 sit at z = 1, with x = -1 and then 1; j = 2
                // and 3 sit at z = -1, so Corner4 is at (1, 0, -1).
                var corner = Obj("Corner" + (j + 1), card, new Vector3(j % 2 == 0 ? -1 : 1, 0, j < 2 ? 1 : -1));
                corner.AddComponent<MeshRenderer>().sharedMaterial = new Material("Marker");
                corner.AddComponent<InScreen>();
            }
        }
    }

    // The model in a card's bundle: card1 holds Bus, card2 the two-part Dragon.
    static UnityEngine.Object Bundle(string name)
    {
        // One material per call, shared by every renderer of the model built here.
        var vidTex = new Material("VidTexPatch");
        GameObject model;
        // Any name other than card1 gives the Dragon.
        if (name == "card1")
        {
            model = Obj("Bus");
            model.AddComponent<MeshRenderer>().sharedMaterial = vidTex;
            model.AddComponent<CameraImageAccess>();
            model.AddComponent<Animation>();
            model.AddComponent<BoxCollider>();
        }
        else
        {
            model = Obj("Dragon");
            model.AddComponent<CameraImageAccess_Child>();
            Obj("Body", model).AddComponent<MeshRenderer>().sharedMaterial = vidTex;
            Obj("Tail", model, new Vector3(0, 0, -1)).AddComponent<MeshRenderer>().sharedMaterial = vidTex;
        }
        var names = model.AddComponent<ModelName>();
        (names.chname, names.engname) = name == "card1" ? ("公交车", "Bus") : ("龙", "Dragon");
        // Returned through Engine.Prefab, so the model is out of the scene's object list.
        return Engine.Prefab(model);
    }
}
