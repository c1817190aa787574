/*
 * Exposes a native OwnBuilt.UI.TabControl as an editor control. The TabControl class forwards its
 * inspector properties to that component, adding range and direction checks. It also listens to
 * the component's page events, so each new page's option is mounted as a UnityToggle control and
 * its container as a ContainerControl. OptionList and ContainerList therefore track the pages one
 * for one, and children added to the control go into the selected page's container. During
 * nested-list deserialization the missing pages are created before those lists are handed back,
 * and only pages added after deserialization finishes get skins on creation. TabControlFactory
 * builds the template and mounts its image and buttons, TabControlInfo describes the control for
 * the catalog, and two skin suites cover the whole control and single options.
 */
using Autofac;
using Common;
using Common._3dpControl;
using ContainerControl;
using Newtonsoft.Json;
using OwnBuilt.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Tomato.Exceptions;
using UICommon;
using UICommon._3dpControl;
using UICommon.Editor;
using UICommon.Inspector;
using UnityButton;
using UnityEngine;
using UnityImage;
using UnityToggle;
using IControlFactory = Common._3dpControl.IControlFactory;

namespace TabControl
{
    /// <summary>
    /// 选项卡
    /// </summary>
    [Autofac.Register(typeof(IControl), TabControlInfo.ControlType)]
    [UICommon.Serialize.DefaultValueClass]
    public class TabControl : Control, IListNestedControlDeserialize
    {
        #region 字段
        /// <summary>
        /// Mounted as a UnityImage control by TabControlFactory.Create from the Image at
        /// OptionContainer/Viewport/Option.
        /// </summary>
        public UnityImage.UnityImage OptionBackground;

        /// <summary>
        /// Mounted as a UnityButton by TabControlFactory.Create. OnNavigationStatusChanged flags it
        /// as internal while navigation is hidden, and TabControlSkinSuite skins it together with
        /// NextIndexBtn.
        /// </summary>
        public UnityButton.UnityButton PreviousIndexBtn;

        public UnityButton.UnityButton NextIndexBtn;
        #endregion

        #region 属性

        /// <summary>
        /// Forwarded unchanged to the native component; no range check is made here.
        /// </summary>
        [DefaultValue(0.1f)]
        public float Step { get => UiTabcontrol.Step; set => UiTabcontrol.Step = value; }

        /// <summary>
        /// Changing Direction does not touch the stored positions; it only decides which of
        /// HorizontalPosition and VerticalPosition accepts later writes.
        /// </summary>
        [InspectorLabel("方向")]
        [DefaultValue(Direction.Horizontal)]
        public Direction Direction
        {
            get => UiTabcontrol.Direction;
            set
            {
                UiTabcontrol.Direction = value;
            }
        }

        [InspectorLabel("选项类型")]
        [HideInInspector]
        public OptionSizeType OptionSizeType { get => UiTabcontrol.OptionSizeType; set => UiTabcontrol.OptionSizeType = value; }

        [InspectorLabel("选项尺寸")]
        [HideInInspector]
        public Vector2 OptionSize
        {
            get => UiTabcontrol.OptionSize;

            set
            {
                // Writes are dropped silently unless OptionSizeType is already Custom, so
                // OptionSizeType has to be set before OptionSize for a custom size to stick.
                if (OptionSizeType == OptionSizeType.Custom)
                {
                    UiTabcontrol.OptionSize = value;
                }
            }
        }

        [InspectorLabel("水平位置")]
        public HorizontalPosition HorizontalPosition
        {
            get => UiTabcontrol.HorizontalPosition;
            set
            {
                // Only stored while Direction is Horizontal; with any other direction the value is
                // dropped without a warning, so set Direction first.
                if (Direction == Direction.Horizontal)
                {
                    UiTabcontrol.HorizontalPosition = value;
                }
            }
        }

        [InspectorLabel("垂直位置")]
        public VerticalPosition VerticalPosition
        {
            get => UiTabcontrol.VerticalPosition;
            set
            {
                // Same rule as HorizontalPosition, but the value is only taken while Direction is
                // Vertical.
                if (Direction == Direction.Vertical)
                {
                    UiTabcontrol.VerticalPosition = value;
                }
            }
        }

