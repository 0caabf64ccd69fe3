// Stand-in for the Pocket.ACS.Radix client library and the web services behind it, which can't be
// had here: only the members this program calls. The services answer from an XML data file that
// the web service address (Common.Url, a path or a file: URI) names, and write accepted inventory
// movements back into it; RadixDaten.xml beside this file is a small sample.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

namespace Pocket.ACS.Radix
{
    public class ServiceResult
    {
        public bool ResultOK { get; set; }
        public string Message { get; set; }

        internal static ServiceResult OK()
        {
            return new ServiceResult { ResultOK = true, Message = "" };
        }

        internal static ServiceResult Fehler(string message)
        {
            return new ServiceResult { ResultOK = false, Message = message };
        }
    }

    public static class Common
    {
        /// <summary>The web service address.</summary>
        public static string Url { get; set; }

        public static string GetErrorFromServiceResult(ServiceResult result, string language)
        {
            return result.Message;
        }

        /// <summary>Copies the same-named properties of a user context into another context type.</summary>
        public static T ConvertUserContext<T>(object source) where T : new()
        {
            T target = new T();
            foreach (PropertyInfo property in typeof(T).GetProperties())
            {
                PropertyInfo from = source == null ? null : source.GetType().GetProperty(property.Name);
                if (from != null)
                {
                    property.SetValue(target, from.GetValue(source));
                }
            }
            return target;
        }
    }

    /// <summary>The library's texts, in the language of the current UI culture (German unless Italian).</summary>
    public static class ACSText
    {
        public static string Menu
        {
            get { return Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "it" ? "Menu" : "Menü"; }
        }
    }

    public static class BenutzerProxy
    {
        public static ServiceResult Try(Func<BenutzerNS.BenutzerService, ServiceResult> call)
        {
            return InventurProxy.Run(() => call(new BenutzerNS.BenutzerService()));
        }
    }

    public static class InventurProxy
    {
        public static ServiceResult Try(Func<InventurNS.Inventur, ServiceResult> call)
        {
            return TryGeneric(call);
        }

        public static T TryGeneric<T>(Func<InventurNS.Inventur, T> call)
        {
            return Run(() => call(new InventurNS.Inventur()));
        }

        /// <summary>Runs a service call; an exception becomes a failed result, or default(T).</summary>
        internal static T Run<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (Exception exc)
            {
                return typeof(T) == typeof(ServiceResult) ? (T)(object)ServiceResult.Fehler(exc.Message) : default(T);
            }
        }
    }

    /// <summary>The data file behind the services, read anew for each service object.</summary>
    internal class Daten
    {
        private readonly string pfad;
        internal readonly XElement Wurzel;

        internal Daten()
        {
            Uri uri;
            pfad = Uri.TryCreate(Common.Url, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : Common.Url;
            if (!File.Exists(pfad))
            {
                throw new Exception("Web Service nicht erreichbar: " + Common.Url);
            }
            Wurzel = XElement.Load(pfad);
        }

        internal XElement Finde(string element, string attribut, string wert)
        {
            return Wurzel.Descendants(element).FirstOrDefault(e => (string)e.Attribute(attribut) == wert);
        }

        internal void Speichern()
        {
            Wurzel.Save(pfad);
        }

        /// <summary>An object whose properties are set from the same-named attributes of an element.</summary>
        internal static T Lesen<T>(XElement element) where T : new()
        {
            T item = new T();
            foreach (PropertyInfo property in typeof(T).GetProperties())
            {
                XAttribute attribute = element.Attribute(property.Name);
                if (attribute != null)
                {
                    property.SetValue(item, Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture));
                }
            }
            return item;
        }
    }
}
