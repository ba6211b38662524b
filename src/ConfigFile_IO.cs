/*
 * Reads and writes two text files at fixed absolute paths, sending problems to the console instead
 * of throwing. UpdateParams echoes each non-empty line of the configuration file, and WriteToFile
 * replaces the output file's contents with two fixed lines. One shared instance is created lazily
 * and reached through Instance.
 */
using System;
using System.IO;

namespace pc_Configuration_Control
{
    public class ConfigFile_IO
    {
        /// <summary>
        /// Marked volatile so a thread that reads a non-null reference outside the lock also sees
        /// the constructed object in the double-checked Instance getter.
        /// </summary>
        private static volatile ConfigFile_IO instance;
        private static object syncRoot = new Object();
        private byte p1;
        public byte hour;                                                              //store hours
        public byte min;
        public byte second;
        public byte day;
        public byte month;
        public byte year;
        

        public static ConfigFile_IO Instance
        {
            get
            {
                if (instance == null)
                {
                    lock(syncRoot)
                    {
                        // Checked a second time inside the lock because another thread may have
                        // created the instance while this one waited, which would otherwise
                        // produce a second object.
                        if (instance == null)
                            instance = new ConfigFile_IO();
                    }
                }

                return instance;
            }
        }

        private ConfigFile_IO()
        { }

        /// <summary>
        /// Reads the existing text file and writes each non-empty line to the console.
        /// </summary>

        public void UpdateParams()
        {
            try
            {
                string line;
                // The path is absolute and fixed, so the method works only on a machine with this
                // directory; a missing file raises an exception that the catch below reports.
                StreamReader theReader = new StreamReader("C:\\SYVEVEX\\VS_Project\\pc_Configuration_Control\\aov_configurations.txt");
                using (theReader)
                {
                    line = theReader.ReadLine();
                    while (line !=null)
                    {
                        // Blank lines are skipped, but whitespace-only lines are not empty and are
                        // still printed.
                        if(line != "")
                        { Console.WriteLine(line); }
                       
                        line = theReader.ReadLine();
                    }
                    theReader.Close();
                }
             }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e.Message);
            }
            
        }

        public void GerParam()
        {

        }

        public void WriteToFile()
        {
            try
            {
                // A StreamWriter opened on a path creates the file or overwrites an existing one,
                // so earlier contents are lost on each call.
                StreamWriter theWriter = new StreamWriter("C:\\SYVEVEX\\VS_Project\\pc_Configuration_Control\\aov_paramWriteToFile.txt");
                using (theWriter)
                {
                    theWriter.WriteLine("Exact param will be read......");
                    theWriter.WriteLine("From the structure after get Param Call......");
                    theWriter.Close();
                }

            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e.Message);
            }
        }
    }
}
