/*
 * Reads and replaces the country and state reference tables through the active server's
 * connection. GetCountries and GetStatesByCountry each open their own connection and return
 * trimmed values ordered by name. SetCountries empties dbo.Countries inside one transaction and
 * reinserts every country with its states through InsertCountryAndStates, which reuses the
 * caller's command. On any failure it rolls back and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Belmebex.Connectivity;
using Servers = Belmebex.Connectivity.Servers;

namespace Belmebex.Base.Dalc
{
    internal static class CountryDalc
    {
        internal static CountryCollection GetCountries()
        {
            var countries = new CountryCollection();

            using (var conn = Servers.ActiveServer.GetConnection())
            using (var cmd = conn.CreateCommand())
            {
                // Rows come back sorted by name, so the collection keeps that order.
                cmd.CommandText = "SELECT Code, Name FROM dbo.Countries ORDER BY Name";

                using (var rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        // Trim removes padding such as that from fixed-width columns, and a DBNull
                        // value converts to an empty string.
                        string code = Convert.ToString(rdr["Code"]).Trim();
                        string name = Convert.ToString(rdr["Name"]).Trim();
                        countries.Add(new Country(name, code));
                    }
                }
            }

            return countries;

        }

        internal static void SetCountries(CountryCollection countries)
        {
            using (var conn = Servers.ActiveServer.GetConnection())
            using (var cmd = conn.CreateCommand())
            {
                IDbTransaction trans = null;

                try
                {
                    // The transaction is attached to the command before any statement runs, so the
                    // delete and all the inserts commit or roll back together.
                    trans = conn.BeginTransaction();
                    cmd.Transaction = trans;

                    // This replaces the whole table, so countries missing from the collection are
                    // gone after commit.
                    cmd.CommandText = "DELETE FROM dbo.Countries";
                    cmd.ExecuteNonQuery();

                    foreach (var country in countries)
                    {
                        InsertCountryAndStates(cmd, country);
                    }

                    trans.Commit();
                }
                catch (Exception)
                {
                    // trans can still be null here if BeginTransaction itself threw, and the bare
                    // throw keeps the original exception.
                    Belmebex.Connectivity.Connection.RollBackTransaction(trans);
                    throw;
                }
            }
        }

        internal static IList<State> GetStatesByCountry(string countryCode)
        {
            var states = new List<State>();

            using (var conn = Servers.ActiveServer.GetConnection())
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT Code, Name FROM dbo.States WHERE CountryCode = @countryCode ORDER BY Name";
                Belmebex.Connectivity.Connection.AddParameter(cmd, "@countryCode", countryCode);
                Belmebex.Connectivity.Connection.FormatParameters(cmd);

                using (var rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        string code = Convert.ToString(rdr["Code"]).Trim();
                        string name = Convert.ToString(rdr["Name"]).Trim();
                        // Each State gets the requested code, not a value read back from the row.
                        states.Add(new State(name, code, countryCode));
                    }
                }
            }

            return states;
        }

        private static void InsertCountryAndStates(IDbCommand cmd, Country country)
        {
            // Parameters are cleared before each statement because the same command object is
            // reused for every country and state insert.
            cmd.Parameters.Clear();
            cmd.CommandText = "INSERT INTO dbo.Countries(Code, Name) VALUES(@code, @name)";
            Belmebex.Connectivity.Connection.AddParameter(cmd, "@code", country.Code);
            Belmebex.Connectivity.Connection.AddParameter(cmd, "@name", country.Name);
            Belmebex.Connectivity.Connection.FormatParameters(cmd);
            cmd.ExecuteNonQuery();

            foreach (var state in country.States)
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "INSERT INTO dbo.States(CountryCode, Code, Name) Values(@countryCode, @code, @name)";
                // The country code comes from the state itself, not from country.
                Belmebex.Connectivity.Connection.AddParameter(cmd, "@countryCode", state.CountryCode);
                Belmebex.Connectivity.Connection.AddParameter(cmd, "@code", state.Code);
                Belmebex.Connectivity.Connection.AddParameter(cmd, "@name", state.Name);
                Belmebex.Connectivity.Connection.FormatParameters(cmd);
                cmd.ExecuteNonQuery();
            }
            
        }
    }
}
