// Replaces the maker's CommonService library (CommonService.Utils.Common): only the members PrideVex calls.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;

namespace CommonService.Utils.Common
{
    public static class JsonHelper
    {
        private static JsonSerializerSettings Settings(bool ignoreNull)
        {
            return new JsonSerializerSettings { NullValueHandling = ignoreNull ? NullValueHandling.Ignore : NullValueHandling.Include };
        }

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// ignoreNull: true leaves null members out.
        /// </summary>
        public static string ToJson(object obj, bool ignoreNull)
        {
            return JsonConvert.SerializeObject(obj, Settings(ignoreNull));
        }

        public static string ToJson(object obj, Formatting formatting)
        {
            return JsonConvert.SerializeObject(obj, formatting);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static T FromJson<T>(string json, bool ignoreNull)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings(ignoreNull));
        }
    }

    public static class ConfigUtils
    {
        /// <summary>
        /// The appSettings value of the running program's config file; null when the key is missing.
        /// </summary>
        public static string GetConfigValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }

    public static class CommonUtils
    {
        /// <summary>
        /// The object's public properties, name to value text, in ordinal name order.
        /// </summary>
        public static SortedDictionary<string, string> GetPropertyValue(object obj)
        {
            SortedDictionary<string, string> map = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (PropertyInfo p in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                map[p.Name] = Convert.ToString(p.GetValue(obj), CultureInfo.InvariantCulture);
            }
            return map;
        }
    }
}
