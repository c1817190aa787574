/*
 * Wraps an existing Toggle as a control. Mounting adds UnityToggle and mounts image controls onto
 * the toggle's background and checkmark graphics. The skin colours those two images and sets three
 * stored colours. The factory cannot create a toggle on its own; it can only mount one.
 */
using Autofac;
using Common._3dpControl;
using System;
using UICommon;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.UI;

namespace UnityToggle
{
    public class UnityToggle : Control
    {
        #region NestedControl字段
        /// <summary>
        /// Public fields of a Control type, so ControlSerializer saves and loads each one as a
        /// nested object.
        /// </summary>
        public UnityImage.UnityImage BackgroundImageControl;

        public UnityImage.UnityImage CheckmarkImageControl;
        #endregion

        #region 属性
        public Color Highlight { get; set; }

        public Color Disable { get; set; }

        public Color Pressed { get; set; }
        #endregion
    }

    [Autofac.Register(typeof(IControlFactory), "UnityToggle")]
    public class UnityToggleFactory : IControlFactory
    {
        public IControl Create()
        {
            // Toggles are built by the controls that own them, such as a tab control's options.
            throw new NotSupportedException("开关控件只支持使用挂载方式创建");
        }

        public IControl Mount(GameObject controlTemplate)
        {
            var imageFactory = Autofac.DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityImage");
            // The template must carry a Toggle whose targetGraphic and graphic are both set, as
            // AddTabPage builds it. Otherwise the mounts below dereference null.
            var toggle = controlTemplate.GetComponent<Toggle>();
            var unityToggle = controlTemplate.AddComponentAndInitialize<UnityToggle>();
            // Mounting adds a UnityImage to the graphic's own GameObject, so the Color of these
            // controls is the colour of the toggle's images.
            unityToggle.BackgroundImageControl = (UnityImage.UnityImage)imageFactory.Mount(toggle.targetGraphic.gameObject);
            unityToggle.CheckmarkImageControl = (UnityImage.UnityImage)imageFactory.Mount(toggle.graphic.gameObject);
            return unityToggle;
        }
    }

    public class UnityToggleSkin : SkinSuiteBase
    {
        public Color Background;
        public Color Checkmark;
        public Color Highlight;
        public Color Disable;
        public Color Pressed;

        protected override void OnApply(GameObject target)
        {
            var unityToggle = target.GetComponent<UnityToggle>();
            unityToggle.BackgroundImageControl.Color = Background;
            unityToggle.CheckmarkImageControl.Color = Checkmark;
            unityToggle.Highlight = Highlight;
            unityToggle.Disable = Disable;
            unityToggle.Pressed = Pressed;
        }
    }
}
