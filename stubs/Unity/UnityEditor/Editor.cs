// Stand-in for the editor's Editor and CustomEditor: inspector classes for a target object, found by their CustomEditor attribute.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CustomEditor : Attribute
    {
        public CustomEditor(Type inspectedType)
        {
            this.inspectedType = inspectedType;
        }

        public Type inspectedType { get; }
    }

    public class Editor : ScriptableObject
    {
        public Object target { get; set; }

        /// <summary>The default inspector draws nothing in the stand-in.</summary>
        public virtual void OnInspectorGUI()
        {
        }

        /// <summary>
        /// An editor of the given type for the target; without a type, the loaded editor class whose [CustomEditor] names the
        /// target's type, or else its nearest base type; null when none.
        /// </summary>
        public static Editor CreateEditor(Object targetObject, Type editorType = null)
        {
            if (targetObject == null)
                throw new ArgumentNullException(nameof(targetObject));
            if (editorType == null)
            {
                Type[] editors = AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes)
                    .Where(t => typeof(Editor).IsAssignableFrom(t) && !t.IsAbstract).ToArray();
                for (Type inspected = targetObject.GetType(); editorType == null && inspected != null; inspected = inspected.BaseType)
                {
                    editorType = editors.FirstOrDefault(e => e.GetCustomAttributes<CustomEditor>(false).Any(a => a.inspectedType == inspected));
                }
                if (editorType == null)
                    return null;
            }
            var editor = (Editor)Activator.CreateInstance(editorType, true);
            editor.target = targetObject;
            return editor;
        }

        private static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
