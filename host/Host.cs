// Plays the engine's part for the scripts in src/: holds the build list, builds each scene in code as
// the editor would from its scene file, runs it frame by frame on the stand-in in stubs/ and reads
// sticks, keys and contacts from typed commands, printing what happens.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Main prints this whenever Run returns false, so one line answers every unknown or malformed
    /// command.
    /// </summary>
    const string Usage = "commands: click | stick N H V | press KEY | touch A B | part A B | place A X Y Z | step [N]";

    /// <summary>
    /// Name passed to the last Load; the tests read it to see whether a frame switched scenes.
    /// </summary>
    public static string scene;

    static Host()
    {
        // Order sets the build indices: Main loads index 0, and SceneManager.LoadScene(2) resolves
        // to "World1"; an index outside the array throws inside LoadScene.
        SceneManager.buildList = new[] { "Menu", "PressAnyKey", "World1" };
    }

    // Empties the scene and builds the named one, setting the fields that the inspector would.
    public static void Load(string name)
    {
        // Every GameObject constructor adds itself to Engine.objects, so without this the old
        // scene's objects and contacts would keep getting messages beside the new ones.
        Engine.Clear();
        // Dropped so that the request that led here does not reload the scene again on the next
        // Step.
        SceneManager.requested = null;
        scene = name;
        Console.WriteLine("scene " + name);
        // A name matching none of the branches leaves an empty scene, since Clear has already run.
        if (name == "Menu")
        {
            var menu = new GameObject("menu").AddComponent<Menu>();
            menu.menuButton = menu.gameObject.AddComponent<Button>();
            menu.menuButton.onClick = menu.StartScreen;
        }
        else if (name == "PressAnyKey")
        {
            new GameObject("prompt").AddComponent<NextLevel>().level = "World1";
        }
        else if (name == "World1")
        {
            Player("P1", 1, new Vector3(-3f, 1f, 0f));
            Player("P2", 2, new Vector3(3f, 1f, 0f));
            // Ground and walls differ only by tag; the tests expect a thud from ground contact and
            // glass from the walls.
            new GameObject("ground") { tag = "ground" }.AddComponent<Collider>();
            new GameObject("walls") { tag = "walls" }.AddComponent<Collider>();

            var center = new GameObject("center") { tag = "Center" };
            center.transform.localScale = new Vector3(150f, 150f, 100f);
            // A trigger on either side makes the engine send OnTrigger messages with the other
            // Collider instead of OnCollision with a Collision.
            center.AddComponent<Collider>().isTrigger = true;
            center.AddComponent<AudioSource>();
            var killer = center.AddComponent<CenterKiller>();
            killer.ring = new GameObject("ring");
            killer.lightning = new GameObject("lightning");
            // The centre test expects 195 at a strike and 220 again later.
            killer.lightning.transform.position = new Vector3(0f, 220f, 0f);
            killer.deathSFXs = new[] { Clip("death") };

            // The cloud prefab is an asset: built as an object, then kept out of the running scene.
            var cloud = new GameObject("cloud");
            cloud.AddComponent<SpriteRenderer>();
            var movement = cloud.AddComponent<cloudMovement>();
            // Points at its own object, so Instantiate rewrites it to each clone.
            movement.cloud = cloud;
            movement.cloudSprite = new[] { new Sprite(), new Sprite() };
            // Destroy only removes it from Engine.objects: it gets no messages and Print skips it,
            // but it still works as the template that Instantiate copies.
            Object.Destroy(cloud);
            new GameObject("clouds").AddComponent<CloudSpawn>().clouds = cloud;

            // AddComponent returns the renderer; its gameObject leads back to fog to add Fog.
            new GameObject("fog").AddComponent<SpriteRenderer>().gameObject.AddComponent<Fog>();
            new GameObject("wind").AddComponent<Wind>();
        }
    }

    static void Player(string name, int number, Vector3 spawn)
    {
        var player = new GameObject(name) { tag = "Player" };
        player.transform.position = spawn;
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        // Added before the three named sources, so GetComponent<AudioSource> returns this one; the
        // dash test checks it.
        player.AddComponent<AudioSource>();
        var controller = player.AddComponent<PlayerController>();
        // The stick command writes the axes Horizontal2 and Vertical2 for number 2, and the tests
        // press "joystick 2 button 0" for P2.
        controller.playerNumber = number;
        controller.speed = 5f;
        controller.asCompGlass = player.AddComponent<AudioSource>();
        controller.asCompPain = player.AddComponent<AudioSource>();
        controller.asCompThud = player.AddComponent<AudioSource>();
        controller.model = new GameObject(name + "model");
        controller.stunTime = player.AddComponent<Text>();
        controller.sliderTarget = player.AddComponent<Slider>();
        controller.thudSFXs = new[] { Clip("thud") };
        controller.painSFXs = new[] { Clip("pain") };
        controller.glassSFXs = new[] { Clip("glass") };
        controller.dashSFXs = new[] { Clip("dash") };
    }

    // A blank placeholder for a missing sound.
    static AudioClip Clip(string name) => new AudioClip { name = name };

    // One frame, then the scene that LoadScene asked for.
    public static void Step()
    {
        Engine.Step();
        // The switch waits until the whole frame has run, so a LoadScene call during a frame takes
        // effect before the next command is read.
        if (SceneManager.requested != null) Load(SceneManager.requested);
    }

    static void Main()
    {
        // Lets float.TryParse accept "0.5" and makes Print write dots on any machine locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Load(SceneManager.buildList[0]);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Repeated spaces make no empty words, and a blank line gives no words, so it is
            // skipped without printing Usage.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0 && !Run(words)) Console.WriteLine(Usage);
        }
    }

    // Runs one command; false where it is unknown, names no object or holds a bad number.
    static bool Run(string[] words)
    {
        float x, y, z;
        switch (words[0])
        {
            case "click":
                // Uses the first Button in object order; a scene without one makes the command
                // fail.
                var button = Engine.objects.Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
                if (button == null) return false;
                button.onClick();
                return true;
            case "stick":
                // "stick 1 0.5 -1" sets Horizontal1 to 0.5 and Vertical1 to -1; axes keep their
                // values over frames, unlike keys.
                if (words.Length != 4 || !int.TryParse(words[1], out int number) || !float.TryParse(words[2], out x) || !float.TryParse(words[3], out y)) return false;
                Input.axes["Horizontal" + number] = x;
                Input.axes["Vertical" + number] = y;
                return true;
            case "press":
                if (words.Length < 2) return false;
                // Rejoins the words so that names with spaces, such as "joystick 1 button 0",
                // work; the key counts only for the next step, since Engine.Step clears keys at
                // its end.
                Input.keys.Add(string.Join(" ", words.Skip(1)));
                return true;
            case "touch":
            case "part":
                var a = words.Length == 3 ? Find(words[1]) : null;
                var b = words.Length == 3 ? Find(words[2]) : null;
                if (a == null || b == null) return false;
                // touch sends Enter on the next frame and Stay after it; part turns the pair into
                // Exit on the next frame, then drops it, and succeeds even for a pair that never
                // touched.
                if (words[0] == "touch") Engine.Touch(a, b);
                else Engine.Part(a, b);
                return true;
            case "place":
                var target = words.Length == 5 ? Find(words[1]) : null;
                if (target == null || !float.TryParse(words[2], out x) || !float.TryParse(words[3], out y) || !float.TryParse(words[4], out z)) return false;
                // Only the transform moves; the Rigidbody's velocity stays as it was.
                target.transform.position = new Vector3(x, y, z);
                return true;
            case "step":
                int frames = 1;
                // && binds tighter than ||, so "step" runs 1 frame and "step 5" runs 5; "step 0"
                // runs none but still prints, and "step x" fails.
                if (words.Length > 2 || words.Length == 2 && !int.TryParse(words[1], out frames)) return false;
                for (int i = 0; i < frames; i++) Step();
                Print();
                return true;
        }
        return false;
    }

    /// <summary>
    /// Null when no object in the running scene has the name; with duplicates the first one wins.
    /// </summary>
    public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);

    // The time and each object of the scene, with the clips that played since the last print.
    static void Print()
    {
        // Time.time is the frame count times 0.02, e.g. 50 frames print 1.00; the count is not
        // reset when a scene loads.
        Console.WriteLine($"time {Time.time:0.00}");
        foreach (var o in Engine.objects)
        {
            string line = $"{o.name} {o.transform.position} scale {o.transform.localScale}";
            var player = o.GetComponent<PlayerController>();
            if (player != null)
            {
                // The yaw is printed as stored, with no wrap into 0 to 360.
                line += $" velocity {o.GetComponent<Rigidbody>().velocity} facing {player.model.transform.rotation.eulerAngles.y}"
                    + $" dashing {player.GetDash()} stunned {player.GetStuned()} stun {player.stunTime.text}";
            }
            foreach (var source in o.GetComponents<AudioSource>().Where(a => a.isPlaying))
            {
                line += " plays " + source.clip.name;
                // Play only sets this flag and nothing clears it, so without this a clip would be
                // listed on every later print.
                source.isPlaying = false;
            }
            Console.WriteLine(line);
        }
    }
}
