using Belmebex.Base.Dalc;

namespace Belmebex.Base
{
    /// <summary>
    /// The country list is cached after the first load and loaded again after SetCountries.
    /// </summary>
    public static class Countries
    {
        /* Private Fields */
        private static CountryCollection countries;

        public static void SetCountries(CountryCollection countries)
        {
            // Saves through the DAL and drops the cached list, so GetCountries loads the saved
            // one.
            CountryDalc.SetCountries(countries);
            Countries.countries = null;
        }

        /* Public Methods */
        public static CountryCollection GetCountries()
        {
            if (countries == null)
            {
                countries = CountryDalc.GetCountries();
            }

            return countries;
        }
    }
}