        [InspectorLabel("当前选中项")]
        [DefaultValue(0)]
        public int CurrentSelectedIndex
        {
            get => UiTabcontrol.CurrentSelectedIndex;
            set
            {
                // Valid range is 0 to TabPageCount - 1. With three pages, 3 or -1 only raise an
                // editor warning, and the selection stays as it was.
                if ((value < 0) || (value >= UiTabcontrol.TabPageCount))
                {
                    UICommon.Editor.NotifyMessage.SendWarning($"当前选中项需要在0~{UiTabcontrol.TabPageCount - 1}范围内");
                    return;
                }

                UiTabcontrol.CurrentSelectedIndex = value;
            }
        }

        [InspectorLabel("选项间距")]
        [DefaultValue(2f)]
        public float OptionSpacing
        {
            get => UiTabcontrol.OptionSpacing;
            set
            {
                // Zero is accepted. Only negative spacing is rejected, with a warning, and the
                // previous value is kept.
                if (value < 0)
                {
                    UICommon.Editor.NotifyMessage.SendWarning("选项间距需要大于0");
                    return;
                }

                UiTabcontrol.OptionSpacing = value;
            }
        }

        [InspectorLabel("自动调整控件尺寸")]
        [HideInInspector]
        public bool AutoExpandTabcontrolSize
        {
            get => UiTabcontrol.AutoExpandTabcontrolSize;
            set => UiTabcontrol.AutoExpandTabcontrolSize = value;
        }

        /// <summary>
        /// Re-raises the native OnValueChanged with the new index. It is excluded from JSON, so
        /// listeners are not serialized.
        /// </summary>
        [JsonIgnore]
        public TabPageControlEvent OnValueChanged { get; set; } = new TabPageControlEvent();

        #endregion

        #region 隐藏属性

        /// <summary>
        /// 原生Tabcontrol
        /// </summary>
        [JsonIgnore]
        public OwnBuilt.UI.TabControl UiTabcontrol;
        #endregion

        #region NestedControl字段

        /// <summary>
        /// 反序列化时的选项列表
        /// </summary>
        public List<UnityToggle.UnityToggle> OptionList = new List<UnityToggle.UnityToggle>();

        /// <summary>
        /// 反序列化时的容器列表
        /// </summary>
        public List<ContainerControl.ContainerControl> ContainerList = new List<ContainerControl.ContainerControl>();
        /// <summary>
        /// Set true by OnDeserialized and false at the start of nested-list deserialization. While
        /// it is true, OnTabPageNumberIncreased applies the option and container skins to each new
        /// page.
        /// </summary>
        private bool _isNeedSkin = false;
        #endregion

        #region Unity生命周期

        protected override void OnAwake()
        {
            base.OnAwake();

            // Every property above reads or writes this component, so it must be fetched here
            // first. The listeners are attached before AddTabPage so that the first page also
            // passes through OnTabPageNumberIncreased.
            UiTabcontrol = this.gameObject.GetComponent<OwnBuilt.UI.TabControl>();
            UiTabcontrol.OnTabPageAdded.AddListener(OnTabPageNumberIncreased);
            UiTabcontrol.OnTabPageWillRemove.AddListener(OnTabPageNumberDecreased);
            UiTabcontrol.OnValueChanged.AddListener(OnTabControlValueChanged);
            // The control always starts with this one page; OnListNestedControlDeserialize
            // accounts for it by adding only listCapacity - 1 more pages.
            UiTabcontrol.AddTabPage();
        }

        protected override void OnStart()
        {
            base.OnStart();
            UiTabcontrol.OnNavigationStatusChanged.AddListener(OnNavigationStatusChanged);
            // Applies the hidden state once at start, so both navigation buttons begin flagged as
            // internal until the native control reports navigation as shown.
            OnNavigationStatusChanged(false);
        }

