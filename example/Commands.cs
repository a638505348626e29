using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using PlayerCharacter;
using UnityEngine;
using UnityEngine.InputSystem;
using Object = UnityEngine.Object;

/// <summary>
/// The commands of the example, which do what Unity's player would: run the frames, deliver the
/// players' input as PlayerInput does, and deliver the trigger and collision contacts.
/// </summary>
public partial class Level
{
    private const string Commands =
        "commands: device NAME | join ID | move P X Y | jump P 1|0 | shoot P | pause P | enter A B | exit A B\n" +
        "          hit bullet|projectile P | step N | state\n" +
        "A and B: a course object's name, pN (player N), gN (player N's glass) or streamN (beer stream N)\n";

    // Trigger contacts that have begun and not ended
    private readonly List<(GameObject a, GameObject b)> contacts = new List<(GameObject, GameObject)>();

    /// <summary>
    /// Runs one command and returns what it shows. A command that cannot be read changes nothing
    /// and shows the list of commands.
    /// </summary>
    public string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        try
        {
            switch (words[0])
            {
                case "device":
                    return "device " + words[1] + " has id " + InputSystem.AddDevice(words[1]).deviceId + "\n";
                case "join":
                    InputDevice device = InputSystem.devices.Single(d => d.deviceId == int.Parse(words[1]));
                    joinAction.Perform(new InputAction.CallbackContext(true, true, new InputControl(device)));
                    return "";
                case "move":
                    Vector2 stick = new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                    return Press(int.Parse(words[1]), true, player => player.OnMovement(new InputAction.CallbackContext(stick)));
                case "jump":
                    bool held = words[2] == "1" || (words[2] == "0" ? false : throw new FormatException());
                    return Press(int.Parse(words[1]), true, player => player.OnJump(new InputAction.CallbackContext(held)));
                case "shoot":
                    return Press(int.Parse(words[1]), true, player => player.ShootProjectile(new InputAction.CallbackContext(true, true)));
                case "pause":
                    return Press(int.Parse(words[1]), false, player => player.OnStart(new InputAction.CallbackContext(true)));
                case "enter":
                case "exit":
                    return Contact(Find(words[1]), Find(words[2]), words[0] == "enter");
                case "hit":
                    return Hit(words[1], Player(int.Parse(words[2])).gameObject);
                case "step":
                    for (int i = int.Parse(words[1]); i > 0; i--)
                    {
                        Engine.Step();
                        Stay();
                    }
                    return "";
                case "state":
                    return State();
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is KeyNotFoundException || e is InvalidOperationException)
        {
        }
        return Commands;
    }

    // Input reaches a player only while it is active, and gameplay input only on the Gameplay map
    private string Press(int number, bool gameplay, Action<PlayerMovementController> press)
    {
        PlayerMovementController player = Player(number);
        PlayerInput input = player.GetComponent<PlayerInput>();
        if (!input.inputIsActive)
        {
            return "player " + number + "'s input is off\n";
        }
        if (gameplay && input.currentActionMap.name != PlayerInputActionMapNames.Gameplay)
        {
            return "player " + number + "'s input is on the " + input.currentActionMap.name + " map\n";
        }
        press(player);
        return "";
    }

    public PlayerMovementController Player(int number) =>
        Object.FindObjectsOfType<PlayerMovementController>().Single(player => player.GetPlayerNumber() == number);

    // A course object by name, pN (player N), gN (player N's glass) or streamN (beer stream N)
    public GameObject Find(string name)
    {
        if (name.Length > 1 && char.IsDigit(name[1]) && (name[0] == 'p' || name[0] == 'g'))
        {
            PlayerMovementController player = Player(int.Parse(name.Substring(1)));
            return name[0] == 'p' ? player.gameObject : player.GetComponentsInChildren<FillUpGlass>().Single().gameObject;
        }
        return objects[name];
    }

    private static bool Touches(GameObject gameObject) => gameObject.activeInHierarchy && gameObject.GetComponent<Collider>().enabled;

    private string Contact(GameObject a, GameObject b, bool begins)
    {
        if (begins)
        {
            if (!Touches(a) || !Touches(b)) return a.name + " and " + b.name + " cannot touch: one is inactive or has its collider off\n";
            contacts.Add((a, b));
        }
        else if (contacts.RemoveAll(c => c.a == a && c.b == b || c.a == b && c.b == a) == 0)
        {
            return a.name + " and " + b.name + " are not touching\n";
        }
        string message = begins ? "OnTriggerEnter" : "OnTriggerExit";
        a.SendMessage(message, b.GetComponent<Collider>());
        b.SendMessage(message, a.GetComponent<Collider>());
        return "";
    }

    // After every frame, to both sides of every contact while both can touch
    private void Stay()
    {
        contacts.RemoveAll(c => c.a == null || c.b == null);
        foreach ((GameObject a, GameObject b) in contacts.Where(c => Touches(c.a) && Touches(c.b)).ToList())
        {
            a.SendMessage("OnTriggerStay", b.GetComponent<Collider>());
            b.SendMessage("OnTriggerStay", a.GetComponent<Collider>());
        }
    }

    // The newest live shot of that kind collides with the player
    private static string Hit(string kind, GameObject player)
    {
        Component[] shots = kind == "bullet" ? Object.FindObjectsOfType<Bullet>() : kind == "projectile" ? Object.FindObjectsOfType<Projectile>() : throw new FormatException();
        if (shots.Length == 0) return "no " + kind + " is flying\n";
        GameObject shot = shots.Last().gameObject;
        shot.SendMessage("OnCollisionEnter", new Collision(player));
        player.SendMessage("OnCollisionEnter", new Collision(shot));
        return "";
    }

    private string State()
    {
        StringBuilder state = new StringBuilder();
        foreach (PlayerMovementController player in Object.FindObjectsOfType<PlayerMovementController>().OrderBy(p => p.GetPlayerNumber()))
        {
            CharacterController controller = player.GetComponent<CharacterController>();
            state.Append("player " + player.GetPlayerNumber() + ": position " + player.transform.position + ", grounded " + controller.isGrounded +
                ", ragdolled " + !controller.enabled + ", beer " + player.beer.sharedMaterial.GetFloat("_FillAmount").ToString("F2", CultureInfo.InvariantCulture));
            foreach (FillUpGlass glass in player.GetComponentsInChildren<FillUpGlass>())
            {
                state.Append(", glass " + glass.GetComponent<Renderer>().material.GetFloat("_FillAmount").ToString("F2", CultureInfo.InvariantCulture));
            }
            state.AppendLine();
        }
        int open = Array.FindIndex(streams, stream => stream.activeSelf);
        return state.Append("open beer stream: " + (open < 0 ? "none" : "stream" + open) + ", camera at " + cameraTransform.position + "\n").ToString();
    }
}
