// A plain stand-in for the phone's IsolatedStorageSettings: one dictionary for the app, kept in the
// app's isolated storage through .NET's IsolatedStorageFile.
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "ApplicationSettings.xml";
        private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
        private static IsolatedStorageSettings applicationSettings;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>The first use in a process reads back what Save wrote.</summary>
        private IsolatedStorageSettings()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                    return;
                using (Stream stream = store.OpenFile(FileName, FileMode.Open))
                    values = (Dictionary<string, object>)Serializer.ReadObject(stream);
            }
        }

        public static IsolatedStorageSettings ApplicationSettings => applicationSettings ??= new IsolatedStorageSettings();

        /// <summary>A missing key throws KeyNotFoundException.</summary>
        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
        }

        public void Save()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.CreateFile(FileName))
                Serializer.WriteObject(stream, values);
        }

        /// <summary>The next use reads the store anew, as a new process would.</summary>
        internal static void Unload()
        {
            applicationSettings = null;
        }
    }
}
