using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;

namespace TopSpeeches
{
    /// <summary>
    /// Wraps IsolatedStorageSettings.ApplicationSettings for this app's key/value settings.
    /// </summary>
    public class AppSettings
    {
        IsolatedStorageSettings isolatedStore;
        const string AppNameKeyName = "AppName";
        const string AppNameValue = "100 Top Speeches";

        /// <summary>
        /// If obtaining the settings throws, the failure is swallowed and isolatedStore stays null.
        /// </summary>
        public AppSettings()
        {
            try
            {
                // Get the settings for this application.
                isolatedStore = IsolatedStorageSettings.ApplicationSettings;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Update a setting value for our application. If the setting does not
        /// exist, then add the setting.
        /// </summary>
        public bool AddOrUpdateValue(string Key, Object value)
        {
            // Returns true whenever the value was written or added. Nothing reaches storage until
            // Save is called.
            bool valueChanged = false;

            // The indexer throws KeyNotFoundException for a missing key, which routes new keys to
            // Add. The != compares object references, so an equal but separately boxed value is
            // still rewritten and reported as changed.
            try
            {
                //If the key exists
                if (isolatedStore[Key] != value)
                {
                    //If the value has changed
                    // Store the new value
                    isolatedStore[Key] = value;
                    valueChanged = true;
                }
            }
            catch (KeyNotFoundException)
            {
                // Key not found
                isolatedStore.Add(Key, value);
                valueChanged = true;
            }
            catch (ArgumentException)
            {
                isolatedStore.Add(Key, value);
                valueChanged = true;
            }
            catch (Exception)
            {
            }

            return valueChanged;

        }

        /// <summary>
        /// Get the current value of the setting, or if it is not found, set the 
        /// setting to the default setting.
        /// </summary>
        public valueType GetValueOrDefault<valueType>(string Key, valueType defaultValue)
        {
            // A missing key yields defaultValue without storing it. A stored value of another type
            // throws InvalidCastException to the caller.
            valueType value;
            try
            {
                //If the key exists, retrieve the value.
                value = (valueType)isolatedStore[Key];
            }
            catch (KeyNotFoundException)
            {
                // Otherwise, use the default value.
                value = defaultValue;
            }
            catch (ArgumentException)
            {
                value = defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Property to get and set a AppName Setting Key.
        /// </summary>
        public string AppName
        {
            get
            {
                // Falls back to "100 Top Speeches" when no AppName has been stored.
                return GetValueOrDefault<string>(AppNameKeyName, AppNameValue);
            }
        }
        /// <summary>
        /// Save the settings.
        /// </summary>
        public void Save()
        {
            // Persists all pending changes to isolated storage.
            isolatedStore.Save();
        }

    }
}
