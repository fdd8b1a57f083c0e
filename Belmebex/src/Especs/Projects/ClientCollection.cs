/*
 * Holds clients in a list that is re-sorted by name with Client.CompareTo after every Add, so
 * enumeration yields them in name order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmebex.Especs.Projects {
    public class ClientCollection : IEnumerable {
        private List<Client> clients;

        internal ClientCollection() {
            clients = new List<Client>();
        }

        public int Count {
            get { return clients.Count; }
        }

        public void Add(Client especsClient) {
            clients.Add(especsClient);
            clients.Sort();
        }

        /// <summary>
        /// Matching uses Client's case-insensitive name equality, so "ACME" removes "Acme". Only
        /// the first match is removed.
        /// </summary>
        public bool Remove(Client especsClient) {
            return clients.Remove(especsClient);
        }

        public void Clear() {
            clients.Clear();
        }

        public IEnumerator GetEnumerator() {
            return clients.GetEnumerator();
        }
    }
}
