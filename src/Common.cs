/*
 * Holds the contracts shared by controls and their factories. A control exposes its GameObject and
 * a mount point for children. A factory either creates a control with a new GameObject or mounts
 * one onto an existing GameObject. An info record describes a control's palette entry and
 * thumbnail.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// 容器控件工厂
    /// </summary>
    public interface IControlFactory : _3dpControl.IControlFactory
    {
    }

    public static class ResourceLoader
    {
        /// <summary>
        /// Resources.Load gives null when no asset of that name exists, so a missing thumbnail
        /// comes back as null.
        /// </summary>
        public static Texture2D GetThumbnail(string name) => Resources.Load<Texture2D>(name);
    }

    /// <summary>
    /// 由控件自己提供反序列化时要填充的嵌套控件列表
    /// </summary>
    public interface IListNestedControlDeserialize
    {
        /// <summary>
        /// ControlSerializer calls this for each list-of-controls member found in the JSON. It
        /// passes the list currently held and the saved entry count. The list returned is the one
        /// that gets filled, and returning null falls back to the current list.
        /// </summary>
        IList OnListNestedControlDeserialize(Type memberType, string memberName, object existingList, int listCapacity, JArray jArray);
    }
}

namespace Common._3dpControl
{
    public interface IControl
    {
        GameObject gameObject { get; }

        bool AddChild(IControl control);

        GameObject GetMountPoint();
    }

    public interface IControlFactory
    {
        IControl Create();

        IControl Mount(GameObject controlTemplate);
    }

    public interface IControlInfo
    {
        string Type { get; }

        string Thumbnail { get; }

        Texture2D ThumbnailTexture { get; }

        string Tooltip { get; }

        string ControlName { get; }
    }

    public class ControlCatalogAttribute : Attribute
    {
        public enum CatalogType
        {
            Composite
        }

        public enum ControlType
        {
            Container
        }

        public CatalogType Type { get; set; }

        public ControlType controlType { get; set; }
    }
}
