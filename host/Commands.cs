using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    // Typed commands, one a line. Tests call Run with the same lines a player types.
    public static class Commands
    {
        public const string Help =
            "key K [N] | down K | up K | mouse DX DY [N] | scroll AMOUNT [N] | mousebutton B [N] | click NAME | rightclick NAME | " +
            "drag FROM TO | type NAME TEXT | choose NAME ENTRY | load SCENE | step [N] | wait SECONDS | texts | state | look NAME | " +
            "server CMD ... | steam join|invite NAME | quit";

        public static IEnumerable<string> Run(string line)
        {
            string[] parts = (line ?? string.Empty).Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
            {
                return Array.Empty<string>();
            }
            try
            {
                return Execute(parts[0].ToLowerInvariant(), parts.Skip(1).ToArray(), line.Trim());
            }
            catch (Exception e)
            {
                return new[] { "error: " + e.Message };
            }
        }

        private static int Count(string[] args, int index, int fallback)
        {
            return args.Length > index ? int.Parse(args[index], CultureInfo.InvariantCulture) : fallback;
        }

        private static float Number(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        private static string Rest(string line, int words)
        {
            string rest = line;
            for (int i = 0; i < words; i++)
            {
                int space = rest.IndexOf(' ');
                rest = space < 0 ? string.Empty : rest.Substring(space + 1).TrimStart();
            }
            return rest;
        }

        private static IEnumerable<string> Execute(string verb, string[] args, string line)
        {
            switch (verb)
            {
                case "key":
                    KeyCode key = ParseKey(args[0]);
                    Input.SetKey(key, true);
                    Game.Frames(Count(args, 1, 1));
                    Input.SetKey(key, false);
                    Game.Frames(1);
                    break;
                case "down":
                    Input.SetKey(ParseKey(args[0]), true);
                    Game.Frames(1);
                    break;
                case "up":
                    Input.SetKey(ParseKey(args[0]), false);
                    Game.Frames(1);
                    break;
                case "mouse":
                    int frames = Count(args, 2, 1);
                    Input.SetAxis("Mouse X", Number(args[0]));
                    Input.SetAxis("Mouse Y", Number(args[1]));
                    Game.Frames(frames);
                    Input.SetAxis("Mouse X", 0f);
                    Input.SetAxis("Mouse Y", 0f);
                    break;
                case "scroll":
                    Input.SetAxis("Mouse ScrollWheel", Number(args[0]));
                    Game.Frames(Count(args, 1, 1));
                    Input.SetAxis("Mouse ScrollWheel", 0f);
                    break;
                case "mousebutton":
                    int button = int.Parse(args[0], CultureInfo.InvariantCulture);
                    Input.SetMouseButton(button, true);
                    Game.Frames(Count(args, 1, 1));
                    Input.SetMouseButton(button, false);
                    Game.Frames(1);
                    break;
                case "click":
                    Click(Rest(line, 1));
                    Game.Frames(1);
                    break;
                case "rightclick":
                    Click(FindActive(Rest(line, 1)), PointerEventData.InputButton.Right);
                    Game.Frames(1);
                    break;
                case "drag":
                    // Names may hold spaces ("Item VEST"): the first split where both halves name an active object.
                    int split = Enumerable.Range(1, args.Length - 1).FirstOrDefault(i => Named(string.Join(" ", args.Take(i))) != null && Named(string.Join(" ", args.Skip(i))) != null);
                    Drag(FindActive(string.Join(" ", args.Take(Math.Max(split, 1)))), FindActive(string.Join(" ", args.Skip(Math.Max(split, 1)))));
                    break;
                case "type":
                    TypeInto(args[0], Rest(line, 2));
                    Game.Frames(1);
                    break;
                case "choose":
                    Choose(args[0], Rest(line, 2));
                    Game.Frames(1);
                    break;
                case "load":
                    string scene = Rest(line, 1);
                    if (!new[] { MenuScene.Name, MatchScene.Name, BrawlScene.Name }.Contains(scene))
                    {
                        // As PLAY OFFLINE does (GoToScene with goOffline).
                        Landfall.Network.PhotonServerConnector.GoOffline();
                    }
                    SceneManager.LoadScene(scene);
                    Game.Frames(2);
                    break;
                case "step":
                    Game.Frames(Count(args, 0, 1));
                    break;
                case "wait":
                    Game.Seconds(Number(args[0]));
                    break;
                case "texts":
                    return VisibleTexts().Select(t => "text: " + t).ToList();
                case "state":
                    return Game.StateLines();
                case "look":
                    return new[] { Game.LookLine(FindActive(Rest(line, 1))) };
                case "server":
                    return new[] { "server: " + Game.Server.Admin(Rest(line, 1)) };
                case "steam":
                    return new[] { "steam: " + Steam(args[0].ToLowerInvariant(), Rest(line, 2)) };
                case "quit":
                    Application.Quit();
                    break;
                case "help":
                    return new[] { Help };
                default:
                    return new[] { "unknown command: " + verb + " (" + Help + ")" };
            }
            return Array.Empty<string>();
        }

        // Steam's part when a friend (STEAM_FRIENDS) joins the local user's party lobby, or invites the local user to a
        // lobby of the friend's own (made by the friend's game, with the region the local user plays in); the member and
        // lobby data are what the friend's game sets.
        private static string Steam(string verb, string name)
        {
            SteamStandIn.Friend friend = SteamStandIn.Friends.Find(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            SteamStandIn.Lobby party = SteamStandIn.Lobbies.Values.FirstOrDefault(l => l.Members.Contains(SteamStandIn.LocalUser));
            if (friend == null || party == null)
            {
                return friend == null ? "no friend named " + name : "the player is in no lobby";
            }
            // The friend's game puts its user id in its member data at once.
            if (verb == "join")
            {
                bool joined = SteamStandIn.RemoteJoin(party.Id, friend.Id);
                SteamStandIn.RemoteSetMemberData(party.Id, friend.Id, "PhotonKey", "friend-" + friend.Id);
                return joined ? friend.Name + " joined the party" : friend.Name + " cannot join";
            }
            if (verb != "invite")
            {
                return "steam join|invite NAME";
            }
            CSteamID lobby = SteamStandIn.RemoteCreateLobby(friend.Id);
            string region;
            SteamStandIn.Lobbies[lobby.m_SteamID].Data["RegionKey"] = party.Data.TryGetValue("RegionKey", out region) ? region : string.Empty;
            SteamStandIn.RemoteSetMemberData(lobby, friend.Id, "PhotonKey", "friend-" + friend.Id);
            SteamStandIn.RemoteInvite(friend.Id, lobby, friend.AppId);
            return friend.Name + " invites the player";
        }

        public static KeyCode ParseKey(string name)
        {
            if (name.Length == 1 && char.IsDigit(name[0]))
            {
                return KeyCode.Alpha0 + (name[0] - '0');
            }
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        private static GameObject Named(string name)
        {
            return Object.FindObjectsOfType<Transform>()
                .Select(t => t.gameObject)
                .FirstOrDefault(g => g.activeInHierarchy && string.Equals(g.name, name, StringComparison.OrdinalIgnoreCase));
        }

        public static GameObject FindActive(string name)
        {
            GameObject found = Named(name);
            if (found == null)
            {
                throw new InvalidOperationException("no active object named '" + name + "'");
            }
            return found;
        }

        public static void Click(string name)
        {
            Click(FindActive(name), PointerEventData.InputButton.Left);
        }

        // A click with the given button: a button, toggle or pointer handler on the target, as the mouse gives it.
        public static void Click(GameObject target, PointerEventData.InputButton which)
        {
            string name = target.name;
            Button button = which == PointerEventData.InputButton.Left ? target.GetComponent<Button>() : null;
            if (button != null)
            {
                if (!button.interactable)
                {
                    throw new InvalidOperationException("'" + name + "' is not interactable");
                }
                button.onClick.Invoke();
            }
            Toggle toggle = which == PointerEventData.InputButton.Left ? target.GetComponent<Toggle>() : null;
            if (toggle != null)
            {
                toggle.isOn = !toggle.isOn;
            }
            PointerEventData data = new PointerEventData(EventSystem.current) { button = which, position = target.transform.position };
            foreach (IPointerClickHandler handler in Handlers<IPointerClickHandler>(target))
            {
                handler.OnPointerClick(data);
            }
            foreach (IPointerDownHandler handler in Handlers<IPointerDownHandler>(target))
            {
                handler.OnPointerDown(data);
            }
            data.hovered.Add(target);
            foreach (IPointerUpHandler handler in Handlers<IPointerUpHandler>(target))
            {
                handler.OnPointerUp(data);
            }
        }

        // Press on FROM, move over TO (its pointer-enter runs), release there: the drag and drop of the inventory screen.
        public static void Drag(GameObject from, GameObject to)
        {
            PointerEventData data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, position = from.transform.position };
            Input.SetMousePosition(from.transform.position);
            Input.SetMouseButton(0, true);
            foreach (IPointerDownHandler handler in Handlers<IPointerDownHandler>(from))
            {
                handler.OnPointerDown(data);
            }
            Game.Frames(1);
            foreach (IPointerExitHandler handler in Handlers<IPointerExitHandler>(from))
            {
                handler.OnPointerExit(data);
            }
            Input.SetMousePosition(to.transform.position);
            data.position = to.transform.position;
            // As the event system does, the enter goes to TO and each parent up to one that FROM shares.
            for (Transform over = to.transform; over != null && !from.transform.IsChildOf(over); over = over.parent)
            {
                data.hovered.Add(over.gameObject);
                foreach (IPointerEnterHandler handler in Handlers<IPointerEnterHandler>(over.gameObject))
                {
                    handler.OnPointerEnter(data);
                }
            }
            Game.Frames(1);
            Input.SetMouseButton(0, false);
            // The release goes to the object pressed, wherever the pointer is.
            foreach (IPointerUpHandler handler in Handlers<IPointerUpHandler>(from))
            {
                handler.OnPointerUp(data);
            }
            Game.Frames(2);
        }

        private static IEnumerable<T> Handlers<T>(GameObject target)
        {
            return target.GetComponents<MonoBehaviour>().OfType<T>().ToList();
        }

        public static void TypeInto(string name, string text)
        {
            GameObject target = FindActive(name);
            InputField field = target.GetComponent<InputField>();
            if (field != null)
            {
                field.text = text;
                field.onEndEdit.Invoke(text);
                return;
            }
            TMP_InputField tmp = target.GetComponent<TMP_InputField>();
            if (tmp != null)
            {
                tmp.text = text;
                tmp.onEndEdit.Invoke(text);
                tmp.onSubmit.Invoke(text);
                return;
            }
            Slider slider = target.GetComponent<Slider>();
            if (slider != null)
            {
                slider.value = Number(text);
                return;
            }
            throw new InvalidOperationException("'" + name + "' takes no text");
        }

        public static void Choose(string name, string entry)
        {
            TMP_Dropdown dropdown = FindActive(name).GetComponent<TMP_Dropdown>();
            int index = dropdown.options.FindIndex(o => string.Equals(o.text, entry, StringComparison.OrdinalIgnoreCase));
            dropdown.value = index >= 0 ? index : int.Parse(entry, CultureInfo.InvariantCulture);
        }

        public static List<string> VisibleTexts()
        {
            List<string> texts = new List<string>();
            foreach (Graphic text in Object.FindObjectsOfType<Graphic>())
            {
                string value = text is Text ? ((Text)text).text : text is TMP_Text ? ((TMP_Text)text).text : null;
                if (!string.IsNullOrEmpty(value) && text.enabled && text.gameObject.activeInHierarchy && Seen(text.color.a) && !Faded(text.transform) && OnScreen(text))
                {
                    texts.Add(value);
                }
            }
            return texts;
        }

        // A text on a canvas is placed in screen pixels from the top canvas's origin, the screen's centre; one in the
        // world is seen where the main camera shows it.
        private static bool OnScreen(Graphic text)
        {
            Vector3 point = text.transform.position;
            Canvas canvas = text.GetComponentsInParent<Canvas>(true).LastOrDefault();
            if (canvas != null)
            {
                point += new Vector3(Screen.width / 2f, Screen.height / 2f, 0f) - canvas.transform.position;
            }
            else
            {
                Camera camera = Camera.main;
                if (camera == null)
                {
                    return true;
                }
                point = camera.WorldToScreenPoint(point);
                if (point.z <= 0f)
                {
                    return false;
                }
            }
            return point.x >= 0f && point.x <= Screen.width && point.y >= 0f && point.y <= Screen.height;
        }

        // A text under a group faded out to nothing is not seen.
        private static bool Faded(Transform transform)
        {
            return transform.GetComponentsInParent<CanvasGroup>().Any(g => !Seen(g.alpha));
        }

        // An alpha that an 8-bit screen rounds to nothing (a fade that lerps toward 0 never reaches it).
        private static bool Seen(float alpha)
        {
            return alpha >= 0.5f / 255f;
        }
    }
}
