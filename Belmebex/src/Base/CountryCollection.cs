using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belmebex.Base
{
    public class Country
    {
        /* Constructors */
        public Country(String name, String code)
        {
            Code = code;
            Name = name;
            States = new List<State>();
        }

        /* Properties */
        internal IList<State> States { get; set; }
        public String Code { get; set; }
        public String Name { get; set; }

        /* Public Methods */
        public IList<State> GetStates()
        {
            // An empty list counts as not loaded, so a country with no states queries the DAL on
            // every call.
            if (States.Count == 0)
            {
                /* load the country state listing */
                States = Dalc.CountryDalc.GetStatesByCountry(this.Code);
            }

            return States;
        }

        /* Functions */
        public override String ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A collection that stores Country objects.
    /// This collection will maintain two separate keys.
    /// This is necessary because one key would for obvious
    /// reasons be a primary key, and the second key would
    /// be used to lookup using an alternative key.
    /// </summary>
    public class CountryCollection : KeyedCollection<String, Country>
    {
        /// <summary>
        /// Kept in step with the code key by the overrides below, so country names must also be
        /// unique or Add throws.
        /// </summary>
        Dictionary<String, Country> countriesByName = new Dictionary<String, Country>();

        /* Constructors */
        public CountryCollection()
            : base()
        {

        }

        /* Factory methods */
        public static CountryCollection FromGeoNamesFiles(String[] countryInfoFileLines, String[] admin1DivsFileLines)
        {
            CountryCollection countries = new CountryCollection();

            foreach (String line in countryInfoFileLines)
            {
                String trimLine = line.Trim();

                if (trimLine.Length == 0
                    || trimLine.StartsWith("#")) continue;

                String[] fields = trimLine.Split('\t');

                // Country lines with fewer than five tab fields are skipped.
                if (fields.Length >= 5)
                {
                    //First column in file is the ISO country code.
                    String code = fields[0];

                    //Fith column is the country name.
                    Country country = new Country(fields[4], code);

                    // Only the first line for a code is kept; a repeated name under another code
                    // still throws.
                    if (!countries.Contains(code)) countries.Add(country);
                }
            }

            foreach (String line in admin1DivsFileLines)
            {
                String trimLine = line.Trim();

                if (trimLine.Length == 0
                    || trimLine.StartsWith("#")) continue;

                String[] fields = trimLine.Split('\t');

                if (fields.Length >= 3)
                {
                    //First column in file is the country code and the state
                    String[] countryStateCodes = fields[0].Split('.');

                    if (countryStateCodes.Length >= 2)
                    {
                        String countryCode = countryStateCodes[0];

                        // States of countries not in the country file are dropped.
                        if (countries.Contains(countryCode))
                        {
                            String stateCode = countryStateCodes[1]; // This goes in the Code column of the state table.
                            String stateName = fields[2]; // Third field goes in the Name column of the state table.

                            Country country = countries[countryCode];
                            State state = new State(stateName, stateCode, countryCode);

                            country.States.Add(state);
                        }
                    }
                }
            }

            return countries;
        }

        public bool ContainsCountryName(String name)
        {
            return countriesByName.ContainsKey(name);
        }

        public Country GetByName(String name)
        {
            return countriesByName[name];
        }

        /// <summary>
        /// Required by KeyedCollection. Defines how to extract the key for a given item.
        /// </summary>
        /// <param name="item">The item whose key you want to get.</param>
        /// <returns>The key you requested.</returns>
        protected override String GetKeyForItem(Country item)
        {
            return item.Code;
        }

        protected override void ClearItems()
        {
            base.ClearItems();

            //Also clear the name dictionary
            countriesByName.Clear();
        }

        protected override void InsertItem(int index, Country item)
        {
            base.InsertItem(index, item);

            //Also insert into the name dictionary
            countriesByName.Add(item.Name, item);
        }

        protected override void RemoveItem(int index)
        {
            Country orig = this.Items[index];

            base.RemoveItem(index);

            //Also remove from the name dictionary
            countriesByName.Remove(orig.Name);
        }

        protected override void SetItem(int index, Country item)
        {
            Country orig = this.Items[index];

            base.SetItem(index, item);

            //Also update the name dictionary
            countriesByName.Remove(orig.Name);
            // The indexer is used because the new item may have the same name as the one just
            // removed.
            countriesByName[item.Name] = item;
        }
    }
}
