/*
 * Holds databases keyed by name in a SortedList, so enumeration yields them in name order. Add
 * takes the key from the database's Name and throws on a duplicate, while the indexer setter adds
 * or replaces under whatever key it is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmebex.Connectivity.Databases
{
    public class DatabaseCollection : IEnumerable
    {
        /* Private Fields */
        private SortedList<String, Database> databases;

        /* Constructors */
        public DatabaseCollection()
        {
            databases = new SortedList<String, Database>();
        }

        public Database this[String databaseName]
        {
            get { return databases[databaseName]; }
            set { databases[databaseName] = value; }
        }

        /* Public Methods */
        public void Add(Database database)
        {
            databases.Add(database.Name, database);
        }

        public Boolean ContainsDatabase(String databaseName)
        {
            return databases.ContainsKey(databaseName);
        }

        public IEnumerator GetEnumerator()
        {
            return databases.Values.GetEnumerator();
        }
    }
}
