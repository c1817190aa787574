/*
 * Builds the hierarchy the tab control component expects. It makes a 400x300 root with
 * OptionContainer/Viewport holding the Option template and a Navigation object with PreviousBtn
 * and NextBtn images, plus a Containers parent for page contents. Also declares an event type and
 * a set of option colours.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TabControl
{
    public class TabControlCreator
    {
        public GameObject Create()
        {
            var root = new GameObject("TabControl");
            ((RectTransform)root.transform).sizeDelta = new Vector2(400f, 300f);
            var viewport = CreateChild(CreateChild(root, "OptionContainer"), "Viewport");
            ((RectTransform)viewport.transform).sizeDelta = new Vector2(400f, 300f);
            CreateChild(viewport, "Option", typeof(Image));
            var navigation = CreateChild(viewport, "Navigation");
            CreateChild(navigation, "PreviousBtn", typeof(Image));
            CreateChild(navigation, "NextBtn", typeof(Image));
            CreateChild(root, "Containers");
            // The component finds Option, Containers and the Viewport by these names and paths, so
            // renaming them here breaks AddTabPage and Update.
            root.AddComponent<OwnBuilt.UI.TabControl>();
            return root;
        }

        private static GameObject CreateChild(GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name, components);
            child.transform.SetParent(parent.transform);
            return child;
        }
    }

    public class TabPageControlEvent : UnityEvent<int>
    {
    }

    /// <summary>
    /// The tests show Normal going to an option's background image and Selected to its checkmark.
    /// </summary>
    public class OptionSkinDefine
    {
        public Color Normal = new Color(0.9f, 0.9f, 0.9f, 1f);
        public Color Selected = new Color(0.2f, 0.6f, 1f, 1f);
        public Color Highlight = new Color(0.8f, 0.9f, 1f, 1f);
        public Color Disable = new Color(0.6f, 0.6f, 0.6f, 0.5f);
        public Color Pressed = new Color(0.1f, 0.4f, 0.8f, 1f);
    }
}
