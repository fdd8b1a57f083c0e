using System;
using System.IO;
using Belmebex.Integration.Assemblies.Dalc;
using Belmebex.Especs.Projects;

namespace Belmebex.Integration.Assemblies
{
    /// <summary>
    /// Class to get and set custom fields in the database.
    /// </summary>
    public static class CustomFields
    {
        /// <summary>
        /// Gets the xml string for the custom fields from the database.
        /// </summary>
        /// <returns>xml string</returns>
        public static string GetCustomFieldsAsString()
        {
            // Always reads the set named "BPMFields", whatever name SetCustomFields was given.
            return CustomFieldsDalc.GetCustomFieldsAsString("BPMFields");
        }
        
        /// <summary>
        /// Sets the given custom fields into the database.
        /// </summary>
        /// <param name="fieldSetName">name for the set</param>
        /// <param name="version">version for the set</param>
        /// <param name="filePath">path to an xml file containing the data</param>
        public static void SetCustomFields(string fieldSetName, string version, string filePath)
        {
            // The early check gives a message with the path. ReadAllText can still throw if the
            // file is unreadable or goes away before it is read.
            if (File.Exists(filePath) == false)
            {
                throw new ArgumentException("Can't set custom fields: Source file "
                    + Environment.NewLine + filePath + Environment.NewLine + Environment.NewLine +
                    " does not exist.");
            }

            // The whole file text is stored as it is, without parsing.
            string contents = File.ReadAllText(filePath);

            CustomFieldsDalc.UpdateCustomFields(fieldSetName, version, contents);
        } 

    }
}
