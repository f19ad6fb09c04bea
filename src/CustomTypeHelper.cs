/*
 * Keeps a list of property names for each T and a value dictionary for each instance, and presents
 * each name as a PropertyInfo. GetProperties wraps every name added so far in a
 * CustomPropertyInfo. Its GetValue and SetValue cast the target object to T and read or write that
 * instance's dictionary. A name must go through AddProperty before GetProperties will list it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace NorteDor
{
    /// <summary>
    /// Gives T properties added at runtime. A property is shared by all instances of T and is added
    /// once; each instance keeps its own values.
    /// </summary>
    public class CustomTypeHelper<T> where T : CustomTypeHelper<T>
    {
        /// <summary>
        /// The field is static inside a generic class, so each closed type T has its own list.
        /// Names stay in the order of their first AddProperty call.
        /// </summary>
        private static readonly List<string> _propertyNames = new List<string>();
        private readonly Dictionary<string, object> _propertyValues = new Dictionary<string, object>();

        public static void AddProperty(string name)
        {
            // List.Contains compares strings ordinally and by case, so "Temp" and "temp" become
            // two properties.
            if (!_propertyNames.Contains(name))
            {
                _propertyNames.Add(name);
            }
        }

        public PropertyInfo[] GetProperties()
        {
            // Each call builds a new array, so a name added later appears only in later calls.
            return _propertyNames.Select(name => (PropertyInfo)new CustomPropertyInfo(name)).ToArray();
        }

        /// <summary>
        /// Returns null for a property that was never set on this instance.
        /// </summary>
        public object GetPropertyValue(string name)
        {
            object value;
            _propertyValues.TryGetValue(name, out value);
            return value;
        }

        public void SetPropertyValue(string name, object value)
        {
            // Any name is stored, including one never passed to AddProperty. GetPropertyValue can
            // read it back, but GetProperties doesn't list it.
            _propertyValues[name] = value;
        }

        /// <summary>
        /// Describes one runtime property of T; its value is read and written through the instance.
        /// </summary>
        private class CustomPropertyInfo : PropertyInfo
        {
            private readonly string _name;

            public CustomPropertyInfo(string name)
            {
                _name = name;
            }

            public override string Name { get { return _name; } }
            public override Type PropertyType { get { return typeof(object); } }
            public override Type DeclaringType { get { return typeof(T); } }
            public override Type ReflectedType { get { return typeof(T); } }
            public override PropertyAttributes Attributes { get { return PropertyAttributes.None; } }
            public override bool CanRead { get { return true; } }
            public override bool CanWrite { get { return true; } }

            public override object GetValue(object obj, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture)
            {
                // The cast throws InvalidCastException when obj is not a T. The binder, index and
                // culture arguments are ignored.
                return ((T)obj).GetPropertyValue(_name);
            }

            public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture)
            {
                ((T)obj).SetPropertyValue(_name, value);
            }

            public override MethodInfo[] GetAccessors(bool nonPublic) { return new MethodInfo[0]; }
            /// <summary>
            /// There are no real accessor methods, so a caller that asks for the get or set method
            /// gets null and must use GetValue or SetValue instead.
            /// </summary>
            public override MethodInfo GetGetMethod(bool nonPublic) { return null; }
            public override MethodInfo GetSetMethod(bool nonPublic) { return null; }
            public override ParameterInfo[] GetIndexParameters() { return new ParameterInfo[0]; }
            public override object[] GetCustomAttributes(bool inherit) { return new object[0]; }
            public override object[] GetCustomAttributes(Type attributeType, bool inherit) { return new object[0]; }
            public override bool IsDefined(Type attributeType, bool inherit) { return false; }
        }
    }
}
