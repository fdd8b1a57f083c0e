/*
 * Static entry points that pass client listing, creation and deletion straight to ClientDalc, and
 * let the user pick a client in a modal form.
 */
using Belmebex.Base.Forms;
using Belmebex.Especs.Projects.Dalc;


namespace Belmebex.Especs.Projects {
    public static class Clients {
        public static ClientCollection GetClients() {
            return ClientDalc.GetClients();
        }

        public static Client CreateClient(string clientName, ClientParameters clientParameters) {
            return ClientDalc.CreateClient(clientName, clientParameters);
        }

        /// <summary>
        /// ShowDialog blocks until the form closes, so SelectedClient is read only after the user
        /// has finished choosing.
        /// </summary>
        public static Client ChooseClient() {
            ClientSelectionForm clientSelectionForm = new ClientSelectionForm();
            clientSelectionForm.ShowDialog();
            
            return clientSelectionForm.SelectedClient;
        }

        public static void DeleteClient(string clientName) {
            ClientDalc.DeleteClient(clientName);
        }
    }
}
