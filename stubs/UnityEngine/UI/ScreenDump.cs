// Stand-in for Unity's UI system (UnityEngine.UI): the renderer stand-in. Nothing is drawn;
// ScreenDump (stand-in only) lists the texts that would be on screen.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public static class ScreenDump
    {
        // The non-empty text of every enabled Text on an active object, in hierarchy order: roots
        // in creation order, each depth first.
        public static List<string> VisibleTexts()
        {
            List<string> texts = new List<string>();
            foreach (GameObject go in EngineLoop.LiveGameObjects().ToArray())
            {
                if (go && go.transform.parent == null)
                    Collect(go, texts);
            }
            return texts;
        }

        public static string Dump()
        {
            return string.Join("\n", VisibleTexts());
        }

        private static void Collect(GameObject go, List<string> texts)
        {
            if (!go.activeSelf)
                return;
            foreach (Component c in go.m_EngineComponents)
            {
                Text text = c as Text;
                if (text && text.enabled && text.text.Length > 0)
                    texts.Add(text.text);
            }
            foreach (Transform child in go.transform)
                Collect(child.gameObject, texts);
        }
    }
}
