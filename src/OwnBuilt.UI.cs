/*
 * A tab control component that keeps a list of pages. Each page is a Toggle option under
 * OptionContainer/Viewport/Option and a content GameObject under Containers. The selected index
 * decides which option is on and which container is active, and every other page is turned off.
 * Pages are only added or removed at the end, and each change raises an event so an owner can keep
 * its own lists in step. Each frame, Update measures the visible options along the tab direction,
 * grows the control when asked, and reports when the options start or stop overflowing the
 * viewport.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace OwnBuilt.UI
{
    public enum Direction
    {
        Horizontal,
        Vertical
    }

    public enum OptionSizeType
    {
        Default,
        Custom
    }

    public enum HorizontalPosition
    {
        Top,
        Bottom
    }

    public enum VerticalPosition
    {
        Left,
        Right
    }

    public class TabPage
    {
        public Toggle Option;

        public GameObject Container;
    }

    public class TabControl : MonoBehaviour
    {
        #region 字段
        /// <summary>
        /// Used as every option's length whenever OptionSizeType is Default, whatever OptionSize
        /// holds.
        /// </summary>
        public static readonly Vector2 DefaultOptionSize = new Vector2(100f, 30f);

        public UnityEvent<TabPage> OnTabPageAdded = new UnityEvent<TabPage>();

        /// <summary>
        /// Raised with the last index before that page's objects are destroyed, so listeners can
        /// still reach them.
        /// </summary>
        public UnityEvent<int> OnTabPageWillRemove = new UnityEvent<int>();

        public UnityEvent<int> OnValueChanged = new UnityEvent<int>();

        /// <summary>
        /// Raised only when the overflow state flips, with true when the options no longer fit the
        /// viewport.
        /// </summary>
        public UnityEvent<bool> OnNavigationStatusChanged = new UnityEvent<bool>();

        private readonly List<TabPage> _tabPages = new List<TabPage>();
        /// <summary>
        /// Starts at 0, so the first page added is the selected one.
        /// </summary>
        private int _currentSelectedIndex;
        private bool _isNavigationShown;
        #endregion

        #region 属性
        public float Step { get; set; }

        public Direction Direction { get; set; }

        public OptionSizeType OptionSizeType { get; set; }

        public Vector2 OptionSize { get; set; } = DefaultOptionSize;

        public HorizontalPosition HorizontalPosition { get; set; }

        public VerticalPosition VerticalPosition { get; set; }

        public float OptionSpacing { get; set; }

        public bool AutoExpandTabcontrolSize { get; set; }

        public int TabPageCount => _tabPages.Count;

        public int CurrentSelectedIndex
        {
            get => _currentSelectedIndex;
            set
            {
                // No range check is made. An index outside 0..TabPageCount-1 turns every page off.
                if (value == _currentSelectedIndex)
                {
                    return;
                }

                // Stored before the loop for a reason. Turning the selected option on below
                // re-enters this setter through that option's listener, and the early return above
                // then stops it, so OnValueChanged fires only once.
                _currentSelectedIndex = value;
                for (int i = 0; i < _tabPages.Count; i++)
                {
                    _tabPages[i].Option.isOn = i == value;
                    _tabPages[i].Container.SetActive(i == value);
                }
                OnValueChanged.Invoke(value);
            }
        }
        #endregion

        #region 标签页
        /// <summary>
        /// Names the parts after the new index, so the third page gets Option2 and Container2.
        /// </summary>
        public void AddTabPage()
        {
            var index = _tabPages.Count;
            var option = CreateChild(transform.Find("OptionContainer/Viewport/Option"), "Option" + index).AddComponent<Toggle>();
            option.targetGraphic = CreateChild(option.transform, "Background").AddComponent<Image>();
            option.graphic = CreateChild(option.targetGraphic.transform, "Checkmark").AddComponent<Image>();
            // Only the page whose index matches the stored selection starts on. Setting isOn here
            // calls no listener of this control, because the listener is added afterwards.
            option.isOn = index == _currentSelectedIndex;

            var tabPage = new TabPage { Option = option, Container = CreateChild(transform.Find("Containers"), "Container" + index) };
            tabPage.Container.AddComponent<Image>();
            tabPage.Container.SetActive(option.isOn);
            // Only turning an option on selects its page. Turning it off is ignored, and the
            // setter itself turns off the others.
            option.onValueChanged.AddListener(isOn =>
            {
                if (isOn)
                {
                    CurrentSelectedIndex = _tabPages.IndexOf(tabPage);
                }
            });

            _tabPages.Add(tabPage);
            OnTabPageAdded.Invoke(tabPage);
        }

        /// <summary>
        /// Removes the last page. If that page is selected, selection first moves to the one before
        /// it, so OnValueChanged fires before OnTabPageWillRemove. For example, with 3 pages and
        /// page 2 selected, page 1 becomes selected and then page 2 goes. With no pages, the index
        /// is -1 and the list access throws.
        /// </summary>
        public void RemoveTabPage()
        {
            var index = _tabPages.Count - 1;
            if (index == _currentSelectedIndex && index > 0)
            {
                CurrentSelectedIndex = index - 1;
            }

            OnTabPageWillRemove.Invoke(index);
            Destroy(_tabPages[index].Option.gameObject);
            Destroy(_tabPages[index].Container);
            _tabPages.RemoveAt(index);
        }

        /// <summary>
        /// Leaves the selection as it is, so a hidden page can still be the selected one. Update
        /// counts only options whose GameObject is active.
        /// </summary>
        public void HideTabPage(int index)
        {
            _tabPages[index].Option.gameObject.SetActive(false);
            _tabPages[index].Container.SetActive(false);
        }

        public void ShowTabPage(int index)
        {
            _tabPages[index].Option.gameObject.SetActive(true);
            // The container comes back only if this page is the selected one.
            _tabPages[index].Container.SetActive(index == _currentSelectedIndex);
        }

        private static GameObject CreateChild(Transform parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent);
            return child;
        }
        #endregion

        #region 导航
        /// <summary>
        /// 选项超出视口时显示导航，自动调整控件尺寸时控件变大以容纳选项
        /// </summary>
        private void Update()
        {
            var visibleCount = _tabPages.FindAll(tabPage => tabPage.Option.gameObject.activeSelf).Count;
            var optionSize = OptionSizeType == OptionSizeType.Custom ? OptionSize : DefaultOptionSize;
            // Example: Horizontal, default 100x30 options, spacing 2 and four visible options give
            // 4*100 + 3*2 = 406. Against a 400-wide viewport, the overflow is 6. Math.Max keeps
            // the spacing term at 0 when nothing is visible.
            var optionsLength = visibleCount * GetLength(optionSize) + Math.Max(visibleCount - 1, 0) * OptionSpacing;
            var viewport = (RectTransform)transform.Find("OptionContainer/Viewport");
            var overflow = optionsLength - GetLength(viewport.sizeDelta);

            // The viewport and the control both grow by the overflow, so 400 becomes 406 in the
            // example. Nothing here ever shrinks them again.
            if (AutoExpandTabcontrolSize && overflow > 0)
            {
                var growth = Direction == Direction.Horizontal ? new Vector2(overflow, 0f) : new Vector2(0f, overflow);
                viewport.sizeDelta += growth;
                ((RectTransform)transform).sizeDelta += growth;
                // After growing, the options fit, so navigation is reported as not needed.
                overflow = 0;
            }

            // Compared with the last reported state, so the event fires on a change rather than
            // every frame.
            if ((overflow > 0) != _isNavigationShown)
            {
                _isNavigationShown = overflow > 0;
                OnNavigationStatusChanged.Invoke(_isNavigationShown);
            }
        }

        private float GetLength(Vector2 size)
        {
            // x for Horizontal, y for Vertical.
            return Direction == Direction.Horizontal ? size.x : size.y;
        }
        #endregion
    }
}
