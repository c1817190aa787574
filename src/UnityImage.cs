/*
 * An image control that exposes its Image colour. Its factory, keyed "UnityImage", either creates
 * a GameObject with an Image or mounts onto an existing one, as UnityToggleFactory does for a
 * toggle's graphics.
 */
using Common._3dpControl;
using UICommon;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.UI;

namespace UnityImage
{
    public class UnityImage : Control
    {
        public Color Color { get => GetComponent<Image>().color; set => GetComponent<Image>().color = value; }
    }

    [Autofac.Register(typeof(IControlFactory), "UnityImage")]
    public class UnityImageFactory : IControlFactory
    {
        public IControl Create()
        {
            return Mount(new GameObject("UnityImage", typeof(Image)));
        }

        public IControl Mount(GameObject controlTemplate)
        {
            return controlTemplate.AddComponentAndInitialize<UnityImage>();
        }
    }
}
