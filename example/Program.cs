// The engine's part: builds the room as its scene would, runs its frames and finds contacts.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds one scene on the static Engine and drives it: Run turns a command into input held over
/// some frames, and Physics is handed to each Engine.Frame, so it runs after the scripts' Start and
/// before their Update.
/// </summary>
public class Room
{
    /// <summary>
    /// Gravity is per second squared: each airborne frame takes 20/60 ≈ 0.333 off the vertical
    /// velocity.
    /// </summary>
    const float FrameTime = 1 / 60f, Gravity = 20;

    public GameObject player, floor, bg;
    public PlayerController pc;
    public LevelManager lvl;
    /// <summary>
    /// Objects in contact on the last step; it decides between sending OnTriggerEnter2D and only
    /// OnTriggerStay2D.
    /// </summary>
    HashSet<GameObject> touching = new();
    /// <summary>
    /// Starts false with the player at y 0, so the first step's gravity puts y about 0.0056 below
    /// 0, which counts as landing.
    /// </summary>
    bool onFloor;

    public Room()
    {
        // Engine state is static; without this reset a second Room would also hold the first one's
        // objects.
        Engine.Reset();
        // The floor has no collider; Physics treats y 0 as the floor, and this transform is what
        // the collision carries.
        floor = new GameObject { tag = "floor" };
        player = new GameObject { tag = "Player" };
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Animator>();
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Collider2D>();
        player.AddComponent<AudioSource>();
        pc = player.AddComponent<PlayerController>();
        pc.speed = 5;
        pc.jumpSpeed = 10;
        pc.airControl = 0.1f;
        pc.deadzone = 0.2f;
        pc.click = new AudioClip { length = 1 };
        pc.flashlight = Add<SpriteRenderer>(0, 1);
        lvl = player.AddComponent<LevelManager>();
        lvl.billy = new AudioClip { length = 20 };

        lvl.camera = Add<Camera>(0, 2, -10);
        lvl.camera.orthographicSize = 5;
        CameraFollow follow = lvl.camera.gameObject.AddComponent<CameraFollow>();
        follow.parent = player.transform;
        follow.speed = 3;
        follow.y_offset = 2;
        lvl.camera.gameObject.AddComponent<Parallax>().speed = 0.5f;
        bg = Add<SpriteRenderer>(0, 3, 5, tag: "bg").gameObject;
        Add<SpriteRenderer>(10, 3, 5, tag: "bg");

        lvl.text = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            lvl.text.Add(Add<Text>(0, 0).gameObject);
            lvl.text[i].GetComponent<Text>().enabled = i == 0;
        }
        // Triggers 1 to 3 sit at x 4, 8 and 12 on the floor line; CircleCollider2D is a
        // Collider2D, so Physics finds them.
        for (int i = 1; i < 4; i++)
        {
            TextTrigger trigger = Add<CircleCollider2D>(4 * i, 0).gameObject.AddComponent<TextTrigger>();
            trigger.num = i;
            trigger.lvl = lvl;
        }

