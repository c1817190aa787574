/*
 * A button control whose saved state is the colour of its Image. It has a factory keyed
 * "UnityButton" that creates or mounts it, and a skin that sets that colour to a light grey.
 */
using Common._3dpControl;
using UICommon;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.UI;

namespace UnityButton
{
    public class UnityButton : Control
    {
        public Color Color { get => GetComponent<Image>().color; set => GetComponent<Image>().color = value; }
    }

    [Autofac.Register(typeof(IControlFactory), "UnityButton")]
    public class UnityButtonFactory : IControlFactory
    {
        public IControl Create()
        {
            return Mount(new GameObject("UnityButton", typeof(Image)));
        }

        /// <summary>
        /// The template must already carry an Image, as Create gives it, or the Color accessors
        /// find none.
        /// </summary>
        public IControl Mount(GameObject controlTemplate)
        {
            return controlTemplate.AddComponentAndInitialize<UnityButton>();
        }
    }

    public class UnityButtonSkinSuite : SkinSuiteBase
    {
        public Color Normal = new Color(0.85f, 0.85f, 0.85f, 1f);

        protected override void OnApply(GameObject target)
        {
            target.GetComponent<UnityButton>().Color = Normal;
        }
    }
}
