/*
 * Adds a style-sheet property name to the internal Xamarin.Forms style property table by
 * reflection, pairing it with a target type and bindable property name so style sheets can set
 * that property.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Collections;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.StyleSheets;

namespace lordanex.Common
{
    public static class StyleSheetRegistrar
    {
        public static void RegisterStyle(string name, Type targetType, string bindablePropertyName)
        {
            var registry = typeof(Registrar).GetProperty("StyleProperties", BindingFlags.Static | BindingFlags.NonPublic);

            // Returns without change if the non-public StyleProperties property is absent.
            if (registry == null)
                return;

            var dictionary = registry.GetValue(null);

            var styleType = typeof(StyleSheet).Assembly.GetType("Xamarin.Forms.StyleSheets.StylePropertyAttribute");
            var instance = Activator.CreateInstance(styleType, new object[] { name, targetType, bindablePropertyName });

            var add = dictionary.GetType().GetMethod("Add");

            if (add == null)
                return;

            // MakeGenericType builds a list of the internal attribute type, which source code
            // cannot name directly.
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(styleType));
            list.Add(instance);
            add.Invoke(dictionary, new object[] { name, list });
        }
    }
}
