/*
 * Holds an id and a key pair as strings, read from and written to a file as JSON with
 * Newtonsoft.Json.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace LorvoNo.Synchronizer.Configuration
{
    public class GoogleTokenPlatformSettings
    {
        public Guid Id { get; set; }

        public string PrivateKey { get; set; }

        public string PublicKey { get; set; }

        public static GoogleTokenPlatformSettings Load(string file)
        {
            // Reads the whole file at once, so a missing file makes File.ReadAllText throw.
            var contents = File.ReadAllText(file);
            return JsonConvert.DeserializeObject<GoogleTokenPlatformSettings>(contents);
        }

        public void Save(string file)
        {
            var json = JsonConvert.SerializeObject(this, Formatting.Indented);
            // File.WriteAllText replaces any existing file contents with the indented JSON.
            File.WriteAllText(file, json);
        }
    }
}
