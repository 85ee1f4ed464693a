/*
 * Finds a field or property by name for Get, Set and TypeOf. The search starts at the object's
 * runtime type and walks up the base types. At each level a field is tried before a property, and
 * the nearest level that has the name wins. A name found nowhere throws ArgumentException, which
 * Commands prints.
 */
using System;
using System.Reflection;

namespace Example
{
    /// <summary>
    /// Reads and writes fields and properties by name, private ones and those of base classes
    /// included, as Unity's inspector does.
    /// </summary>
    public static class Inspector
    {
        /// <summary>
        /// DeclaredOnly makes each lookup see one type's own members, which is why callers walk
        /// BaseType themselves; Commands.Call reuses these flags.
        /// </summary>
        public const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static MemberInfo Member(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                // When a type declares both a field and a property with the name, the field is
                // taken.
                MemberInfo member = (MemberInfo)t.GetField(name, Members) ?? t.GetProperty(name, Members);
                if (member != null)
                {
                    return member;
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no " + name);
        }

        public static Type TypeOf(object target, string name)
        {
            MemberInfo member = Member(target, name);
            // Member returns only a FieldInfo or a PropertyInfo, so this cast cannot meet any
            // other member kind.
            return member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
        }

        public static object Get(object target, string name)
        {
            MemberInfo member = Member(target, name);
            return member is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)member).GetValue(target);
        }

        public static void Set(object target, string name, object value)
        {
            MemberInfo member = Member(target, name);
            if (member is FieldInfo f)
            {
                // The value must already have the member's type; Commands converts text with
                // TypeOf before calling Set.
                f.SetValue(target, value);
            }
            else
            {
                ((PropertyInfo)member).SetValue(target, value);
            }
        }
    }
}
