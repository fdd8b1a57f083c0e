/*
 * Represents a client by name plus a database id that is fetched only when first needed, with
 * parameters loaded and stored through ClientDalc. Renaming and project lookup go by name, while
 * parameter storage goes by id.
 */
using System;

using Belmebex.Especs.Projects.Dalc;


namespace Belmebex.Especs.Projects {
    public class Client : IComparable<Client>, IEquatable<Client> {
        public const string IllegalNameCharacters = @"/;:\&";
        private int id;
        private string clientName;
        private ClientParameters parameters = new ClientParameters();


        public ClientParameters Parameters {
            get { return parameters; }
            set { parameters = value; }
        }

        /// <summary>
        /// An id of -1 marks a client whose id is not yet known, so the first GetId call runs
        /// Refresh.
        /// </summary>
        internal Client(string name) : this(-1, name) {
        }

        internal Client(int id, string name) {
            this.id = id;
            clientName = name;
        }

        public virtual string Name {
            get { return clientName; }
            internal set { clientName = value; }
        }

        public int GetId() {
            if (id == -1) Refresh();
            return id;
        }

        public void Refresh() {
            ClientDalc.GetClientParameters(this);
        }

        /// <summary>
        /// Name changes only after the data-layer call returns, so if that call throws, the object
        /// keeps its old name.
        /// </summary>
        public virtual void Rename(string newName) {
            ClientDalc.RenameClient(Name, newName);
            Name = newName;
        }

        public ProjectCollection GetProjects() {
            return Projects.GetProjects(Name);
        }

        public virtual void StoreParameters() {
            ClientDalc.UpdateClientParameters(GetId(), Parameters);
        }

        public override string ToString() { return Name; }

        public int CompareTo(Client other) {
            return Name.CompareTo(other.Name);
        }

        #region IEquatable<Client> Members

        /// <summary>
        /// Names match regardless of case, unlike CompareTo, whose culture-aware ordering is
        /// case-sensitive. This is an explicit implementation, so it is used only through
        /// IEquatable&lt;Client&gt;, for example by List&lt;Client&gt;.Remove.
        /// </summary>
        bool IEquatable<Client>.Equals(Client other) {
            return Name.ToUpper() == other.Name.ToUpper();
        }

        #endregion
    }

}