        Add<Collider2D>(16, 0, tag: "lightswitch").gameObject.AddComponent<AudioSource>().clip = new AudioClip { length = 0.5f };
        lvl.lamp = Add<SpriteRenderer>(18, 4);
        lvl.picture = Add<SpriteRenderer>(20, 0, tag: "picture");
        // Run calls the lamp yellow only when its color equals Color.yellow exactly.
        lvl.lamp.color = lvl.picture.color = new Color(0.3f, 0.3f, 0.3f);
        lvl.picture.gameObject.AddComponent<Collider2D>();
        AudioSource hum = lvl.picture.gameObject.AddComponent<AudioSource>();
        hum.clip = new AudioClip { length = 600 };
        hum.Play();
        lvl.tvStatic = Add<SpriteRenderer>(24, 4);
        lvl.tvBilly = Add<SpriteRenderer>(24, 4);
        lvl.tvBilly.enabled = false;
        // One frame before any command, so each enabled script's Start has run and the player
        // stands on the floor.
        Engine.Frame(FrameTime, Physics);
    }

    T Add<T>(float x, float y, float z = 0, string tag = "Untagged") where T : Component, new()
    {
        GameObject g = new GameObject { tag = tag };
        g.transform.position = new Vector3(x, y, z);
        return g.AddComponent<T>();
    }

    // Plays one command; returns what the player would see.
    public string Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float value;
        // Jump and submit hold their button for one frame; it counts as pressed down there unless
        // the previous command's last frame held it too.
        int frames = 1;
        if (w.Length == 3 && w[0] == "walk" && float.TryParse(w[1], out value) && int.TryParse(w[2], out frames))
        {
            Input.axes["Horizontal"] = value;
        }
        else if (w.Length == 1 && (w[0] == "jump" || w[0] == "submit"))
        {
            Input.held.Add(w[0] == "jump" ? "Jump" : "Submit");
        }
        else if (w.Length == 2 && w[0] == "wait" && float.TryParse(w[1], out value))
        {
            // For example, wait 0.5 gives 30 frames; anything under half a frame, or negative,
            // runs none.
            frames = (int)Math.Round(value / FrameTime);
        }
        else
        {
            return "commands: walk AXIS FRAMES | jump | submit | wait SECONDS";
        }
        for (int i = 0; i < frames && !Application.hasQuit; i++)
        {
            Engine.Frame(FrameTime, Physics);
        }
        Input.axes.Clear();
        Input.held.Clear();
        Vector3 p = player.transform.position, c = lvl.camera.transform.position;
        // FindIndex gives -1 when every text is disabled, which the report shows as none.
        int shown = lvl.text.FindIndex(t => t.GetComponent<Text>().enabled);
        return $"player {p.x:F2},{p.y:F2} grounded {pc.grounded} walking {player.GetComponent<Animator>().GetBool("walking")}"
            + $" facing {(player.GetComponent<SpriteRenderer>().flipX ? "left" : "right")} | camera {c.x:F2},{c.y:F2}"
            + $" size {lvl.camera.orthographicSize} | bg {bg.transform.position.x:F2} | text {(shown < 0 ? "none" : shown)}"
            + $" | lamp {(lvl.lamp.color == Color.yellow ? "yellow" : "dim")} | flashlight {(pc.flashlight.enabled ? "on" : "off")}"
            + $" | TV {(lvl.tvBilly.enabled ? "Billy" : "static")} | audio {(player.GetComponent<AudioSource>().isPlaying ? "playing" : "silent")}";
    }

    // The player moves by its velocity, falls while off the floor, and gets its contacts with the
    // floor and with enabled colliders within a unit.
    void Physics()
    {
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        if (!onFloor)
        {
            body.velocity += Vector2.up * (-Gravity * FrameTime);
        }
        Vector3 p = player.transform.position + new Vector3(body.velocity.x, body.velocity.y, 0) * FrameTime;
        // True only when the state flips: grounded but now above 0, or airborne and now at or
        // below 0, where the player is snapped to 0 with no vertical speed.
        if (onFloor == p.y > 0)
        {
            onFloor = !onFloor;
            if (onFloor)
            {
                p.y = 0;
                body.velocity = new Vector2(body.velocity.x, 0);
            }
            player.SendMessage(onFloor ? "OnCollisionEnter2D" : "OnCollisionExit2D", new Collision2D { transform = floor.transform });
        }
        player.transform.position = p;
        // Contacts use the new position and ignore z; anything farther than one unit, or without
        // an enabled Collider2D, leaves touching.
        foreach (GameObject t in Engine.objects)
        {
            Collider2D trigger = t.GetComponent<Collider2D>();
            Vector3 d = t.transform.position - p;
            if (t == player || trigger == null || !trigger.enabled || d.x * d.x + d.y * d.y > 1)
            {
                touching.Remove(t);
                continue;
            }
            // Add is true only on a contact's first frame, which gets Enter then Stay; each side
            // gets the other's collider.
            foreach (string message in touching.Add(t) ? new[] { "OnTriggerEnter2D", "OnTriggerStay2D" } : new[] { "OnTriggerStay2D" })
            {
                player.SendMessage(message, trigger);
                t.SendMessage(message, player.GetComponent<Collider2D>());
            }
        }
    }
}

/// <summary>
/// Reads commands until end of input or until the game quits, printing each report.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Room room = new Room();
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(room.Run(line));
        }
        if (Application.hasQuit)
        {
            Console.WriteLine("Application.Quit: the game ends");
        }
    }
}
