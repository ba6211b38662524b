/*
 * Keeps one shared panel configuration for the whole program and moves it to and from disk as JSON
 * using Newtonsoft.Json. The single instance is created lazily on first access to Instance, and
 * its constructor starts curr_config as an empty panel_configuration. serialize_it writes
 * curr_config out as indented JSON, and deserialize_it replaces it with the object read back from
 * a file. Other code reads and edits the configuration through conf_cont.Instance.curr_config, so
 * a load is seen everywhere at once.
 */
using System;
using System.IO;
using Formatting = Newtonsoft.Json.Formatting;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;
using JsonReader = Newtonsoft.Json.JsonReader;
using JsonWriter = Newtonsoft.Json.JsonWriter;
using JsonTextReader = Newtonsoft.Json.JsonTextReader;
using JsonTextWriter = Newtonsoft.Json.JsonTextWriter;

namespace pc_Configuration_Control
{
    class conf_cont
    {
        /// <summary>
        /// Marked volatile so that a thread which sees a non-null instance outside the lock also
        /// sees a fully constructed object.
        /// </summary>
        private static volatile conf_cont instance;
        private static object syncRoot = new object();

        public panel_configuration curr_config;

        public static conf_cont Instance
        {
            get
            {
                // The first check skips the lock once the instance exists. The second check,
                // inside the lock, stops two threads that both saw null from each creating an
                // instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new conf_cont();
                        }
                    }
                }

                return instance;
            }
        }

        //Private Constructor
        conf_cont() { curr_config = new panel_configuration(); }

        public void serialize_it(String FileName)
        {
            // FileMode.Create truncates an existing file, so a previous save at the same path is
            // replaced, not appended to.
            using (FileStream fs = File.Open(FileName, FileMode.Create))
            using (StreamWriter sw = new StreamWriter(fs))
            using (JsonWriter jw = new JsonTextWriter(sw))
            {
                jw.Formatting = Formatting.Indented;

                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(jw, curr_config);
            }
        }

        /// <summary>
        /// Throws if the file is missing, because FileMode.Open does not create it. Returns false
        /// when the file does not parse.
        /// </summary>
        public bool deserialize_it(String Filename)
        {
            // On a parse failure the assignment inside the try never runs, so curr_config keeps
            // the configuration it held before the call.
            using (FileStream fs = File.Open(Filename, FileMode.Open))
                using (StreamReader sr = new StreamReader(fs))
                    using (JsonReader jr = new JsonTextReader(sr))
                    {
                        var serializer = new JsonSerializer();
                        try
                        {
                            // Deserialize returns null for a file that holds only JSON null, which
                            // leaves curr_config null. A parse error is reported by returning false.
                            curr_config = (panel_configuration)serializer.Deserialize(jr, typeof(panel_configuration));
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    }
            return true;
        }
     }
}
