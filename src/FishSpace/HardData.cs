using System;
using System.Globalization;
using UnityEngine;

namespace FishSpace
{
    /// <summary>
    /// A value kept in PlayerPrefs under one key, read and written on each access, so two objects with
    /// one key see each other's writes. Holds bool, int and DateTime.
    /// </summary>
    public class HardData<T>
    {
        readonly string key;
        readonly T defaultValue;

        public HardData(string key, T defaultValue)
        {
            this.key = key;
            this.defaultValue = defaultValue;
        }

        public T value
        {
            get
            {
                if (!PlayerPrefs.HasKey(key)) return defaultValue;
                if (typeof(T) == typeof(bool)) return (T)(object)(PlayerPrefs.GetInt(key) != 0);
                if (typeof(T) == typeof(int)) return (T)(object)PlayerPrefs.GetInt(key);
                return (T)(object)DateTime.Parse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            set
            {
                if (value is bool b) PlayerPrefs.SetInt(key, b ? 1 : 0);
                else if (value is int i) PlayerPrefs.SetInt(key, i);
                else PlayerPrefs.SetString(key, ((DateTime)(object)value).ToString("o", CultureInfo.InvariantCulture));
            }
        }
    }
}
