using System;
using System.Reflection;

namespace Raldalio.Entity
{
    public static class EntityHelper
    {
        /// <summary>
        /// Copies every field of source into a new instance of its class, so references and
        /// collections stay shared. Fields are read directly, so a lazy-loading proxy loads nothing
        /// and the copy is a plain, detached instance of the entity class.
        /// </summary>
        public static T ShallowCopyEntity<T>(T source) where T : class
        {
            if (source == null)
            {
                return null;
            }

            var type = source.GetType();
            if (type.Namespace == "System.Data.Entity.DynamicProxies")
            {
                type = type.BaseType;
            }

            var copy = Activator.CreateInstance(type, true);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(copy, field.GetValue(source));
                }
            }
            return (T)copy;
        }
    }
}
