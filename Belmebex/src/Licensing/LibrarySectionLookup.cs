/*
 * Maps library names to sets of section IDs and regroups them by license group, using fixed name
 * prefixes to decide which group each library belongs to.
 */
using Belmebex.Base.Collections;
using Belmebex.Especs;
using System;
using System.Collections.Generic;

namespace Belmebex.Licensing
{
    public class LibrarySectionLookup : SetDictionary<string, long>
    {
        /// <summary>
        /// Each prefix ends in a space, so "FL Div" matches the full-length group but "FLX" does
        /// not.
        /// </summary>
        private static readonly Dictionary<MasterSpecLicenseGroup, string> MasterSpecLicenseGroupsToLibraryNamePrefixes = new Dictionary<MasterSpecLicenseGroup, string>
        {
            {MasterSpecLicenseGroup.FullLength, "FL "},
            {MasterSpecLicenseGroup.ShortForm,"SF " },
            {MasterSpecLicenseGroup.Outline, "OT " }
        };

        /// <summary>
        /// Compares every library name with each prefix, ignoring case. Both "fl Concrete" and "FL
        /// Masonry" add their IDs under FullLength, and a name that matches no prefix is left out
        /// of the result.
        /// </summary>
        public LicenseGroupSectionLookup GetSectionsByLicenseGroup()
        {
            LicenseGroupSectionLookup retVal = new LicenseGroupSectionLookup();

            foreach (KeyValuePair<MasterSpecLicenseGroup, string> mapping in MasterSpecLicenseGroupsToLibraryNamePrefixes)
            {
                foreach (KeyValuePair<string, HashSet<long>> SectionIdsByLibraryName in this)
                {
                    string libNamePrefix = mapping.Value;

                    if (SectionIdsByLibraryName.Key.StartsWith(libNamePrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        MasterSpecLicenseGroup licenseGroup = mapping.Key;
                        HashSet<long> sectionIdsForGroup = SectionIdsByLibraryName.Value;
                        retVal.AddRange(licenseGroup, sectionIdsForGroup);
                        
                    }
                }
            }

            return retVal;
        }
    }
}
