using Belmebex.Base.Dalc;

namespace Belmebex.Base
{
    /// <summary>
    /// The country list is cached after the first load and never reloaded here.
    /// </summary>
    public static class Countries
    {
        /* Private Fields */
        private static CountryCollection countries;

        public static void SetCountries(CountryCollection countries)
        {
            // Saves through the DAL without updating the cached list, so GetCountries can still
            // return the older one.
            CountryDalc.SetCountries(countries);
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
