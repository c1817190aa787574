/*
 * Shared base pieces for controls. It holds an AddComponent helper that applies DefaultValue
 * attributes, and an abstract skin base whose ApplyNewSkin calls the subclass's OnApply. It also
 * holds the Control component, which forwards Awake and Start to overridable hooks, parents
 * children to a mount point and offers serialize hooks. Last come a warning helper that writes
 * through Debug.LogWarning and an inspector label attribute.
 */
using Common._3dpControl;
using System;
using System.Collections.Generic;
using System.Reflection;
using UICommon.Serialize;
using UnityEngine;

namespace UICommon
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// 添加组件，DefaultValueClass类的属性设为其DefaultValue
        /// </summary>
        public static T AddComponentAndInitialize<T>(this GameObject gameObject) where T : Component
        {
            var component = gameObject.AddComponent<T>();
            // Checked with inherit set to true, so a subclass of a class marked DefaultValueClass
            // also gets its defaults.
            if (typeof(T).IsDefined(typeof(DefaultValueClassAttribute), true))
            {
                // Lists public properties, inherited ones included, and sets only those with a
                // DefaultValue attribute. The attribute's value must fit the property type or
                // SetValue throws. These values are set after AddComponent returns, so the
                // component's Awake has already run and saw the values from before the defaults.
                foreach (var property in typeof(T).GetProperties())
                {
                    var defaultValue = property.GetCustomAttribute<System.ComponentModel.DefaultValueAttribute>();
                    if (defaultValue != null)
                    {
                        property.SetValue(component, defaultValue.Value);
                    }
                }
            }
            return component;
        }
    }

    public abstract class DeatchableMonobehaviour : MonoBehaviour
    {
        public abstract List<GameObject> GetDetachedControls();
    }

    public abstract class SkinSuiteBase
    {
        public virtual string DefaultIdentifier { get; set; }

        protected abstract void OnApply(GameObject target);

        public void ApplyNewSkin(GameObject target)
        {
            OnApply(target);
        }

        /// <summary>
        /// Applies the given skin to a target right away. The array overload applies it to each
        /// target in turn.
        /// </summary>
        protected void RegisterAsSkin(GameObject target, SkinSuiteBase skin)
        {
            skin.ApplyNewSkin(target);
        }

        protected void RegisterAsSkin(GameObject[] targets, SkinSuiteBase skin)
        {
            Array.ForEach(targets, skin.ApplyNewSkin);
        }
    }
}

namespace UICommon._3dpControl
{
    public class Control : MonoBehaviour, IControl
    {
        public bool IsInternalControl { get; set; }

        /// <summary>
        /// A set, so hiding the same name twice keeps one entry.
        /// </summary>
        public HashSet<string> HiddenInspectorProperties { get; } = new HashSet<string>();

        #region Unity生命周期
        /// <summary>
        /// Unity finds Awake and Start by name, and subclasses hook in by overriding OnAwake and
        /// OnStart.
        /// </summary>
        protected void Awake()
        {
            OnAwake();
        }

        protected void Start()
        {
            OnStart();
        }

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnStart()
        {
        }
        #endregion

        /// <summary>
        /// Reparents the child under GetMountPoint, so a subclass that overrides only GetMountPoint
        /// changes where children land. It always reports success.
        /// </summary>
        public virtual bool AddChild(IControl control)
        {
            control.gameObject.transform.SetParent(GetMountPoint().transform);
            return true;
        }

        public virtual GameObject GetMountPoint()
        {
            return gameObject;
        }

        public void HideInspectorProperty(string propertyName)
        {
            HiddenInspectorProperties.Add(propertyName);
        }

        public virtual void OnSerialize()
        {
        }

        public virtual void OnDeserialized()
        {
        }
    }
}

namespace UICommon.Editor
{
    public static class NotifyMessage
    {
        public static void SendWarning(string message)
        {
            Debug.LogWarning(message);
        }
    }
}

namespace UICommon.Inspector
{
    public class InspectorLabelAttribute : Attribute
    {
        public InspectorLabelAttribute(string label)
        {
            Label = label;
        }

        public string Label { get; }
    }
}
