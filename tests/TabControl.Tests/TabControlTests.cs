/*
 * xUnit tests of the tab control, built through the container. Each test gets a control from the
 * "TabControl" factory, adds pages beyond the one that Create makes, and drives it through the
 * wrapper's properties. The checks look at the inner OwnBuilt.UI component, the wrapper's option
 * and container lists, and the navigation buttons. The container and the stub's frame loop are
 * static, so RunFrame also updates controls left by earlier tests.
 */
using Autofac;
using Common._3dpControl;
using OwnBuilt.UI;
using System;
using System.Collections.Generic;
using UICommon;
using UICommon.Serialize;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Autofac.DependencyInjection;

namespace TabControl.Tests
{
    public class TabControlTests
    {
        /// <summary>
        /// Create already makes one page, so pages = 3 adds two more.
        /// </summary>
        private static TabControl Create(int pages = 1)
        {
            var tab = (TabControl)Container.ResolveKeyed<IControlFactory>("TabControl").Create();
            for (int i = 1; i < pages; i++)
            {
                tab.AddTabPage();
            }
            return tab;
        }

        private static void ApplySkin(TabControl tab) => Container.ResolveKeyed<SkinSuiteBase>(typeof(TabControl)).ApplyNewSkin(tab.gameObject);

        private static (int, int, int) Counts(TabControl tab) => (tab.UiTabcontrol.TabPageCount, tab.OptionList.Count, tab.ContainerList.Count);

        private static (bool, bool) InternalButtons(TabControl tab) => (tab.PreviousIndexBtn.IsInternalControl, tab.NextIndexBtn.IsInternalControl);

        [Fact]
        public void PaletteEntry()
        {
            var info = Container.ResolveKeyed<IControlInfo>("TabControlInfo");

            Assert.Equal(("TabControl", "TabControl", "选项卡", "选项卡"), (info.Type, info.Thumbnail, info.ControlName, info.Tooltip));
            Assert.Equal("TabControl", info.ThumbnailTexture.name);
            Assert.True(typeof(TabControlInfo).IsDefined(typeof(ControlCatalogAttribute), false));
        }

        [Fact]
        public void CreateMountsOnePage()
        {
            var factory = Container.ResolveKeyed<IControlFactory>("TabControl");
            var tab = (TabControl)factory.Create();

            var option = Assert.Single(tab.OptionList);
            // Mounting the option's images hides their FillType property in the inspector.
            Assert.All(new[] { option.BackgroundImageControl, option.CheckmarkImageControl }, image => Assert.Contains("FillType", image.HiddenInspectorProperties));
            Assert.Single(tab.ContainerList);
            Assert.Equal(("Option", "NextBtn"), (tab.OptionBackground.gameObject.name, tab.NextIndexBtn.gameObject.name));
            // A spacing of 2 is what makes four default options measure 406 in the navigation
            // test.
            Assert.Equal((0.1f, 2f), (tab.Step, tab.OptionSpacing));
            Assert.Throws<NotSupportedException>(() => factory.Mount(tab.gameObject));
        }

        [Fact]
        public void PropertyRules()
        {
            var tab = Create();
            var native = tab.UiTabcontrol;
            var warnings = new List<string>();
            Debug.logMessageReceived += warnings.Add;

            var size = new Vector2(50f, 20f);
            // While the size type is Default, a new OptionSize is not passed to the inner
            // component.
            tab.OptionSize = size;
            Assert.Equal(OwnBuilt.UI.TabControl.DefaultOptionSize, native.OptionSize);
            tab.OptionSizeType = OptionSizeType.Custom;
            tab.OptionSize = size;
            Assert.Equal(size, native.OptionSize);

            // Which position applies depends on Direction. With the default Horizontal direction,
            // VerticalPosition changes are ignored. After switching to Vertical,
            // HorizontalPosition changes are ignored instead.
            tab.HorizontalPosition = HorizontalPosition.Bottom;
            tab.VerticalPosition = VerticalPosition.Right;
            Assert.Equal(VerticalPosition.Left, native.VerticalPosition);
            tab.Direction = Direction.Vertical;
            tab.HorizontalPosition = HorizontalPosition.Top;
            tab.VerticalPosition = VerticalPosition.Right;
            Assert.Equal((HorizontalPosition.Bottom, VerticalPosition.Right), (native.HorizontalPosition, native.VerticalPosition));

            // Out-of-range values are refused with a warning and leave the inner values unchanged:
            // one page allows only index 0, and spacing must be above 0.
            tab.CurrentSelectedIndex = 1;
            tab.OptionSpacing = -1f;
            // The event is static, so the handler is removed here; otherwise warnings from later
            // tests would keep reaching this list.
            Debug.logMessageReceived -= warnings.Add;
            Assert.Equal((0, 2f), (native.CurrentSelectedIndex, native.OptionSpacing));
            Assert.Equal(new[] { "当前选中项需要在0~0范围内", "选项间距需要大于0" }, warnings);
        }

