/*
 * Runs typed one-line commands against the live scene. Execute splits each line into words and
 * dispatches on the lowercased first word, and every answer or miss goes out through the output
 * callback given at construction. Objects are found by matching the end of their path, over active
 * objects only, through Find, Walk and PathOf. Pointer commands build PointerEventData at the
 * object's screen point and pass it up the hierarchy through Send. Hold, Drag and Release share
 * the held object, its event data and whether it was dragged, so a long press starts with hold and
 * ends with release. QuitRequested and WaitSeconds are left for the caller to read after each
 * Execute.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The typed commands of the start: one line each, acting on the live scene the way a player's
    /// finger, keys and eyes would.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Every report goes through this callback, including misses such as "nothing named Box";
        /// the constructor stores it without checking it for null.
        /// </summary>
        private readonly Action<string> output;

        /// <summary>
        /// Set only by the quit command and never cleared here, so once true it stays true for this
        /// instance.
        /// </summary>
        public bool QuitRequested { get; private set; }

        /// <summary>Real seconds the game must run before the next command is taken.</summary>
        public float WaitSeconds { get; private set; }

        public Commands(Action<string> output)
        {
            this.output = output;
        }

        /// <summary>
        /// Takes one line. Words are split on single spaces with empty entries dropped, so "click
        /// Play" and "click Play" are the same command. Only the command word is lowercased; names
        /// keep their case, since Find compares them ignoring case.
        /// </summary>
        public void Execute(string line)
        {
            // Reset first so that a wait applies only to the command that asked for it; every
            // other line leaves zero.
            WaitSeconds = 0;
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A blank line, or one whose first word starts with #, does nothing and leaves the
            // wait at zero.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            // arg is the second word or null. rest joins the third word onward with single spaces,
            // so "type CoinInput hello   world" gives rest "hello world"; with fewer than three
            // words rest is empty.
            string arg = words.Length > 1 ? words[1] : null;
            string rest = words.Length > 2 ? string.Join(" ", words.Skip(2)) : "";
            switch (words[0].ToLowerInvariant())
            {
                case "show":
                    Show(arg);
                    break;
                case "click":
                    Click(arg);
                    break;
                case "tap":
                    Tap(arg);
                    break;
                case "drag":
                    // The third word is the drop target; any words after it are ignored.
                    Drag(arg, words.Length > 2 ? words[2] : null);
                    break;
                case "hold":
                    Hold(arg);
                    break;
                case "release":
                    Release();
                    break;
                case "key":
                    KeyCode key;
                    // The parse ignores case, so "key escape" and "key Escape" name the same
                    // KeyCode; a null or unknown name fails the parse and is reported instead.
                    if (Enum.TryParse(arg, true, out key))
                    {
                        Engine.PressKey(key);
                    }
                    else
                    {
                        output("no key " + arg);
                    }
                    break;
                case "type":
                    // The field's text is replaced wholesale by rest, with no keystrokes sent.
                    WithComponent<InputField>(arg, "input field", field => field.text = rest);
                    break;
                case "toggle":
                    WithComponent<Toggle>(arg, "toggle", toggle => toggle.isOn = !toggle.isOn);
                    break;
                case "choose":
                    // rest is read as a zero-based option index, so "choose SpecialTreeDropdown 2"
                    // selects the third option; a non-numeric rest makes int.Parse throw.
                    WithComponent<Dropdown>(arg, "dropdown", dropdown => dropdown.value = int.Parse(rest));
                    break;
                case "wait":
                    float seconds;
                    // Parsed with the invariant culture, so "wait 1.5" means one and a half
                    // seconds in any locale; a missing or unparsable value waits 0.
                    WaitSeconds = float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) ? seconds : 0;
                    break;
                case "where":
                    GameObject placed = Find(arg);
                    // Prints the full path and the same screen point that the pointer commands
                    // would use for that object.
                    output(placed == null ? "nothing named " + arg : PathOf(placed.transform) + " at " + ScreenPoint(placed));
                    break;
                case "ads":
                    // The ad networks have adverts to give ("ads fill") or none ("ads nofill").
                    LorleRo.AdNetwork.NoFill = arg == "nofill";
                    break;
                case "pause":
                    Engine.Pause(true);
                    break;
                case "resume":
                    Engine.Pause(false);
                    break;
                case "quit":
                    QuitRequested = true;
                    break;
                default:
                    output("unknown command: " + words[0]);
                    break;
            }
        }

        /// <summary>
        /// Every live active object under the roots (or under the object named), one line each, with
        /// what a person would see on it.
        /// </summary>
        public void Show(string name)
        {
            // With no name every root is walked; with a name only the found object's subtree is
            // listed.
            IEnumerable<GameObject> roots = Engine.Roots();
            if (name != null)
            {
                GameObject found = Find(name);
                if (found == null)
                {
                    output("nothing named " + name);
                    return;
                }
                roots = new[] { found };
            }
            foreach (GameObject root in roots)
            {
                foreach (Transform t in Walk(root.transform))
                {
                    string seen = Describe(t.gameObject);
                    // Objects with nothing visible to report are left out, so bare containers do
                    // not clutter the listing; each printed line is the path followed by the
                    // described parts.
                    if (seen.Length > 0)
                    {
                        output(PathOf(t) + seen);
                    }
                }
            }
        }

        /// <summary>
        /// Prefers a match that carries a Button, so a name shared by a label and a button lands on
        /// the button. Unlike tap, only the click event is sent, and a button that is not
        /// interactable is refused rather than clicked.
        /// </summary>
        private void Click(string name)
        {
            GameObject target = Find(name, go => go.GetComponent<Button>() != null);
            if (target == null)
            {
                output("no button " + name);
                return;
            }
            Button button = target.GetComponent<Button>();
            if (!button.interactable)
            {
                output(name + " cannot be tapped");
                return;
            }
            Pointer(target, (IPointerClickHandler h, PointerEventData e) => h.OnPointerClick(e));
        }

        /// <summary>
        /// Sends down, up and click in that order, each with fresh event data at the object's
        /// screen point and each passed up separately, so different ancestors may receive them.
        /// </summary>
        private void Tap(string name)
        {
            GameObject target = Find(name);
            if (target == null)
            {
                output("nothing named " + name);
                return;
            }
            Pointer(target, (IPointerDownHandler h, PointerEventData e) => h.OnPointerDown(e));
            Pointer(target, (IPointerUpHandler h, PointerEventData e) => h.OnPointerUp(e));
            Pointer(target, (IPointerClickHandler h, PointerEventData e) => h.OnPointerClick(e));
        }

        /// <summary>
        /// Moves a pointer from the source, or from where a held finger already is, to the target's
        /// screen point, sending begin-drag and five drag events to the source. Without a hold it
        /// presses first and ends the drag and lifts at the end; with a hold the gesture is left
        /// open for release.
        /// </summary>
        private void Drag(string name, string targetName)
        {
            GameObject source = Find(name);
            GameObject target = targetName == null ? null : Find(targetName);
            // Reports whichever name was not found, checking the source first.
            if (source == null || target == null)
            {
                output("nothing named " + (source == null ? name : targetName));
                return;
            }
            // A held finger (`hold`) drags on from where it is and stays down until `release`.
            bool holding = source == held;
            Vector2 from = holding ? heldData.position : ScreenPoint(source);
            Vector2 to = ScreenPoint(target);
            PointerEventData data = holding ? heldData : new PointerEventData(null) { position = from, pressPosition = from };
            if (!holding)
            {
                Send<IPointerDownHandler>(source, h => h.OnPointerDown(data));
            }
            Send<IBeginDragHandler>(source, h => h.OnBeginDrag(data));
            for (int step = 1; step <= 5; step++)
            {
                // Steps 1 to 5 of 5: from (100,200) to (600,200) gives x = 200, 300, 400, 500,
                // 600, each with delta (100,0); the last step lands exactly on the target.
                Vector2 next = Vector2.Lerp(from, to, step / 5f);
                data.delta = next - data.position;
                data.position = next;
                Send<IDragHandler>(source, h => h.OnDrag(data));
            }
            // Marks that the held finger moved, so release ends a drag instead of clicking; a drag
            // made without a hold leaves this false.
            heldDragged = holding;
            if (!holding)
            {
                Send<IEndDragHandler>(source, h => h.OnEndDrag(data));
                Send<IPointerUpHandler>(source, h => h.OnPointerUp(data));
            }
        }

        /// <summary>
        /// State shared by hold, drag and release: the pressed object, the one event data reused
        /// through the whole gesture, and whether a drag happened since the press.
        /// </summary>
        private GameObject held;
        private PointerEventData heldData;
        private bool heldDragged;

        /// <summary>
        /// A finger put down on the object and kept there (a long press) until `release`.
        /// </summary>
        private void Hold(string name)
        {
            // A new hold replaces any earlier one without lifting it. A failed find leaves held
            // null, so a following release answers "nothing held".
            held = Find(name);
            heldDragged = false;
            if (held == null)
            {
                output("nothing named " + name);
                return;
            }
            Vector2 at = ScreenPoint(held);
            heldData = new PointerEventData(null) { position = at, pressPosition = at };
            Send<IPointerDownHandler>(held, h => h.OnPointerDown(heldData));
        }

        /// <summary>
        /// The held finger lifts: the end of its drag, or else a click, as in Unity.
        /// </summary>
        private void Release()
        {
            if (held == null)
            {
                output("nothing held");
                return;
            }
            // The order is end-drag, then pointer-up, then a click only when the finger never
            // dragged.
            if (heldDragged)
            {
                Send<IEndDragHandler>(held, h => h.OnEndDrag(heldData));
            }
            Send<IPointerUpHandler>(held, h => h.OnPointerUp(heldData));
            if (!heldDragged)
            {
                Send<IPointerClickHandler>(held, h => h.OnPointerClick(heldData));
            }
            // Clearing held ends the gesture; heldDragged stays as it was until the next hold
            // resets it.
            held = null;
        }

        /// <summary>
        /// Builds fresh event data, pressed and positioned at the target's screen point, for one
        /// event type; call adapts the typed handler method to Send.
        /// </summary>
        private void Pointer<T>(GameObject target, Action<T, PointerEventData> call) where T : class
        {
            Vector2 at = ScreenPoint(target);
            PointerEventData data = new PointerEventData(null) { position = at, pressPosition = at };
            Send<T>(target, h => call(h, data));
        }

        /// <summary>
        /// Hands the event to the nearest object, from the target upwards, that handles it, as
        /// Unity's event system bubbles a pointer event.
        /// </summary>
        private static void Send<T>(GameObject target, Action<T> call) where T : class
        {
            // Walks from the target up to the root. The first object with at least one handler of
            // T gets the call on all of its handlers, and nothing above it is tried. If no object
            // on the way handles T, the event goes nowhere and nothing is reported.
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                T[] handlers = t.GetComponents<Component>().OfType<T>().ToArray();
                if (handlers.Length > 0)
                {
                    foreach (T handler in handlers)
                    {
                        call(handler);
                    }
                    return;
                }
            }
        }

        private static Vector2 ScreenPoint(GameObject go)
        {
            // Needs a camera tagged as the main camera; the depth from WorldToScreenPoint is
            // dropped.
            Vector3 screen = Camera.main.WorldToScreenPoint(go.transform.position);
            return new Vector2(screen.x, screen.y);
        }

        private void WithComponent<T>(string name, string what, Action<T> act) where T : Component
        {
            GameObject target = Find(name, go => go.GetComponent<T>() != null);
            if (target == null)
            {
                // The miss names the kind of control, e.g. "no toggle PlantTimeZeroToggle".
                output("no " + what + " " + name);
                return;
            }
            act(target.GetComponent<T>());
        }

        /// <summary>
        /// The first live active object whose path ends with the name (a path or a single name),
        /// preferring one that passes the filter.
        /// </summary>
        public static GameObject Find(string name, Func<GameObject, bool> prefer = null)
        {
            if (name == null)
            {
                return null;
            }
            // Each path is prefixed with a slash before matching, so a name matches only whole
            // path segments: "Buttons/SettingsButton" matches
            // "Home/TopBanner/Buttons/SettingsButton", but "Button" does not. Matches come in
            // depth-first order over the roots.
            List<GameObject> matches = Engine.Roots()
                .SelectMany(root => Walk(root.transform))
                .Where(t => ("/" + PathOf(t)).EndsWith("/" + name, StringComparison.OrdinalIgnoreCase))
                .Select(t => t.gameObject).ToList();
            // The first preferred match wins; with none, the first match of any kind; null when
            // nothing matches.
            return matches.FirstOrDefault(go => prefer == null || prefer(go)) ?? matches.FirstOrDefault();
        }

        /// <summary>
        /// Depth-first, each parent before its children. An inactive object cuts off its whole
        /// subtree, so hidden panels and everything under them are never listed or found.
        /// </summary>
        private static IEnumerable<Transform> Walk(Transform t)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                yield break;
            }
            yield return t;
            for (int i = 0; i < t.childCount; i++)
            {
                foreach (Transform child in Walk(t.GetChild(i)))
                {
                    yield return child;
                }
            }
        }

        public static string PathOf(Transform t)
        {
            // Joins names from the root down with slashes, e.g. "Home/Tab/Container"; a root's
            // path is just its own name.
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        private static string Describe(GameObject go)
        {
            // Collects the object's visible facts as parts that each start with a space; an empty
            // result tells Show to skip the object.
            StringBuilder seen = new StringBuilder();
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            {
                // Line breaks are written as \n so each object stays on a single output line.
                seen.Append(" text=\"").Append(text.text.Replace("\n", "\\n")).Append('"');
            }
            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                seen.Append(button.interactable ? " [button]" : " [button, cannot tap]");
            }
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null)
            {
                seen.Append(" sprite=").Append(image.sprite.name);
            }
            // Only a partly filled image reports fill, e.g. 0.35 for a bar filled to 35 percent.
            if (image != null && image.enabled && image.fillAmount < 1f)
            {
                seen.Append(" fill=").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            }
            if (go.name == "ProgressBar")
            {
                // The cast requires the transform of an object named ProgressBar to be a
                // RectTransform.
                seen.Append(" width=").Append(((RectTransform)go.transform).sizeDelta.x.ToString("0", CultureInfo.InvariantCulture));
            }
            Spine.Unity.SkeletonGraphic skeleton = go.GetComponent<Spine.Unity.SkeletonGraphic>();
            if (skeleton != null && skeleton.enabled)
            {
                // A Spine figure (a tree, a bug, the bird): its art and what it plays.
                if (skeleton.skeletonDataAsset != null)
                {
                    seen.Append(" skeleton=").Append(skeleton.skeletonDataAsset.name);
                }
                // Only track 0 is read, and the entry's own string form is printed.
                Spine.TrackEntry playing = skeleton.AnimationState.GetCurrent(0);
                if (playing != null)
                {
                    seen.Append(" anim=").Append(playing);
                }
            }
            Canvas canvas = go.GetComponent<Canvas>();
            if (canvas != null && canvas.overrideSorting && canvas.sortingLayerName == "Tutorial")
            {
                // Raised above the tutorial's dimmed overlay: what the current step points at.
                seen.Append(" [lit]");
            }
            ParticleSystem particles = go.GetComponent<ParticleSystem>();
            if (particles != null && particles.isPlaying)
            {
                seen.Append(" [particles]");
            }
            if (go.GetComponent<CloudItemMoved>() != null || go.transform.parent?.GetComponent<BackGroundItem>() != null)
            {
                // The scenery only moves: where it sits is what a person sees of it.
                Vector3 at = go.transform.localPosition;
                seen.Append(" at=").Append(at.x.ToString("0", CultureInfo.InvariantCulture)).Append(',').Append(at.y.ToString("0", CultureInfo.InvariantCulture));
            }
            InputField input = go.GetComponent<InputField>();
            if (input != null)
            {
                seen.Append(" input=\"").Append(input.text).Append('"');
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                seen.Append(toggle.isOn ? " [on]" : " [off]");
            }
            Dropdown dropdown = go.GetComponent<Dropdown>();
            if (dropdown != null && dropdown.options.Count > 0)
            {
                // The shown choice is the option text at the current value index.
                seen.Append(" choice=").Append(dropdown.options[dropdown.value].text);
            }
            // Only the x scale is printed, with two decimals, e.g. 1.20.
            if (go.transform.localScale != Vector3.one)
            {
                // Grown or shrunk (a pulse, a pop): its size against the usual one.
                seen.Append(" scale=").Append(go.transform.localScale.x.ToString("0.00", CultureInfo.InvariantCulture));
            }
            return seen.ToString();
        }
    }
}
