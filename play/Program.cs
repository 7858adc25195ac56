// The start: the host's part. It composes TitleScene and PlayScene in code, loads TitleScene, then
// plays frames on keys read from standard input, a line a step: "50 D Space" holds D and Space for
// 50 frames.
using System;
using System.Linq;
using ScrambleKit;
using TMPro;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Compose();
        Engine.Load("TitleScene");
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0 && int.TryParse(words[0], out int frames))
            {
                // A name that the game doesn't use is pressed to no effect.
                Play(frames, words.Skip(1).Select(w => Enum.TryParse(w, out KeyCode key) ? key : KeyCode.None).ToArray());
            }
        }
    }

    public static void Play(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            Engine.Frame(keys);
        }
    }

    public static void Compose()
    {
        Register("TitleScene", () =>
        {
            Make("Title").AddComponent<TitleKeyCheck>();
            Hand();
        });
        Register("PlayScene", PlayScene);
    }

    static void Register(string name, Action compose)
    {
        Engine.Scenes[name] = () =>
        {
            Console.WriteLine("scene " + name);
            compose();
        };
    }

    static void PlayScene()
    {
        // The player comes first: other scripts read Player.instance in their Start.
        GameObject player = Make("Player", 0, -2);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.5f);
        player.AddComponent<Player>();
        player.AddComponent<PlatformerMovement>();
        player.AddComponent<PlatformerInput>();
        player.AddComponent<Boostable>();
        player.AddComponent<PitDeathCheck>().PitDeathFX = FX("PitDeathFX");
        player.AddComponent<Stabilizer>();
        GameObject umbrellaObject = Make("Umbrella");
        umbrellaObject.transform.parent = player.transform;
        umbrellaObject.AddComponent<SpriteRenderer>();
        Umbrella umbrella = umbrellaObject.AddComponent<Umbrella>();
        umbrella.ClosedPosition = new Vector3(0.5f, 0, 0);
        umbrella.ClosedEulers = new Vector3(0, 0, -60);
        umbrella.OpenPosition = new Vector3(0, 1, 0);
        umbrella.OpenSprite = new Sprite();
        umbrella.ClosedSprite = new Sprite();
        umbrella.OpenFX = FX("OpenFX");
        umbrella.CloseFX = FX("CloseFX");

        Scoreboard scoreboard = Make("Scoreboard").AddComponent<Scoreboard>();
        scoreboard.goldenText = Make("Golden").AddComponent<TextMeshPro>();
        scoreboard.blueText = Make("Blue").AddComponent<TextMeshPro>();
        scoreboard.purpleText = Make("Purple").AddComponent<TextMeshPro>();

        // Round the clock face: the two lower links are higher than their platforms, the two upper
        // ones lower. The player stands one unit above the lowest platform.
        PlatformPop[] platforms = { Platform(0, -3, 4), Platform(4.5f, -0.5f, 3), Platform(0, 2, 3), Platform(-4.5f, -0.5f, 3) };
        SecondHand hand = Hand();
        hand.Platforms = platforms.ToList();
        hand.PlatformNexts = platforms.Select((p, i) => platforms[(i + 1) % platforms.Length].transform).ToList();

        // Spawns until tick 56: golden at 3, 12 ... 48 s, blue at 3, 6 ... 54 s, purple at 4, 8.5 ... 53.5 s.
        FXTrigger scorePop = FX("ScorePopFX"), failPop = FX("FailPopFX");
        Zone(Balloon.BalloonColor.Golden, 9, 3, scorePop, failPop);
        Zone(Balloon.BalloonColor.Blue, 3, 3, scorePop, failPop);
        Zone(Balloon.BalloonColor.Purple, 4.5f, 4, scorePop, failPop);

        Celebration celebration = Make("Celebration", 0, 4).AddComponent<Celebration>();
        celebration.CelebrationText = celebration.gameObject.AddComponent<TextMeshPro>();
        celebration.Gold = new Color(1, 0.84f, 0);
        celebration.Purple = new Color(0.6f, 0.2f, 0.8f);
        celebration.Plain = new Color(1, 1, 1);

        Make("CautionLine", 0, -6).AddComponent<CautionLineDestroyer>();
        Make("ReloadSceneKey").AddComponent<ReloadSceneKey>();
    }

    static GameObject Make(string name, float x = 0, float y = 0)
    {
        var o = new GameObject(name);
        o.transform.position = new Vector3(x, y, 0);
        return o;
    }

    // A template outside the scene: not updated, not found by FindWithTag.
    static GameObject Prefab(string name)
    {
        GameObject o = Make(name);
        Engine.objects.Remove(o);
        return o;
    }

    // Art does not exist: each effect places a blank object.
    static FXTrigger FX(string name) => new FXTrigger { Effect = Prefab(name) };

    static SecondHand Hand()
    {
        SecondHand hand = Make("SecondHand").AddComponent<SecondHand>();
        hand.TickSmallFX = FX("TickSmallFX");
        hand.TickBigFX = FX("TickBigFX");
        return hand;
    }

    static PlatformPop Platform(float x, float y, float width)
    {
        GameObject platform = Make("Platform", x, y);
        platform.AddComponent<BoxCollider2D>().size = new Vector2(width, 0.5f);
        platform.AddComponent<OneWayPlatform>();
        return platform.AddComponent<PlatformPop>();
    }

    static void Zone(Balloon.BalloonColor color, float interval, float delay, FXTrigger scorePop, FXTrigger failPop)
    {
        GameObject prefab = Prefab(color + "Balloon");
        prefab.tag = "Balloon";
        Balloon balloon = prefab.AddComponent<Balloon>();
        balloon.color = color;
        balloon.ScorePopFX = scorePop;
        balloon.FailPopFX = failPop;
        BoxCollider2D box = prefab.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(0.8f, 1);
        prefab.AddComponent<DestroyBelow>();

        // Below the screen, across its width.
        SpawnZone zone = Make(color + "Zone", 0, -8).AddComponent<SpawnZone>();
        zone.Prefab = prefab.transform;
        zone.SpawnInterval = interval;
        zone.InitialDelay = delay;
        zone.SpawnArea = new Vector3(12, 1, 0);
    }
}
