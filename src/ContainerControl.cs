/*
 * A plain container control whose only saved property is the colour of its Image. It has a factory
 * that creates or mounts it and a skin that paints it a near-white background.
 */
using UICommon;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.UI;
using IControl = Common._3dpControl.IControl;

namespace ContainerControl
{
    public class ContainerControl : Control
    {
        public Color Color { get => GetComponent<Image>().color; set => GetComponent<Image>().color = value; }
    }

    /// <summary>
    /// Registered twice: under the _3dpControl factory interface with the key "ContainerControl",
    /// and without a key under Common.IControlFactory.
    /// </summary>
    [Autofac.Register(typeof(Common._3dpControl.IControlFactory), "ContainerControl")]
    [Autofac.Register(typeof(Common.IControlFactory))]
    public class ContainerControlFactory : Common.IControlFactory
    {
        public IControl Create()
        {
            return Mount(new GameObject("ContainerControl", typeof(Image)));
        }

        public IControl Mount(GameObject controlTemplate)
        {
            return controlTemplate.AddComponentAndInitialize<ContainerControl>();
        }
    }

    public class ContainerSkinSuite : SkinSuiteBase
    {
        public Color Background = new Color(0.96f, 0.96f, 0.96f, 1f);

        protected override void OnApply(GameObject target)
        {
            target.GetComponent<ContainerControl>().Color = Background;
        }
    }
}
