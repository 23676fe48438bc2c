/*
 * Reads an instance property by name through reflection, public or not, and casts it to T; a null
 * object throws ArgumentException, an unknown name ArgumentOutOfRangeException, and a value of
 * another type InvalidCastException.
 */
using System;
using System.Reflection;

namespace Alsarel.UI.Common.Extension
{
    public static class PropHelperExt
    {
        public static T GetPrivateProperty<T>(this object obj, string propertyName)
        {
            if (obj == null)
            {
                throw new ArgumentException("Obj");
            }
            var prop = obj.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (prop == null)
            {
                throw new ArgumentOutOfRangeException("propertyName",
                    string.Format("Property {0} was not found", propertyName));
            }
            return (T)prop.GetValue(obj, null);
        }
    }
}