        private void OnNavigationStatusChanged(bool isShow)
        {
            PreviousIndexBtn.IsInternalControl = !isShow;
            NextIndexBtn.IsInternalControl = !isShow;
        }
        #endregion

        #region IControl接口和继承Control控件方法
        public override bool AddChild(IControl control)
        {
            // Children always go into the selected page's container; GetActiveContainer throws if
            // that entry is null.
            return GetActiveContainer().AddChild(control);
        }
        #region 创建和移除

        public void AddTabPage()
        {
            UiTabcontrol.AddTabPage();
        }
        public void RemoveTabPage()
        {
            // At least one page is always kept. GetActiveContainer and AddChild index
            // ContainerList by the current selection and need a page to exist.
            if (UiTabcontrol.TabPageCount <= 1)
            {
                return;
            }
            UiTabcontrol.RemoveTabPage();
        }


        private void OnTabPageNumberIncreased(TabPage tabPage)
        {
            // Resolved by key each time a page is added, then used to mount the native option's
            // GameObject as a toggle control.
            var factory = Autofac.DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityToggle");
            var option = (UnityToggle.UnityToggle)factory.Mount(tabPage.Option.gameObject); //将option动态生成的Toggle挂载为Toggle控件

            if (_isNeedSkin)
            {
                new TabControlOptionSkinSuite().ApplyNewSkin(option.gameObject);
            }

            OptionList.Add(option); //保存下来，便于反序列化时设置

            // FillType is hidden from the inspector for both toggle images of every option.
            option.BackgroundImageControl.HideInspectorProperty("FillType");
            option.CheckmarkImageControl.HideInspectorProperty("FillType");
            //Tabpage => 选项 + 容器， 将容器也作为ContainerControl控件挂载
            var containerFactory = Autofac.DependencyInjection.Container.ResolveKeyed<IControlFactory>("ContainerControl");
            var containerGo = tabPage.Container;
            var isActive = containerGo.activeSelf;
            containerGo.SetActive(true);    //挂载前需要为激活状态
            var containerControl = (ContainerControl.ContainerControl)containerFactory.Mount(containerGo);

            if (_isNeedSkin)
            {
                new ContainerSkinSuite().ApplyNewSkin(containerGo);
            }

            // Added in the same call as the option, so entry i of OptionList and ContainerList
            // belong to the same page.
            ContainerList.Add(containerControl);
            containerGo.SetActive(isActive);    //为了不影响业务逻辑，还原原来的前置状态
        }

        private void OnTabPageNumberDecreased(int index)
        {
            // Runs from OnTabPageWillRemove and removes from both lists at the same index, which
            // keeps them paired.
            OptionList.RemoveAt(index);
            ContainerList.RemoveAt(index);
        }

        public override GameObject GetMountPoint()
        {
            // The mount point follows CurrentSelectedIndex, so switching the selection changes
            // where new children are placed.
            return GetActiveContainer().gameObject;
        }

        public void HideTabPage(int index)
        {
            UiTabcontrol.HideTabPage(index);
        }

        public void ShowTabPage(int index)
        {
            UiTabcontrol.ShowTabPage(index);
        }
        #endregion

        private ContainerControl.ContainerControl GetActiveContainer()
        {
            // Indexed by CurrentSelectedIndex, which its setter keeps within page range; a null
            // entry raises NotSupportedException.
            var activeContainer = ContainerList[CurrentSelectedIndex];
            if (activeContainer == null)
            {
                throw new NotSupportedException("容器列表无法找到当前索引值下的的容器对象");
            }

            return activeContainer;
        }


        #endregion

        #region OwnBuilt.UI.TabControl事件相关方法定义
        private void OnTabControlValueChanged(int index)
        {
            OnValueChanged?.Invoke(index);
        }
        #endregion

        #region 序列化和反序列化

        public override void OnSerialize()
        {
            // Every page container is put back under the template's Containers child before the
            // base serialization runs.
            Transform containersTF = UiTabcontrol.transform.Find("Containers").transform;
            foreach (ContainerControl.ContainerControl containerControl in ContainerList)
            {
                containerControl.transform.SetParent(containersTF);
            }

            base.OnSerialize();
        }

