/*
 * Drives the game without Unity's player loop. The constructor clears the engine, opens the saves,
 * registers the scene builders of Scenes and loads "load", then steps one frame; Scenes.Register
 * has to come before that first LoadScene. Each typed line goes through Run, which splits it into
 * words and hands it to Wait, Press, Buy or one of the two show readers. Press and Buy call their
 * targets through Engine.Run, Press by reflection on a public method. Press first checks
 * Scenes.Wired, so a handler tied to a button runs only while that button could be tapped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using StandIn;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>One run of the game, from its start at scene "load", and the commands a player types.</summary>
    public sealed class Game
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>What "show" lists beside the texts: popups, panels, the tutorial, enemies and bosses.</summary>
        static readonly Regex Panel = new Regex(@"(?i)popup|^goTutorial$|^goLoading$|^rtGDPR$|^rtBtnChestBox$|^goBtnGiveUp$|^go(GunUpgrade|SkillUpgrade|Boss|InappStore)$|^imgCritical$|^goTxtLoading$|^(enemy|boss) \d+$|HPBARSet$");

        /// <summary>Starts the game with the saves in savePath, as a player starts the app.</summary>
        public Game(string savePath)
        {
            Engine.Clear();
            PlayerPrefs.Open(savePath);
            Scenes.Register();
            SceneManager.LoadScene("load");
            Engine.Frame(FrameTime);
        }

        public void Wait(float seconds)
        {
            // Rounds to whole frames: 0.5 s is 30 frames, 0.01 s rounds 0.6 up to 1, and zero or
            // negative seconds step no frame.
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Engine.Frame(FrameTime);
        }

        /// <summary>The newest active component of type T.</summary>
        public T Find<T>() where T : Component => Engine.Active<T>().LastOrDefault();

        /// <summary>
        /// Only one parent level is named, so a grandchild still gives just "parent/name".
        /// </summary>
        static string PathOf(GameObject go) => go.transform.parent == null ? go.name : go.transform.parent.gameObject.name + "/" + go.name;

        /// <summary>The object called name (or "parent/name"), the newest active one first.</summary>
        public GameObject Object(string name)
        {
            var found = Engine.Objects.Where(go => go.name == name || PathOf(go) == name).ToList();
            // Active matches win over inactive ones; with none active the last match is returned,
            // and null when nothing matches.
            return found.LastOrDefault(go => go.activeInHierarchy) ?? found.LastOrDefault();
        }

        /// <summary>Runs one command line and says what it did; null for quit.</summary>
        public string Run(string line)
        {
            // A null separator splits on any whitespace and RemoveEmptyEntries drops the gaps, so
            // "  wait   1 " gives two words.
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            switch (words[0])
            {
                // When the number doesn't parse the guard fails and the line falls to the help
                // text: with the invariant culture "wait 1.5" works but "wait 1,5" doesn't.
                case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s):
                    Wait(s);
                    return "waited " + words[1] + " s";
                case "press" when words.Length >= 2:
                    // Words after the target are joined back with single spaces into one argument.
                    return Press(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
                case "buy" when words.Length == 2:
                    return Buy(words[1]);
                case "show":
                    return words.Length > 1 ? ShowOne(string.Join(" ", words.Skip(1))) : ShowAll();
                case "quit":
                    return null;
                default:
                    return "commands: wait S | press Type.Method [arg] | buy PRODUCT | show [NAME] | quit";
            }
        }

        /// <summary>What a tap on a button wired to Type.Method does.</summary>
        string Press(string target, string arg)
        {
            int dot = target.LastIndexOf('.');
            // Rejects a target with no dot or a leading one; the type part is compared with the
            // short type name, so a namespace-qualified prefix never matches.
            if (dot <= 0) return "press Type.Method [arg]";
            // Only handlers listed in Scenes.Wired are gated; any other public method runs even if
            // no button for it is on screen.
            if (Scenes.Wired.TryGetValue(target, out Button button) && !(button.interactable && button.gameObject.activeInHierarchy))
                return "pressed nothing: the button of " + target + " can't be tapped now";
            string type = target.Substring(0, dot), method = target.Substring(dot + 1);
            Component c = Engine.Active<Component>().LastOrDefault(x => x.GetType().Name == type);
            if (c == null) return "no active " + type + " on screen";
            // The overload is picked by parameter count alone, the first one found.
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) return type + " has no button handler " + method + (arg == null ? "()" : "(arg)");
            // An int parameter gets the parsed number, and int.Parse throws on text that isn't
            // one; any other parameter gets the string as typed.
            object[] args = arg == null ? null : new[] { m.GetParameters()[0].ParameterType == typeof(int) ? (object)int.Parse(arg, CultureInfo.InvariantCulture) : arg };
            Engine.Run(() => m.Invoke(c, args));
            // The reply reports the call, not what the handler did.
            return "pressed " + target + (arg == null ? "" : " " + arg);
        }

        /// <summary>An in-app purchase: the product's button asks the billing store, which answers shortly.</summary>
        string Buy(string productId)
        {
            // Unlike Press, this also searches inactive objects and takes the last button with the
            // id.
            IAPButton button = Engine.Objects.Select(go => go.GetComponent<IAPButton>()).LastOrDefault(b => b != null && b.productId == productId);
            if (button == null) return "no product " + productId;
            Engine.Run(button.Purchase);
            return "buying " + productId + ": asked the store";
        }

        string ShowAll()
        {
            var text = new StringBuilder();
            var panels = new List<string>();
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.activeInHierarchy) continue;
                Text t = go.GetComponent<Text>();
                // Objects inactive themselves or through a parent are skipped; each remaining
                // enabled Text adds a "path: text" line, and names matching Panel are gathered
                // onto one "shown:" line at the end.
                if (t != null && t.enabled) text.Append(PathOf(go)).Append(": ").Append(t.text).Append('\n');
                if (Panel.IsMatch(go.name)) panels.Add(go.name);
            }
            return text.Append("shown: ").Append(string.Join(", ", panels)).ToString();
        }

        string ShowOne(string name)
        {
            GameObject go = Object(name);
            if (go == null) return "no object " + name;
            var s = new StringBuilder(PathOf(go));
            // active is the object's own flag and shown whether it and all its parents are active,
            // so a child of a hidden popup reads active=True shown=False.
            s.Append(": active=").Append(go.activeSelf).Append(" shown=").Append(go.activeInHierarchy);
            if (go.GetComponent<Text>() is Text t) s.Append(" text=\"").Append(t.text).Append('"');
            // An object with both a Graphic and a SpriteRenderer gets two colour entries.
            if (go.GetComponent<Graphic>() is Graphic g) s.Append(" colour=").Append(g.color);
            if (go.GetComponent<SpriteRenderer>() is SpriteRenderer r) s.Append(" colour=").Append(r.color);
            s.Append(" scale=").Append(go.transform.localScale);
            if (go.GetComponent<Button>() is Button b) s.Append(" interactable=").Append(b.interactable);
            return s.ToString();
        }
    }
}
