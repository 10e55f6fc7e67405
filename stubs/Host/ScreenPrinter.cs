// Stand-in for the phone's screen as the console reads it: the page shown, its binding context's
// properties and their values, one line each.
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Lordanex.Host
{
    internal static class ScreenPrinter
    {
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ContractResolver = new ScreenContractResolver(),
            Converters = { new ColorConverter() },
            Error = (sender, args) => args.ErrorContext.Handled = true
        };

        /// <summary>
        /// "[screen] LOCATION PAGE (CONTEXT)", then one line per public property of the binding
        /// context: "  Name = value", "  Name (command)", or "  Name: N items" followed by one JSON
        /// line per item.
        /// </summary>
        internal static void Print(Platform platform)
        {
            var page = platform == null ? null : platform.ShownPage;
            if (page == null)
            {
                Console.WriteLine("[screen] no page is shown");
                return;
            }

            var shell = platform.RootPage as Shell;
            var location = shell != null && shell.CurrentState != null ? shell.CurrentState.Location + " " : string.Empty;
            if (shell != null && shell.FlyoutBehavior == FlyoutBehavior.Flyout)
            {
                var items = shell.Items.Where(item => item.IsVisible && item.FlyoutItemIsVisible && !string.IsNullOrEmpty(item.Title));
                Console.WriteLine("[flyout] " + string.Join(" | ", items.Select(item => item.Title)));
            }

            foreach (var label in Descendants(page).OfType<Label>().Where(l => l.StyleId != null && l.IsVisible && !string.IsNullOrEmpty(l.Text)))
            {
                Console.WriteLine("[label] " + label.StyleId + ": " + label.Text);
            }

            foreach (var web in Descendants(page).OfType<WebView>().Where(w => w.StyleId != null && w.Source is UrlWebViewSource))
            {
                Console.WriteLine("[web] " + web.StyleId + ": " + ((UrlWebViewSource)web.Source).Url);
            }

            foreach (var map in Descendants(page).OfType<Xamarin.Forms.Maps.Map>().Where(m => m.IsVisible))
            {
                Console.WriteLine("[map] " + map.StyleId + ": " + string.Join("; ", map.MapElements.OfType<Xamarin.Forms.Maps.Polyline>()
                    .Select(line => "route of " + line.Geopath.Count + " points " + string.Join(" ", line.Geopath.Select(Point)))
                    .Concat(map.Pins.Select(pin => "pin " + pin.Label + " " + Point(pin.Position)))
                    .Concat(map.VisibleRegion == null ? new string[0] : new[] { "centre " + Point(map.VisibleRegion.Center) })));
            }

            var context = page.BindingContext;
            Console.WriteLine("[screen] " + location + page.GetType().Name + (context == null ? " (no binding context)" : " (" + context.GetType().Name + ")"));
            if (context == null)
            {
                return;
            }

            var properties = context.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => property.CanRead && property.GetIndexParameters().Length == 0)
                .OrderBy(property => property.Name, StringComparer.Ordinal);
            foreach (var property in properties)
            {
                if (typeof(ICommand).IsAssignableFrom(property.PropertyType))
                {
                    Console.WriteLine("  " + property.Name + " (command)");
                    continue;
                }

                object value;
                try
                {
                    value = property.GetValue(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("  " + property.Name + " = <" + ex.GetBaseException().Message + ">");
                    continue;
                }

                if (value is ICommand)
                {
                    Console.WriteLine("  " + property.Name + " (command)");
                }
                else if (value is IEnumerable && !(value is string))
                {
                    var items = ((IEnumerable)value).Cast<object>().ToList();
                    Console.WriteLine("  " + property.Name + ": " + items.Count + " items");
                    foreach (var item in items)
                    {
                        Console.WriteLine("    " + Format(item));
                    }
                }
                else
                {
                    Console.WriteLine("  " + property.Name + " = " + Format(value));
                }
            }
        }

        private static string Point(Xamarin.Forms.Maps.Position position)
        {
            return position.Latitude.ToString("0.####", CultureInfo.InvariantCulture) + "," + position.Longitude.ToString("0.####", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The element and every element under it.
        /// </summary>
        internal static IEnumerable<Element> Descendants(Element element)
        {
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren.SelectMany(Descendants))
            {
                yield return child;
            }
        }

        /// <summary>
        /// NAME[i] of the context: item i of its collection property NAME.
        /// </summary>
        internal static object Item(object context, string reference)
        {
            var open = reference.IndexOf('[');
            int index;
            if (open < 1 || !reference.EndsWith("]", StringComparison.Ordinal)
                || !int.TryParse(reference.Substring(open + 1, reference.Length - open - 2), out index))
            {
                throw new ArgumentException("expected @COLLECTION[i], got @" + reference);
            }

            var name = reference.Substring(0, open);
            var property = context.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            var collection = property == null ? null : property.GetValue(context) as IEnumerable;
            if (collection == null)
            {
                throw new ArgumentException(context.GetType().Name + " has no collection " + name);
            }

            var items = collection.Cast<object>().ToList();
            if (index < 0 || index >= items.Count)
            {
                throw new ArgumentException(name + " has " + items.Count + " items, no item " + index);
            }
            return items[index];
        }

        /// <summary>
        /// The typed text as a value of the type: "null" is null for a reference or nullable type.
        /// </summary>
        internal static object Convert(string text, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (text == "null" && (!type.IsValueType || underlying != null))
            {
                return null;
            }
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            return TypeDescriptor.GetConverter(underlying ?? type).ConvertFromInvariantString(text);
        }

        private static string Format(object value)
        {
            if (value == null)
            {
                return "null";
            }
            if (value is string)
            {
                return (string)value;
            }
            if (value is Color)
            {
                return ((Color)value).ToHex();
            }
            if (value is IFormattable && (value.GetType().IsPrimitive || value is decimal || value is DateTime || value is DateTimeOffset || value is TimeSpan))
            {
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            }
            if (value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value.ToString();
            }
            if (value is BindableObject)
            {
                return "<" + value.GetType().Name + ">";
            }
            return JsonConvert.SerializeObject(value, JsonSettings);
        }

        /// <summary>
        /// Leaves out commands and Forms elements (images, views), which are not data.
        /// </summary>
        private sealed class ScreenContractResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (typeof(ICommand).IsAssignableFrom(property.PropertyType) || typeof(BindableObject).IsAssignableFrom(property.PropertyType))
                {
                    property.ShouldSerialize = instance => false;
                }
                return property;
            }
        }

        private sealed class ColorConverter : JsonConverter<Color>
        {
            public override void WriteJson(JsonWriter writer, Color value, JsonSerializer serializer)
            {
                writer.WriteValue(value.ToHex());
            }

            public override Color ReadJson(JsonReader reader, Type objectType, Color existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