        public override void OnDeserialized()
        {
            base.OnDeserialized();

            // From here on, pages added later are skinned as they are created.
            _isNeedSkin = true;
        }

        public IList OnListNestedControlDeserialize(Type memberType, string memberName, object existingList, int listCapacity, Newtonsoft.Json.Linq.JArray jArray)
        {
            // Pages created while nested lists are being read are not skinned by
            // OnTabPageNumberIncreased.
            _isNeedSkin = false;
            if (memberType == typeof(List<UnityToggle.UnityToggle>))
            {
                //由于默认存在1个Tab页， 添加时需要减去此对象的计数， 否则会造成多余一页的数量
                if (ContainerList.Count == 1)
                {
                    // Whichever list is read first creates the pages. With listCapacity 3 and the
                    // one default page, this loop adds two pages, so both lists hold three
                    // entries. The other branch then sees a count of 3, not 1, and adds nothing.
                    for (int i = 1; i < listCapacity; i++)
                    {
                        AddTabPage();
                    }
                }
                //选项列表委托自己添加
                return OptionList;
            }

            //将容器作为嵌套列表, 添加到容器列表
            if (memberType == typeof(List<ContainerControl.ContainerControl>))
            {
                //由于默认存在1个Tab页， 添加时需要减去此对象的计数， 否则会造成多余一页的数量
                if (OptionList.Count == 1)
                {
                    for (int i = 1; i < listCapacity; i++)
                    {
                        AddTabPage();
                    }
                }
                //容器列表委托自己添加
                return ContainerList;
            }
            // Any other member type gets null from this hook.
            return null;
        }
        #endregion
    }

    /// <summary>
    /// Hands back DeatchControlsList as it was assigned; it stays null unless something sets it.
    /// </summary>
    public class TabControlDeatchabler : DeatchableMonobehaviour
    {
        public List<GameObject> DeatchControlsList = null;


        public override List<GameObject> GetDetachedControls()
        {
            return DeatchControlsList;
        }
    }




    /// <summary>
    /// Builds the tab control only from a fresh template; mounting onto an existing object is
    /// refused.
    /// </summary>
    [Autofac.Register(typeof(IControlFactory), TabControlInfo.ControlType)]
    public class TabControlFactory : IControlFactory
    {
        #region 字段和缓存属性
        /// <summary>
        /// 容器工厂
        /// </summary>
        private Common.IControlFactory _controlFactory;

        /// <summary>
        /// 标签页
        /// </summary>
        private TabControl _tabcontrol;
        #endregion
        #region IControlFactory接口

        /// <summary>
        /// Throws ArgumentException if no container factory resolves. It then builds the template
        /// and adds the TabControl component to it. Finally it mounts the three Images found at
        /// fixed paths: the option background as a UnityImage and the two navigation images as
        /// UnityButton controls.
        /// </summary>
        public IControl Create()
        {
            _controlFactory = Autofac.DependencyInjection.Container.Resolve<Common.IControlFactory>();
            if (_controlFactory == null)
            {
                throw new ArgumentException("标签页控件无法加载容器创建工厂");
            }


            var controlTemplate = new TabControlCreator().Create();

            _tabcontrol = controlTemplate.AddComponentAndInitialize<TabControl>();
            _tabcontrol.OptionBackground = (UnityImage.UnityImage)MountImage(controlTemplate.transform.Find("OptionContainer/Viewport/Option").GetComponent<UnityEngine.UI.Image>().gameObject, "UnityImage");
            _tabcontrol.PreviousIndexBtn = (UnityButton.UnityButton)MountImage(controlTemplate.transform.Find("OptionContainer/Viewport/Navigation/PreviousBtn").GetComponent<UnityEngine.UI.Image>().gameObject, "UnityButton");
            _tabcontrol.NextIndexBtn = (UnityButton.UnityButton)MountImage(controlTemplate.transform.Find("OptionContainer/Viewport/Navigation/NextBtn").GetComponent<UnityEngine.UI.Image>().gameObject, "UnityButton");
            return _tabcontrol;
        }