        [Fact]
        public void PagesStayInStep()
        {
            var tab = Create(3);
            var lastContainer = tab.ContainerList[2];

            Assert.Equal((3, 3, 3), Counts(tab));
            tab.HideTabPage(0);
            Assert.False(tab.OptionList[0].gameObject.activeSelf || tab.ContainerList[0].gameObject.activeSelf);
            tab.ShowTabPage(0);
            Assert.True(tab.OptionList[0].gameObject.activeSelf && tab.ContainerList[0].gameObject.activeSelf);

            // Each removal drops the last page from all three lists, and the third call still
            // leaves one page.
            tab.RemoveTabPage();
            Assert.DoesNotContain(lastContainer, tab.ContainerList);
            tab.RemoveTabPage();
            tab.RemoveTabPage();
            Assert.Equal((1, 1, 1), Counts(tab));
        }

        [Fact]
        public void ChildrenGoToTheSelectedPage()
        {
            var tab = Create(2);
            var button = Container.ResolveKeyed<IControlFactory>("UnityButton").Create();

            // Children mount on the selected page's container, and the mount point follows the
            // selection.
            tab.AddChild(button);
            Assert.Same(tab.ContainerList[0].transform, button.gameObject.transform.parent);
            tab.CurrentSelectedIndex = 1;
            Assert.Same(tab.ContainerList[1].gameObject, tab.GetMountPoint());
        }

        [Fact]
        public void SelectionRaisesOnValueChanged()
        {
            var tab = Create(3);
            var changes = new List<int>();
            tab.OnValueChanged.AddListener(changes.Add);

            tab.CurrentSelectedIndex = 1;
            // Turning a toggle on by hand selects its page just as the property does.
            // OnValueChanged fires once per change, and the previous page's option and container
            // are turned off.
            tab.OptionList[2].GetComponent<Toggle>().isOn = true;

            Assert.Equal(new[] { 1, 2 }, changes);
            Assert.False(tab.OptionList[1].GetComponent<Toggle>().isOn || tab.ContainerList[1].gameObject.activeSelf);
        }

        [Fact]
        public void NavigationButtonsFollowTheOverflow()
        {
            var tab = Create();
            // One default option fits the 400-wide viewport, so both buttons report internal. Four
            // options overflow by 6, and both flip to false.
            MonoBehaviour.RunFrame();
            Assert.Equal((true, true), InternalButtons(tab));

            tab.AddTabPage();
            tab.AddTabPage();
            tab.AddTabPage();
            MonoBehaviour.RunFrame();
            Assert.Equal((false, false), InternalButtons(tab));

            // With auto expand on, the next frame grows the control by that 6 to 406 wide. The
            // overflow ends, so the buttons are internal again.
            tab.AutoExpandTabcontrolSize = true;
            MonoBehaviour.RunFrame();
            Assert.Equal((true, true), InternalButtons(tab));
            Assert.Equal(406f, ((RectTransform)tab.transform).sizeDelta.x);
        }

        [Fact]
        public void SaveAndLoad()
        {
            var tab = Create(3);
            ApplySkin(tab);
            tab.CurrentSelectedIndex = 1;
            tab.Direction = Direction.Vertical;
            tab.VerticalPosition = VerticalPosition.Right;
            tab.OptionSizeType = OptionSizeType.Custom;
            tab.OptionSize = new Vector2(80f, 40f);

            var loaded = Create();
            // Loading into a one-page control must bring it to three pages, restore selection 1
            // and restore the skin colours of nested options and containers.
            ControlSerializer.Deserialize(loaded, ControlSerializer.Serialize(tab));

            Assert.Equal(((3, 3, 3), 1), (Counts(loaded), loaded.CurrentSelectedIndex));
            Assert.Equal((VerticalPosition.Right, new Vector2(80f, 40f)), (loaded.VerticalPosition, loaded.OptionSize));
            Assert.Equal((tab.OptionList[2].CheckmarkImageControl.Color, tab.ContainerList[2].Color), (loaded.OptionList[2].CheckmarkImageControl.Color, loaded.ContainerList[2].Color));
            // A page added after loading takes the same skin colours as the original's first page.
            loaded.AddTabPage();
            Assert.Equal((tab.OptionList[0].Pressed, tab.ContainerList[0].Color), (loaded.OptionList[3].Pressed, loaded.ContainerList[3].Color));
        }

        [Fact]
        public void SkinDressesOptionsContainersAndButtons()
        {
            var tab = Create(2);
            ApplySkin(tab);

            // Options take the OptionSkinDefine colours, while containers and both navigation
            // buttons take their own skins' defaults.
            var looks = new OptionSkinDefine();
            Assert.All(tab.OptionList, option => Assert.Equal((looks.Normal, looks.Selected, looks.Highlight, looks.Disable, looks.Pressed),
                (option.BackgroundImageControl.Color, option.CheckmarkImageControl.Color, option.Highlight, option.Disable, option.Pressed)));
            Assert.All(tab.ContainerList, container => Assert.Equal(new ContainerControl.ContainerSkinSuite().Background, container.Color));
            var buttonLook = new UnityButton.UnityButtonSkinSuite().Normal;
            Assert.Equal((buttonLook, buttonLook), (tab.PreviousIndexBtn.Color, tab.NextIndexBtn.Color));
        }

        [Fact]
        public void DeatchablerReturnsItsControls()
        {
            var deatchabler = Create().gameObject.AddComponent<TabControlDeatchabler>();
            deatchabler.DeatchControlsList = new List<GameObject>();

            // The list returned is the same instance as the field.
            Assert.Same(deatchabler.DeatchControlsList, deatchabler.GetDetachedControls());
        }
    }
}