        public IControl Mount(GameObject controlTemplate)
        {
            // Always throws, because this composite control is only built through Create.
            throw new NotSupportedException("复合控件不支持使用挂载方式创建控件");
        }
        #endregion

        private IControl MountImage(GameObject controlTemplate,string name)
        {
            // Mounts whatever control kind the key names, here UnityImage or UnityButton. A null
            // resolution throws NotFoundComponentException.
            IControlFactory controlFactory = Autofac.DependencyInjection.Container.ResolveKeyed<IControlFactory>(name);
            if (controlFactory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }


            return controlFactory.Mount(controlTemplate);
        }
    }

    #region ControlBasicInfo
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Composite, controlType = ControlCatalogAttribute.ControlType.Container)]
    [Autofac.Register(typeof(IControlInfo), "TabControlInfo")]
    public class TabControlInfo : IControlInfo
    {
        /// <summary>
        /// Shared by the Register attributes on TabControl and TabControlFactory, and returned by
        /// Type and Thumbnail.
        /// </summary>
        public const string ControlType = "TabControl";
        public string Type => ControlType;

        public string Thumbnail => ControlType;

        /// <summary>
        /// Loaded through ResourceLoader on every read, keyed by the control type.
        /// </summary>
        public Texture2D ThumbnailTexture => Common.ResourceLoader.GetThumbnail(Type);

        public string Tooltip => "选项卡";

        public string ControlName => "选项卡";
    }
    #endregion


    #region 整体Skin定义
    [Autofac.Register(typeof(SkinSuiteBase), typeof(TabControl))]
    public class TabControlSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "551a702d-d671-41c1-bcc8-dc1f42052220";

        /// <summary>
        /// Covers only the pages present when the skin is applied. It registers an option skin for
        /// each option, a container skin for each container, and one button skin for both
        /// navigation buttons. Pages added afterwards are skinned in OnTabPageNumberIncreased when
        /// _isNeedSkin is set.
        /// </summary>
        protected override void OnApply(GameObject target)
        {
            var tabControl = target.GetComponent<TabControl>();

            foreach (var option in tabControl.OptionList)
            {
                this.RegisterAsSkin(option.gameObject, new TabControlOptionSkinSuite());
            }

            foreach (var container in tabControl.ContainerList)
            {
                this.RegisterAsSkin(container.gameObject, new ContainerSkinSuite());
            }

            GameObject[] buttons = { tabControl.PreviousIndexBtn.gameObject, tabControl.NextIndexBtn.gameObject };
            this.RegisterAsSkin(buttons, new UnityButton.UnityButtonSkinSuite());
        }
    }
    #endregion

    #region 选项Skin定义
    /// <summary>
    /// Skin for a single option, applied per option by TabControlSkinSuite and by
    /// OnTabPageNumberIncreased.
    /// </summary>
    internal class TabControlOptionSkinSuite : SkinSuiteBase
    {
        /// <summary>
        /// Uses the same identifier value as TabControlSkinSuite.
        /// </summary>
        public override string DefaultIdentifier { get; set; } = "551a702d-d671-41c1-bcc8-dc1f42052220";

        public OptionSkinDefine OptionSkinDefine = new OptionSkinDefine();

        protected override void OnApply(GameObject target)
        {
            // Maps the option states onto the toggle skin: Normal becomes the background and
            // Selected becomes the checkmark. Highlight, Disable and Pressed pass through
            // unchanged, and this suite's DefaultIdentifier is carried over.
            UnityToggle.UnityToggleSkin unityToggleSkin = new UnityToggleSkin()
            {
                DefaultIdentifier = this.DefaultIdentifier,
                Background = OptionSkinDefine.Normal,
                Checkmark = OptionSkinDefine.Selected,
                Highlight = OptionSkinDefine.Highlight,
                Disable = OptionSkinDefine.Disable,
                Pressed = OptionSkinDefine.Pressed
            };
            this.RegisterAsSkin(target, unityToggleSkin);
        }
    }
    #endregion
}
